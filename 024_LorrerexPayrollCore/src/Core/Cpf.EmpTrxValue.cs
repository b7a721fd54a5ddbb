/*
 * Computes and stores one employee's pay transaction values for a period and cycle. These cover
 * NVC and no-pay amounts, FWL, SDF, CPF contributions and CPF wage, bonus, allowance and deduction
 * totals, gross and nett wage, and voluntary CPF. Each value is first worked out by the class's
 * own calculation methods. During a script run a nonzero value from a SCRIPT_MAIN formula code
 * replaces it, and the result is written through Com.UpdateWages under a pay code such as "SDF" or
 * "CPF_WAGE". The CYCLE code decides which of FWL, SDF, CPF and fund contribution are computed and
 * in what order; fixed change-fund amounts read at the start can override them. Outside trial runs
 * and recalculation, the final nett wage then drives bank transactions, OW/AW distribution and
 * year-to-date updates.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using Lorrerex.DbUtil.Util;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollScript.Core;
using HtwDataAccess = Lorrerex.PayrollCore.DataAccess._P_HTRX;
namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// method to calculate CPF amount,anlv,wage,change fund other amount
        /// </summary>
        public void CalculateEmpTrxValue(string ChangeCPF)
        {
            // Defaults ISENCRYPT to "F" when it is unset; the value is later handed to
            // BankTrx.IsEncrypt on the bank transfer path.
            if (ISENCRYPT == null)
                ISENCRYPT = "F";
            // Takes the last payment date from the shared Com object, so the calculation methods
            // called below read the same value Com holds.
            LAST_PAYMENT_DATE = Com.LAST_PAYMENT_DATE;
            // A fresh SCRIPT_MAIN on the current connections and transaction serves every
            // formula-code override in this method; it is set to null again at the very end.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            //20% additional cpf
            HtwDataAccess htws = new HtwDataAccess(CONNECTIONS, TRANSACTIONS);
            // When basic pay is being reloaded, any stored CPF_20_PERCENT row for this period,
            // cycle, employee and trial flag is removed, so no earlier row for that code is left
            // for this run.
            if (_RELOADBASIC && htws.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", TRIAL_RAN))
            {
                htws.ID = htws.ID;
                // Deleting marks the loaded row, and Save writes the deletion through the same
                // connection and transaction the object was built with.
                htws.DeleteCurrentRow();
                htws.Save();
            }
            // Clears whatever the lookup loaded, so the same data-access object can be reused for
            // the change-fund lookups without old rows in its data set.
            if (htws != null && htws.RowCount > 0)
                htws.ClearDataSet();
            //change Fund
            if ((!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T") || _SET_FUNDS_WITH_TRANSFER)
            {
                // Each fixed fund amount comes from its own keyed row, read from the AMT_EE
                // column; when no row exists for the key, the amount is set to 0 rather than kept
                // from an earlier call.
                if (htws.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_FWL"))
                    _FIXED_FWL = htws.AMT_EE;
                else
                    _FIXED_FWL = 0;

                // Clearing between lookups is needed so that RowCount and AMT_EE after the next
                // LoadByKeyChangeFund refer only to the new key.
                if (htws.RowCount > 0)
                    htws.ClearDataSet();

                // Same lookup for the fixed SDF amount; 0 when no FIXED_SDF row exists.
                if (htws.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_SDF"))
                    _FIXED_SDF = htws.AMT_EE;
                else
                    _FIXED_SDF = 0;

                if (htws.RowCount > 0)
                    htws.ClearDataSet();

                // Fixed employee CPF amount, used later to replace the computed EMPLOYEECPFPAY and
                // in the TOTAL_CPF figure.
                if (htws.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_CPF_EE"))
                    _FIXED_CPF_EE = htws.AMT_EE; 
                else
                    _FIXED_CPF_EE = 0;

                if (htws.RowCount > 0)
                    htws.ClearDataSet();

                // Fixed employer CPF amount; like the others it is taken from the AMT_EE column of
                // its own row.
                if (htws.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_CPF_ER"))
                    _FIXED_CPF_ER = htws.AMT_EE;
                else
                    _FIXED_CPF_ER = 0;

                if (htws.RowCount > 0)
                    htws.ClearDataSet();

                // Fixed annual-leave balance amount; 0 when no FIXED_ANLV_BAL row exists.
                if (htws.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_ANLV_BAL"))
                    _FIXED_ANLV_BAL = htws.AMT_EE;
                else
                    _FIXED_ANLV_BAL = 0;
            }
            // NTOTNVC holds the NVC amount and NMODIFYBASICNVC the modified base salary left after
            // it; both are written below as pay codes NVC and BASICNVC.
            double NTOTNVC = 0;
            double NMODIFYBASICNVC = 0;
            // These fields are reset on every call, so FWL, SDF, SINDA wage and the proration
            // factor from an earlier call on this object do not carry into this one.
            _FWL = 0;
            _SDF_FINAL = 0;
            _NPRORATE_CPFOW_FACTOR = 1;
            _NSINDA_WAGE = 0;
            // _TESTSTART here and _TESTEND after the attendance pay codes bracket the first stage
            // of the work with timestamps.
            _TESTSTART = DateTime.Now;
            // The data-access object is dropped here; the CPFEMP read near the end builds its own
            // new _P_HTRX instance.
            htws = null;
            // NVC applies only when both base salary and accumulated NVC are nonzero. Monthly or
            // semi-monthly staff get the rounded accumulated NVC scaled by modified over original
            // salary, e.g. 200 * (1500 / 3000) = 100. Others get the accumulation times
            // DAYSWORKPERMONTH, rounded. Otherwise NVC stays 0 and BASICNVC is the modified salary
            // formatted to two decimals.
            if (BASESALARY != 0 && NACCUMNVC != 0)
            {
                //update pay_trx
                if ((ISMONTHLYSTAFF || ISSEMIMONTHLYSTAFF) && ORIGINAL_BASESALARY > 0)
                    NTOTNVC = lib.RoundHalfMVC(NACCUMNVC) * (MODIFYBASESALARY / ORIGINAL_BASESALARY);
                else
                    NTOTNVC = lib.RoundHalfMVC(NACCUMNVC * DAYSWORKPERMONTH);
                // For one customized company code, NVC is instead NVCMAX percent of the modified
                // base salary, rounded by RoundNVC; e.g. a modified salary of 3000 with NVCMAX 10
                // gives RoundNVC(300).
                if (CUSTOMIZE_COMPANY == "STE")
                {
                    NTOTNVC = RoundNVC(MODIFYBASESALARY * (NVCMAX / 100));
                }
                // BASICNVC is what remains of the modified base salary after NVC, e.g. 1500 - 100
                // = 1400.
                NMODIFYBASICNVC = MODIFYBASESALARY - NTOTNVC;
            }
            else
                NMODIFYBASICNVC = lib.FormatFloat(MODIFYBASESALARY, "0.00");
            // Pattern used throughout this method: a script formula value replaces the computed
            // one only when it is nonzero, so a formula yielding 0 cannot force a pay code to 0.
            // GetValueFromFormulaCode is called twice, once to test and once to read.
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("NVC", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTNVC = SM.GetValueFromFormulaCode("NVC", EMPCODE, PERIOD, CYCLE);
            // Writes NVC into the second amount argument. Most UpdateWages calls here pass the
            // same run of -1 and empty-string arguments; a few pass a frequency value in the last
            // of them.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NVC", 0, NTOTNVC, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("BASICNVC", EMPCODE, PERIOD, CYCLE) != 0))
                NMODIFYBASICNVC = SM.GetValueFromFormulaCode("BASICNVC", EMPCODE, PERIOD, CYCLE);
            // BASICNVC is stored without rounding in the NVC branch, but it was already formatted
            // to two decimals when NVC did not apply.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASICNVC", 0, NMODIFYBASICNVC, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            // The deduction total is worked out before the NPL, allowance and multi-currency steps
            // that follow.
            CalPayTrxTotalDeductionNew();
            int tmpPeriod;
            try
            {
                // Parsing PERIOD once up front turns a non-numeric period into an exception with a
                // clearer message before the many unguarded int.Parse calls below; the parsed
                // value itself is not used afterwards.
                tmpPeriod = int.Parse(PERIOD);
            }
            catch (Exception ex)
            {
                // The parse error's message is appended to the thrown text; the original exception
                // is not attached as an inner exception.
                throw new Exception("PERIOD data error. Cpf.cs(ln:3151). " + ex.Message);
            }
            // Picks the year string for DeductNPLFWL from the yyyyMM period. From 200801 on it is
            // the period's own year, e.g. 200903 gives "2009". Periods in 2007 pass "2008" and
            // periods in 2006 pass "2007". July to December 2005 pass "2006" and July to December
            // 2004 pass "2005". Any other period, such as 200503, falls back to its own year,
            // "2005".
            if (int.Parse(PERIOD) >= 200801)
                DeductNPLFWL(PERIOD.Substring(0, 4));
            else
            if (int.Parse(PERIOD) >= 200701)
                DeductNPLFWL("2008");
            else
            if (int.Parse(PERIOD) >= 200601)
                DeductNPLFWL("2007");
            else
            if (int.Parse(PERIOD) >= 200507 && int.Parse(PERIOD) <= 200512)
                DeductNPLFWL("2006");
            else if (int.Parse(PERIOD) >= 200407 && int.Parse(PERIOD) <= 200412)
                DeductNPLFWL("2005");
            else
                DeductNPLFWL(PERIOD.Substring(0, 4));
            // Allowance totals and the multi-currency CPF wage are computed after the NPL
            // deduction, then each attendance amount below is overridden by script if nonzero and
            // stored.
            CalPayTrxTotalAllowance();
            MultiCurrencyCpfWage();
            // A nonzero NPL_AMT formula replaces the NPL day amount before the lateness amount is
            // added to it.
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("NPL_AMT", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTAL_NPLDAY = SM.GetValueFromFormulaCode("NPL_AMT", EMPCODE, PERIOD, CYCLE);
            // For "LORREVEX", lateness is kept apart from NPL. For every other company, the lateness
            // amount is added into the NPL amount before it is stored.
            if (CUSTOMIZE_COMPANY != "LORREVEX")
                NTOTAL_NPLDAY = NTOTAL_NPLDAY + NTOTAL_NPLHOUR;
            // Stored rounded to two decimals through FormatFloat; outside the excepted company
            // code this figure already includes lateness.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NPL_AMT", 0, lib.FormatFloat(NTOTAL_NPLDAY, "0.00"), 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            // Lateness is still written separately as LATENESS_AMT, so for most companies the same
            // amount appears both here and inside NPL_AMT.
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("LATENESS_AMT", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTAL_NPLHOUR = SM.GetValueFromFormulaCode("LATENESS_AMT", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "LATENESS_AMT", 0, lib.FormatFloat(NTOTAL_NPLHOUR, "0.00"), 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("ABSENT_AMT", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTAL_ABSENT = SM.GetValueFromFormulaCode("ABSENT_AMT", EMPCODE, PERIOD, CYCLE);
            // ABSENT_AMT, TOTAL_NPL, SHIFTAMT, OTAMT and RESTAMT pass their frequency values in
            // the argument position where other calls pass -1.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ABSENT_AMT", 0, lib.FormatFloat(NTOTAL_ABSENT, "0.00"), 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_ABSENT_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_NPL", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTAL_NPL = SM.GetValueFromFormulaCode("TOTAL_NPL", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_NPL", 0, lib.FormatFloat(NTOTAL_NPL, "0.00"), 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_NPL_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SHIFTAMT", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTAL_SHIFTALLOWANCE = SM.GetValueFromFormulaCode("SHIFTAMT", EMPCODE, PERIOD, CYCLE);
            // Unlike its neighbours, the shift amount is written without FormatFloat rounding to
            // two decimals.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SHIFTAMT", 0, NTOTAL_SHIFTALLOWANCE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_SHIFTALLOWANCE_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("OTAMT", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTAL_OT = SM.GetValueFromFormulaCode("OTAMT", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "OTAMT", 0, lib.FormatFloat(NTOTAL_OT, "0.00"), 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_OT_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("RESTAMT", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTAL_RD = SM.GetValueFromFormulaCode("RESTAMT", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "RESTAMT", 0, lib.FormatFloat(NTOTAL_RD, "0.00"), 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_RD_REQ, TRIAL_RUN, BATCH_GROUP);
            _TESTEND = DateTime.Now;
            // Snapshots the ordinary and additional CPF wages into NACTOW and NACTAW before any
            // CPF calculation; the cycle E refund test and the ANLV_YTD values later read these
            // snapshots, not the post-CPF figures.
            NACTOW = NCPFORDWAGE;
            NACTAW = NCPFAWWAGE;
            // For one customized company code's casual, worker-type A, CLASS1 employees the whole
            // fund block is skipped, so no FWL, SDF, CPF or fund contribution is computed or
            // written here. The same test later skips the CPF pay and TOTAL_CPF blocks for them.
            if (CUSTOMIZE_COMPANY == "UOL" && _CTYPE == "CASUAL" && WORKER_TYPE == "A" && FUND_LEVY == "CLASS1")
            {

            }
            else if (WEEKLY_PAYROLL_CUSTOM == "1")
            {
                // Weekly custom payroll runs CPF, then SDF, then FWL, then fund contribution,
                // whatever the CYCLE value is.
                CalPayTrxCPF();

                // SDF is stored in the third amount argument, the position CPFEMP uses for the
                // employer amount, while FWL below goes into the second.
                _SDF_FINAL = CalPayTrxSDF();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                    _SDF_FINAL = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                // The fixed SDF replaces the computed one only when the change-fund flag is "T"
                // and _SET_FUNDS is set; unlike FWL, _SET_FUNDS_WITH_TRANSFER alone does not
                // switch SDF to its fixed value.
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_FIXED_SDF, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _FIXED_SDF;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_SDF_FINAL, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _SDF_FINAL;
                }
                // FWL is computed after CPF and SDF on this path, then overridden by a nonzero
                // script value.
                _FWL = CalPayTrxFWL();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0))
                    _FWL = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                // FWL takes the fixed amount when change fund and _SET_FUNDS both hold, or when
                // _SET_FUNDS_WITH_TRANSFER is set on its own.
                if ((!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS) || _SET_FUNDS_WITH_TRANSFER)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = _FIXED_FWL;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = _FWL;
                }
                // The fund contribution is computed last on this path and kept in
                // _FUND_CONTRIBUTE.
                _FUND_CONTRIBUTE = GetFundContribution();
            }
            else if ((CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5") && CUSTOMID1 == "FUNDS")
            {
                // Cycles 1 to 5 with CUSTOMID1 "FUNDS" only compute the fund contribution, whose
                // return value is not kept in _FUND_CONTRIBUTE; no CPF, SDF or FWL code is written
                // on this path.
                GetFundContribution();
            }
            else if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
            {
                // Numbered cycles 1 to 5 compute CPF and SDF every cycle. FWL is added only when
                // CHECKTERM is "M" or the cycle equals LASTWEEK. For example, LASTWEEK 4 computes
                // FWL for CYCLE "4" and skips it for CYCLE "2".
                CalPayTrxCPF();
                _SDF_FINAL = CalPayTrxSDF();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                    _SDF_FINAL = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_FIXED_SDF, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _FIXED_SDF;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_SDF_FINAL, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _SDF_FINAL;
                }

                // LASTWEEK is compared as text, so it must render exactly like the cycle code,
                // e.g. 4 matches "4".
                if (CHECKTERM == "M" || LASTWEEK.ToString() == CYCLE)
                {
                    _FWL = CalPayTrxFWL();
                    if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0))
                        _FWL = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                    if ((!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS) || _SET_FUNDS_WITH_TRANSFER)
                    {
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_FWL = _FIXED_FWL;
                    }
                    else
                    {
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_FWL = _FWL;
                    }
                    _FUND_CONTRIBUTE = GetFundContribution();
                }
                else
                {
                    // Cycles that skip FWL still compute and record the fund contribution.
                    _FUND_CONTRIBUTE = GetFundContribution();
                }
            }
            else if (CYCLE == "E")
            {
                // Cycle "E" computes and stores FWL before CPF, the reverse of the numbered
                // cycles.
                _FWL = CalPayTrxFWL();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0))
                    _FWL = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                if ((!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS) || _SET_FUNDS_WITH_TRANSFER)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = _FIXED_FWL;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = _FWL;
                }
                CalPayTrxCPF();
                _SDF_FINAL = CalPayTrxSDF();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                    _SDF_FINAL = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_FIXED_SDF, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _FIXED_SDF;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_SDF_FINAL, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _SDF_FINAL;
                }
                _FUND_CONTRIBUTE = GetFundContribution();
                // When all current and snapshot wages and the SDF wage sum to 0, SDF is refunded.
                // The refund is skipped if IS_SDF_RAPL is set, a fixed SDF is loaded, or SDF_ALW
                // is nonzero.
                if ((NCURRENTAW + NCURRENTOW + NACTOW + NACTAW) == 0 && NSDFWAGE == 0)
                {
                    if (!IS_SDF_RAPL && _FIXED_SDF == 0 && SDF_ALW == 0)
                        RefundSDF();

                }

            }
            else if (CYCLE == "C" || CYCLE == "D" || CYCLE == "S" || CYCLE == "B")
            {
                // Cycles C, D, S and B compute FWL only when PR_APPROVE_DATE falls inside the
                // period, and that branch writes no FWL code and leaves _TOTAL_FWL untouched.
                // Otherwise FWL starts at 0 and only a script formula can make it nonzero, while
                // _TOTAL_FWL is set to 0.
                if (PR_APPROVE_DATE >= PERIODSTARTDATE && PR_APPROVE_DATE <= PERIODENDDATE)
                {
                    _FWL = CalPayTrxFWL();
                }
                else
                {
                    _FWL = 0;
                    if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0))
                        _FWL = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                    if ((!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS) || _SET_FUNDS_WITH_TRANSFER)
                    {
                        // With fixed funds the fixed FWL is stored in the pay code even though
                        // _TOTAL_FWL records 0.
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_FWL = 0;
                    }
                    else
                    {
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_FWL = 0;
                    }
                }

                // A "BONUS" run in cycle B recomputes allowances and deductions first. Full CPF
                // runs only if allowance, bonus or deduction is nonzero; otherwise GetMthCPF is
                // used. ChangeCPF must not be null when this line runs, since Trim is called on
                // it.
                if (ChangeCPF.Trim().ToUpper() == "BONUS" && CYCLE == "B")
                {
                    CalPayTrxAllwDedu();
                    if ((NTOTALALLOW != 0 || NBONUSAMT != 0) || NTOTALDEDUCT != 0)
                        CalPayTrxCPF();
                    else
                        GetMthCPF();
                }
                else
                    CalPayTrxCPF();

                // On these cycles the fund contribution is computed before SDF rather than after
                // it.
                _FUND_CONTRIBUTE = GetFundContribution();
                _SDF_FINAL = CalPayTrxSDF();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                    _SDF_FINAL = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_FIXED_SDF, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _FIXED_SDF;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_SDF_FINAL, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _SDF_FINAL;
                }
            }
            else if (CYCLE == "M" && CHECKTERM == "RE")
            {
                // Cycle "M" with CHECKTERM "RE" follows the cycle E order of FWL, CPF and SDF, but
                // the fund contribution comes last and there is no SDF refund check.
                _FWL = CalPayTrxFWL();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0))
                    _FWL = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                if ((!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS) || _SET_FUNDS_WITH_TRANSFER)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = _FIXED_FWL;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = _FWL;
                }
                CalPayTrxCPF();
                _SDF_FINAL = CalPayTrxSDF();
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                    _SDF_FINAL = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_FIXED_SDF, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _FIXED_SDF;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_SDF_FINAL, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = _SDF_FINAL;
                }
                _FUND_CONTRIBUTE = GetFundContribution();
            }
            else if (CYCLE == "M")
            {
                // Plain cycle "M" keeps FWL only for _CTYPE "CASUAL" and computes the fund
                // contribution only when _ENABLE_CFUND is "T"; _TOTAL_FWL always ends at 0.
                _FWL = CalPayTrxFWL();
                if (_CTYPE != "CASUAL")
                { _FWL = 0; }

                if (_ENABLE_CFUND != null && _ENABLE_CFUND.Trim() == "T")
                    _FUND_CONTRIBUTE = GetFundContribution();
                // The script override runs after the casual check, so a nonzero formula FWL is
                // stored even for non-casual staff.
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0))
                    _FWL = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                if ((!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS) || _SET_FUNDS_WITH_TRANSFER)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = 0;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_FWL = 0;
                }
                CalPayTrxCPF();
                _SDF_FINAL = CalPayTrxSDF();
                // Non-casual staff, or any employee in a full casual payroll, keep SDF only when
                // MIDMONTH_SDF is "T"; a nonzero script value can still set it afterwards.
                if (_CTYPE != "CASUAL" || FULL_CASUAL_PAYROLL)
                {
                    if (MIDMONTH_SDF != "T")
                        _SDF_FINAL = 0;
                }
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                    _SDF_FINAL = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_FIXED_SDF, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = 0;
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_SDF_FINAL, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_SDF = 0;
                }
                // Only casual staff get _TOTAL_SDF set back to the SDF amount that was written;
                // for everyone else it stays 0 from the branches above.
                if (_CTYPE == "CASUAL")
                {
                    if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                    {
                        _TOTAL_SDF = _FIXED_SDF;
                    }
                    else
                    {
                        _TOTAL_SDF = _SDF_FINAL;
                    }
                }
            }

            if (CUSTOMIZE_COMPANY == "UOL" && _CTYPE == "CASUAL" && WORKER_TYPE == "A" && FUND_LEVY == "CLASS1")
            {

            }
            else
            {
                // With LumpSumEeAdEr "T" the employee CPF is folded into the employer amount by
                // absolute value, e.g. EE -50 and ER 120 become EE 0 and ER 170.
                if (LumpSumEeAdEr == "T")
                {
                    EMPLOYERCPFPAY = EMPLOYERCPFPAY + Math.Abs(EMPLOYEECPFPAY);
                    EMPLOYEECPFPAY = 0;
                }
                // Rebuilds the script engine only if it was cleared; normally the one created at
                // the start is reused.
                SM = SM == null ? new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS) : SM;
                // The employee and employer CPFEMP parts are overridden separately;
                // GetValueERFromFormulaCode supplies the employer side.
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("CPFEMP", EMPCODE, PERIOD, CYCLE) != 0))
                    EMPLOYEECPFPAY = SM.GetValueFromFormulaCode("CPFEMP", EMPCODE, PERIOD, CYCLE);
                if (_SCRIPT_RUN && (SM.GetValueERFromFormulaCode("CPFEMP", EMPCODE, PERIOD, CYCLE) != 0))
                    EMPLOYERCPFPAY = SM.GetValueERFromFormulaCode("CPFEMP", EMPCODE, PERIOD, CYCLE);
                // Fixed fund amounts win over both the computed and the script CPF values, because
                // they are assigned last before CPFEMP is stored.
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    EMPLOYEECPFPAY = _FIXED_CPF_EE;
                    EMPLOYERCPFPAY = _FIXED_CPF_ER;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPFEMP", 0, EMPLOYEECPFPAY, EMPLOYERCPFPAY, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                }
                else
                {
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPFEMP", 0, EMPLOYEECPFPAY, EMPLOYERCPFPAY, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                }
                // The totals record the final stored CPF pay values, including any lump-sum,
                // script or fixed override.
                _TOTAL_CPFEMPLOYER = EMPLOYERCPFPAY;
                _TOTAL_CPFEMPLOYEE = EMPLOYEECPFPAY;

                // When ordinary wage is prorated, NCPFWAGE is rebuilt from AW plus prorated OW,
                // reduced by the size of the gap between NTMP_NCPFORDWAGE and NTMP_NCURRENTOWWAGE.
                // A positive gap is subtracted and a zero or negative one added, so both branches
                // subtract its size. E.g. AW 0, OW 1000, factor 0.5 gives 500, and a gap of 30 or
                // -30 gives 470.
                if (NPRORATE_CPFOW_FACTOR != 1)
                {
                    // This first value uses the NTMP figures left from before; it is overwritten
                    // once they are recomputed on the next two lines.
                    NCPFWAGE = NCPFAWWAGE + lib.FltRound((NCPFORDWAGE * NPRORATE_CPFOW_FACTOR), 2) + (NTMP_NCPFORDWAGE - NTMP_NCURRENTOWWAGE);
                    NTMP_NCPFORDWAGE = lib.FltRound(((NCURRENTOWWAGE + NCPFORDWAGE) * NPRORATE_CPFOW_FACTOR), 2) + NCURRENTAWWAGE + NCPFAWWAGE;
                    NTMP_NCURRENTOWWAGE = NCURRENT_ACTOWWAGE + NCURRENT_ACTAWWAGE + NCPFAWWAGE + (lib.FltRound((NCPFORDWAGE * NPRORATE_CPFOW_FACTOR), 2));
                    if (NTMP_NCPFORDWAGE - NTMP_NCURRENTOWWAGE > 0)
                        NCPFWAGE = NCPFAWWAGE + lib.FltRound((NCPFORDWAGE * NPRORATE_CPFOW_FACTOR), 2) - (NTMP_NCPFORDWAGE - NTMP_NCURRENTOWWAGE);
                    else
                        NCPFWAGE = NCPFAWWAGE + lib.FltRound((NCPFORDWAGE * NPRORATE_CPFOW_FACTOR), 2) + (NTMP_NCPFORDWAGE - NTMP_NCURRENTOWWAGE);
                }
                // FUND_LEVY "NONE" with a positive OW or nonzero AW and PR_APPROVE_DATE inside the
                // period stores OW + AW as CPF_WAGE, unless a script supplies a nonzero value.
                if (FUND_LEVY == "NONE" && (NCPFORDWAGE > 0 || NCPFAWWAGE != 0) && PR_APPROVE_DATE >= PERIODSTARTDATE && PR_APPROVE_DATE <= PERIODENDDATE)
                {
                    double NTMP = NCPFORDWAGE + NCPFAWWAGE;
                    if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                        NTMP = SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE);
                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        // Multi-currency stores the contract AW + OW and passes the foreign
                        // FCPFAWWAGE + FCPFOWWAGE in the foreign-amount position; the
                        // script-adjusted NTMP is not used in this branch.
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, contract_aw + contract_ow, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFAWWAGE + FCPFOWWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_CPF = contract_aw + contract_ow;
                    }
                    else
                    {
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, NTMP, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_CPF = NTMP;
                    }

                }
                else if (FUND_LEVY == "NONE" && NCPFWAGE == 0 || (this.FWL > 0 && !IS_FWL_CONVERT_PR))
                {
                    // Reached when the levy is "NONE" with zero NCPFWAGE, or when FWL is positive
                    // and not converted to PR, since && binds tighter than || in the condition.
                    // CPF_WAGE is then 0 unless a script supplies it, and ANLV_YTD is written as
                    // well.
                    double NTMP = 0;
                    if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                        NTMP = SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE);
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, NTMP, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _TOTAL_CPF = 0;
                    // ANLV_YTD here is the OW + AW snapshot taken before CPF was computed.
                    double ANLV_YTD = NACTOW + NACTAW;
                    if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE) != 0))
                        ANLV_YTD = SM.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE);
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_YTD", -1, ANLV_YTD, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                }
                else if ((FUND_LEVY != "PR_ER" && FUND_LEVY != "PR" && FUND_LEVY != "PENSION" && FUND_LEVY != "CSM" && FUND_LEVY != "MPF" && FUND_LEVY != "FIX" && FUND_LEVY != "VOL1" && FUND_LEVY != "VOL2" && FUND_LEVY != "VOL3" && FUND_LEVY != "VOL4" && FUND_LEVY != "VOL5" && FUND_LEVY != "PEN" && FUND_LEVY != "NPE" && FUND_LEVY != "CLASS1" && FUND_LEVY != "COW"))
                {
                    // For levy types outside the listed set, CPF wage is stored only when both the
                    // PR ordinary wage and NCPFWAGE are nonzero, or when FWL is converted to PR.
                    if ((NCPF_PR_OWAGES != 0 && NCPFWAGE != 0) || IS_FWL_CONVERT_PR)
                    {
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                            NCPFWAGE = SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE);
                        if (IS_MULTI_CURRENCY == "MULTI")
                        {
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, contract_aw + contract_ow, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFAWWAGE + FCPFOWWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                            _TOTAL_CPF = contract_aw + contract_ow;
                        }
                        else
                        {
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, NCPFWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                            _TOTAL_CPF = NCPFWAGE;
                        }
                        // On this path ANLV_YTD is stored as 0 unless a script supplies a nonzero
                        // value.
                        double ANLV_YTD = 0;
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE) != 0))
                            ANLV_YTD = SM.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE);
                        // This ANLV_YTD call passes -1 in two of the positions where the CPF_WAGE
                        // calls pass 0.
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_YTD", -1, ANLV_YTD, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    }
                    else
                    {
                        double NTMP = 0;
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                            NTMP = SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE);
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, NTMP, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_CPF = 0;
                        // When no CPF wage is stored, ANLV_YTD falls back to the pre-CPF OW + AW
                        // snapshot, as on the zero-wage path above.
                        double ANLV_YTD = NACTOW + NACTAW;
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE) != 0))
                            ANLV_YTD = SM.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE);
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_YTD", -1, ANLV_YTD, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    }
                }
                else
                {
                    // The listed levy types store NCPFWAGE directly, with no wage-nonzero test.
                    if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                        NCPFWAGE = SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE);
                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, contract_aw + contract_ow, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFAWWAGE + FCPFOWWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_CPF = contract_cpfwage;
                    }
                    else
                    {
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, NCPFWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, FCPFWAGE, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _TOTAL_CPF = NCPFWAGE;
                    }
                }
            }
            // Allowance, bonus and deduction totals are computed again after CPF, so the stored
            // TOTAL_* codes use the latest figures.
            CalPayTrxAllwDedu();
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_BONUS", EMPCODE, PERIOD, CYCLE) != 0))
                NBONUSAMT = SM.GetValueFromFormulaCode("TOTAL_BONUS", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_BONUS", -1, NBONUSAMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            _TOTAL_BONUS = NBONUSAMT;
            // Both branches store TOTAL_ALLOWANCE and TOTAL_DEDUCTION the same way. An empty CODE2
            // puts the allowance total in TOTAL_ALLOWANCE, otherwise _TOTAL_ALLOWANCE. Neither
            // field takes the script override used for the stored code.
            if (CODE2 == "")
            {
                // Bonus is stored on its own and taken out of the allowance total, e.g.
                // NTOTALALLOW 800 with NBONUSAMT 300 stores TOTAL_ALLOWANCE 500.
                double NTMPTOTALALLOWANCE = NTOTALALLOW - NBONUSAMT;
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE) != 0))
                    NTMPTOTALALLOWANCE = SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", -1, NTMPTOTALALLOWANCE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                TOTAL_ALLOWANCE = NTOTALALLOW - NBONUSAMT;
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE) != 0))
                    NTOTALDEDUCT = SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_DEDUCTION", -1, NTOTALDEDUCT, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _TOTAL_DEDUCTION = NTOTALDEDUCT;
            }
            else
            {
                double NTMPTOTALALLOWANCE = NTOTALALLOW - NBONUSAMT;
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE) != 0))
                    NTMPTOTALALLOWANCE = SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", -1, NTMPTOTALALLOWANCE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _TOTAL_ALLOWANCE = NTOTALALLOW - NBONUSAMT;
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE) != 0))
                    NTOTALDEDUCT = SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE);
                _TOTAL_DEDUCTION = NTOTALDEDUCT;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_DEDUCTION", -1, _TOTAL_DEDUCTION, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            if (CUSTOMIZE_COMPANY == "UOL" && _CTYPE == "CASUAL" && WORKER_TYPE == "A" && FUND_LEVY == "CLASS1")
            {

            }
            else
            {
                // Reads back the CPFEMP row just written, so TOTAL_CPF comes from the stored
                // values; multi-currency uses the converted CV_AMT columns and also keeps the
                // foreign employee amount in famout_ee.
                DataAccess._P_HTRX _P_HTRX = new DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
                if (_P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIAL_RAN))
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        famout_ee = _P_HTRX.FAMOUNT_EE;
                        CPFEMPEE = _P_HTRX.CV_AMT_EE;
                        CPFEMPER = _P_HTRX.CV_AMT_ER;
                    }
                    else
                    {
                        CPFEMPEE = _P_HTRX.AMT_EE;
                        CPFEMPER = _P_HTRX.AMT_ER;
                    }
                }
                else
                {
                    // No CPFEMP row for this period, cycle and employee means TOTAL_CPF starts
                    // from 0.
                    CPFEMPEE = 0;
                    CPFEMPER = 0;
                }
                _P_HTRX = null;
                // The employee amount is negated and added to the employer amount, e.g. CPFEMPEE
                // -200 and CPFEMPER 340 give 200 + 340 = 540.
                double NTMPTOTALCPF = CPFEMPEE * -1 + CPFEMPER;
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    // Fixed fund amounts replace the stored CPFEMP figures in the same sum, and a
                    // nonzero script TOTAL_CPF still overrides both.
                    NTMPTOTALCPF = _FIXED_CPF_EE * -1 + _FIXED_CPF_ER;
                }
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_CPF", EMPCODE, PERIOD, CYCLE) != 0))
                    NTMPTOTALCPF = SM.GetValueFromFormulaCode("TOTAL_CPF", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_CPF", -1, NTMPTOTALCPF, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            // Gross, total gross and nett wage are computed after every component code above has
            // been written, each with the usual nonzero script override.
            GROSSWAGE = CalPayTrxGrossWage();
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("GROSS_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                GROSSWAGE = SM.GetValueFromFormulaCode("GROSS_WAGE", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", -1, GROSSWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            _TOTAL_GROSSWAGE = GROSSWAGE;
            double NTOTALGROSSWAGE = CalTotalPayTrxGrossWage();
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("TOTAL_GROSS_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                NTOTALGROSSWAGE = SM.GetValueFromFormulaCode("TOTAL_GROSS_WAGE", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_GROSS_WAGE", -1, NTOTALGROSSWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            NETWAGE = CalPayTrxNETTwage();
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE) != 0))
                NETWAGE = SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", -1, NETWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            // Multi-currency runs also store local-currency figures: GROSS_WAGE and
            // TOTAL_GROSS_WAGE both receive the same local gross value, and NETT_WAGE the local
            // nett value.
            if (IS_MULTI_CURRENCY == "MULTI")
            {

                double TEMPVAL = GetGrossWageLocalCurr();
                double TEMPNETT = GetPayTrxNETTwageLocalCurr();

                Com.UpdateCVWages(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", TEMPVAL, TRIAL_RUN);
                Com.UpdateCVWages(PERIOD, CYCLE, EMPCODE, "TOTAL_GROSS_WAGE", TEMPVAL, TRIAL_RUN);
                Com.UpdateCVWages(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", TEMPNETT, TRIAL_RUN);

            }

            // A customize step may process CPF as an allowance. When it returns true, its nett
            // wage replaces the one computed here, and unless fixed funds are in force SDF is
            // recalculated with NTSDFWAGE reset to 0.
            CustomizeProcess = new CUSTOMIZE_PROCESS(CONNECTIONS, TRANSACTIONS);
            Boolean flag = CustomizeProcess.ProcessCpfAsAllowance(Com, EMPCODE, PERIOD, CYCLE, TRIAL_RAN, TRIAL_RUN);
            if (flag)
            {
                NETWAGE = CustomizeProcess.NETWAGE;
                if ((string.IsNullOrEmpty(_IS_CHG_FUND) || _IS_CHG_FUND.Trim() == "F") || !_SET_FUNDS)
                {
                    NTSDFWAGE = 0;
                    double NTMPSDFWAGE = CalPayTrxSDF();
                    // The SDF code is rewritten only when the recalculated SDF differs from
                    // _TOTAL_SDF; _TOTAL_SDF itself is not updated.
                    if (_TOTAL_SDF != NTMPSDFWAGE)
                    {
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(NTMPSDFWAGE, "0.00"), DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    }
                }

            }
            // Holds the final nett wage after any customize adjustment; this is the value the bank
            // transfer step receives.
            _TOTAL_NETTWAGE = NETWAGE;
            // Bank transfer, split amounts, OW/AW distribution and year-to-date updates run only
            // in a real, non-recalculation run; trial runs and recalculation stop at the stored
            // pay codes.
            if (!TRIAL_RUN && !RECALC)
            {
                // The PayrollTransferTurbo app setting "1" hands the bank transfer to a separate
                // BankTrx configured with this run's flags; any other value or a missing setting
                // uses the class's own LoadBankTRX.
                if (ConfigurationManager.AppSettings["PayrollTransferTurbo"] != null && ConfigurationManager.AppSettings["PayrollTransferTurbo"] == "1")
                {
                    BankTrx BankTrx = new BankTrx(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    BankTrx.NETTWAGE = NETWAGE;
                    // Null bank adjustment fields are passed as empty strings.
                    BankTrx.GlobalAdjustBankID = GLOBAL_ADJ_INDICATOR_BANK_ID == null ? "" : GLOBAL_ADJ_INDICATOR_BANK_ID;
                    BankTrx.GlobalAdjustBankAccount = GLOBAL_ADJ_INDICATOR_BANK_AC_NO == null ? "" : GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
                    BankTrx.IsEncrypt = ISENCRYPT;
                    BankTrx.dtDropCent = dtDropCent;
                    BankTrx._RELOADBASIC = _RELOADBASIC;
                    BankTrx._RECALC = _RECALC;
                    BankTrx._SALARYMODE = _SALARYMODE;
                    BankTrx.UserID = "";
                    BankTrx.MultiCurrency = IS_MULTI_CURRENCY;
                    BankTrx.FCurrCode = FCURR_CODE;
                    BankTrx.LoadBankTRX();
                    // The mismatch result from BankTrx is copied back onto this object.
                    BankAmountNotTally = BankTrx.BankAmountNotTally;
                }
                else
                    LoadBankTRX();


                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    // Split amounts are processed only for multi-currency employees, after the
                    // bank transfer step.
                    ProcessSplitAmounts();
                }

                // Distribution runs before the year-to-date update, which receives the final CPF
                // pay values after any lump-sum, script or fixed override.
                DoDistributionOWAW();
                //update into emplyee ytdtable
                YTDEMPLOYEEUpdate(EMPLOYEECPFPAY, EMPLOYERCPFPAY);

                //update p_process_cpf amt after the employee pay cpf contribution

                UpdateProcessCPFAMT();

            }

            //compute voluntary cpf contribution
            if (EMPEE_VPERCENTAGE > 0 || EMPER_VPERCENTAGE > 0 || ACTUAL_FUND_LEVY != string.Empty)
            {
                // Voluntary CPF is computed when either percentage is positive or ACTUAL_FUND_LEVY
                // differs from the empty string.
                ComputeVol();
            }
            // An empty VOL_CYCLE falls back to the current CYCLE, so VOLCPF is written under
            // VOL_CYCLE when it is set and under this cycle otherwise.
            if (VOL_CYCLE == string.Empty)
                VOL_CYCLE = CYCLE;
            if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("VOLCPF", EMPCODE, PERIOD, VOL_CYCLE) != 0))
                NEEVOLCPF = SM.GetValueFromFormulaCode("VOLCPF", EMPCODE, PERIOD, VOL_CYCLE);
            if (_SCRIPT_RUN && (SM.GetValueERFromFormulaCode("VOLCPF", EMPCODE, PERIOD, VOL_CYCLE) != 0))
                NERVOLCPF = SM.GetValueERFromFormulaCode("VOLCPF", EMPCODE, PERIOD, VOL_CYCLE);
            // VOLCPF is written on every call, even when ComputeVol did not run, using whatever
            // NEEVOLCPF and NERVOLCPF hold at this point.
            Com.UpdateWages(PERIOD, VOL_CYCLE, EMPCODE, "VOLCPF", 0, NEEVOLCPF, NERVOLCPF, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            // Releases the script engine; the next call builds a new one at its start.
            SM = null;
        }
    }
}
