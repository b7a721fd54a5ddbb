/*
 * Works out one employee's payroll results for one period and cycle and stores each one as a
 * wage-item row through ComObj.UpdateWages. The steps run in this order: net-of-NVC basic pay,
 * deductions, allowances, time-based amounts, the statutory funds (EPF, SOCSO, EIS, HRD, FWL), the
 * CPF or EPF wage, the allowance and deduction totals, the fund totals, and then gross and net
 * wage. Most values follow the same pattern: a CalPayTrx* helper computes the value, a nonzero
 * script formula may replace it, and the result is written as a row and copied into a _dTotal_*
 * field. In change-fund mode, fixed amounts are read from stored history rows and replace the
 * calculated SOCSO, EIS, EPF, voluntary EPF and HRD figures. Shared state in the partial class
 * carries the values between steps, so the order of the calls matters.
 */
using System;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.DataAccess;
using ObjectLayer;
using Lorrerex.WebUtil;
namespace Lorrerex.PayrollCore.Core
{ 
    public partial class MAL_EPF
    {
        /// <summary>
        /// Computes and stores every wage item for the current EMPCODE, PERIOD and CYCLE.
        /// aChangeCPF is read only in the bonus branch of cycles C, D, S and B. There it is trimmed
        /// and upper-cased, so it must not be null whenever that branch is reached.
        /// </summary>
        public void CalculateEmpTrxValue(string aChangeCPF)
        {
        
            // A new script evaluator is created on every call and set to null at the end. An early
            // return on the age check leaves this instance assigned.
            ScriptMainObj = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            // This history-row accessor serves two purposes: removing a stale CPF_20_PERCENT row
            // and reading the change-fund fixed amounts.
            _P_HTRX b_P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
        
            // Age is measured from DOB to PERIOD. Above 120 the method returns before any reset or
            // write, so the employee gets no rows for this run.
            if (LibObj.CalcAge(DOB, PERIOD) > 120)
            {
                return;
            }
            AGEOFEMPLOYEE = LibObj.CalcAge(DOB, PERIOD);
        
            // When the basic pay is being reloaded, any stored CPF_20_PERCENT row for this period,
            // cycle and employee is deleted and saved right away.
            if (_RELOADBASIC && b_P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", TRIAL_RAN))
            {
                b_P_HTRX.ID = b_P_HTRX.ID;
                b_P_HTRX.DeleteCurrentRow();
                b_P_HTRX.Save();
            }
            if (b_P_HTRX != null && b_P_HTRX.RowCount > 0)
            {
                // The data set is cleared so that the next load starts with no rows left over from
                // this lookup.
                b_P_HTRX.ClearDataSet();
            }
            // Change-fund mode is active only when _IS_CHG_FUND, trimmed, equals "T". Nine fixed
            // amounts are then looked up one by one, and any amount whose row is missing becomes
            // 0. The data set is cleared between lookups so that each load starts empty.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T")
            {
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_EPF_EE")) FIXED_EPF_EE = b_P_HTRX.AMT_EE;
                else FIXED_EPF_EE = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_EPF_ER")) FIXED_EPF_ER = b_P_HTRX.AMT_EE;
                else FIXED_EPF_ER = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_SOCSO_EE")) FIXED_SOCSO_EE = b_P_HTRX.AMT_EE;
                else FIXED_SOCSO_EE = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_SOCSO_ER")) FIXED_SOCSO_ER = b_P_HTRX.AMT_EE;
                else FIXED_SOCSO_ER = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_VOL_EE")) FIXED_VOL_EE = b_P_HTRX.AMT_EE;
                else FIXED_VOL_EE = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_VOL_ER")) FIXED_VOL_ER = b_P_HTRX.AMT_EE;
                else FIXED_VOL_ER = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_HRD")) FIXED_HRD = b_P_HTRX.AMT_EE;
                else FIXED_HRD = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_EIS_EE")) FIXED_EIS_EE = b_P_HTRX.AMT_EE;
                else FIXED_EIS_EE = 0;
                if (b_P_HTRX.RowCount > 0)
                {
                    b_P_HTRX.ClearDataSet();
                }
                if (b_P_HTRX.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_EIS_ER")) FIXED_EIS_ER = b_P_HTRX.AMT_EE;
                else FIXED_EIS_ER = 0;
            }
            // The reference is dropped here. A separate accessor is created further down to read
            // back the stored EPF_EMP row.
            b_P_HTRX = null;


            // n holds the NVC amount and p holds basic pay less NVC. The fields reset below are
            // recalculated on every call, so resetting them stops values from a previous employee
            // or cycle from leaking into branches that do not set them.
            double n = 0.00;
            double p = 0.00;
            _FWL = 0.00;
            _nSDF_Final = 0.00;
            _nHRD_Final = 0.00;
            _nSOCSO_Final = 0.00;
            _nEis_Final = 0.00;
            _nProrate_CPFOW_Factor = 1;
            _nSINDA_Wage = 0;
            // This timestamp and _dateTestEnd enclose the section that writes the NVC, basic, NPL
            // and time-based rows.
            _dateTestStart = DateTime.Now;

            // NVC is computed only when both the base salary and the accumulated NVC are nonzero.
            // Otherwise n stays 0 and p is the modified base salary formatted to two decimals.
            if (BaseSalary != 0.00 && nAccumNVC != 0.00)
            {
                if ((IsMonthlyStaff || IsSemiMonthlyStaff) && BaseSalary > 0)
                {

                    // For monthly staff the NVC is prorated against the modified salary. For
                    // example, nAccumNVC 100, ModifyBaseSalary 1500 and BaseSalary 3000 give n =
                    // 50.00 and p = 1450.00. A negative BaseSalary fails the test above and drops
                    // to the daily formula instead.
                    n = LibObj.FltRound((nAccumNVC * ModifyBaseSalary) / BaseSalary, 2);
                }
                else
                {
                    // For other staff the NVC is a day-based amount. For example, nAccumNVC 2 and
                    // DaysWorkPerMonth 26 give n = 52.00.
                    n = LibObj.FltRound((nAccumNVC * DaysWorkPerMonth), 2);
                }
                p = ModifyBaseSalary - n;
            }
            else
            {
                p = LibObj.FormatFloat(ModifyBaseSalary, "0.00");
            }
            // This is the override pattern used throughout: when scripts are enabled, a nonzero
            // formula result replaces the computed value. A formula that returns 0 cannot force a
            // value to zero, and the formula is evaluated twice.
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("NVC", EMPCODE, PERIOD, CYCLE) != 0) n = ScriptMainObj.GetValueFromFormulaCode("NVC", EMPCODE, PERIOD, CYCLE);
            // The sixth argument carries the employee-side amount and the seventh the
            // employer-side amount, as the EPF_EMP call further down shows. The trailing -1 and
            // empty arguments are left as they are on every plain wage row.
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "NVC", 0, n, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("BASICNVC", EMPCODE, PERIOD, CYCLE) != 0) p = ScriptMainObj.GetValueFromFormulaCode("BASICNVC", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASICNVC", 0, p, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            // Deductions are totalled before the NPL and FWL deduction step and before the
            // allowances are totalled.
            CalPayTrxTotalDeduction();
            // PERIOD is parsed as a yyyymm integer, and int.Parse throws if it is not numeric.
            // Each band is tested in order and maps the period to the year string used by
            // DeductNPLFWL.
            if (int.Parse(PERIOD) >= 200801)
            {
                DeductNPLFWL(PERIOD.Substring(0, 4));
            }
            else if (int.Parse(PERIOD) >= 200701)
            {
                // Any period in 2007 uses "2008"; for example, "200703" gives 200703 ≥ 200701, so
                // "2008" is passed.
                DeductNPLFWL("2008");
            }
            else if (int.Parse(PERIOD) >= 200601)
            {
                DeductNPLFWL("2007");
            }
            else if (int.Parse(PERIOD) >= 200507 && int.Parse(PERIOD) <= 200512)
            {
                // Only July to December are mapped forward. For example, "200503" falls through
                // every band and uses its own year, "2005", while "200510" uses "2006".
                DeductNPLFWL("2006");
            }
            else if (int.Parse(PERIOD) >= 200407 && int.Parse(PERIOD) <= 200412)
            {
                DeductNPLFWL("2005");
            }
            else
            {
                // Periods before July 2004, and January to June of 2004 and 2005, use their own
                // year taken from the first four characters.
                DeductNPLFWL(PERIOD.Substring(0, 4));
            }

            CalPayTrxTotalAllowance();

            // Currency conversion runs after allowances and before the time-based rows and fund
            // calculations below.
            MultiCurrencyConversion();
            // A script override replaces only the day-based NPL. Hourly lateness is then added to
            // it, so nTotal_NPLDay 100 and nTotal_NPLHour 20 are written as NPL_AMT 120.00.
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("NPL_AMT", EMPCODE, PERIOD, CYCLE) != 0) nTotal_NPLDay = ScriptMainObj.GetValueFromFormulaCode("NPL_AMT", EMPCODE, PERIOD, CYCLE);
            nTotal_NPLDay = nTotal_NPLDay + nTotal_NPLHour;
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "NPL_AMT", 0, LibObj.FormatFloat(nTotal_NPLDay, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            // nTotal_NPLHour has already been added into NPL_AMT above, so overriding it here
            // changes only the LATENESS_AMT row.
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("LATENESS_AMT", EMPCODE, PERIOD, CYCLE) != 0) nTotal_NPLHour = ScriptMainObj.GetValueFromFormulaCode("LATENESS_AMT", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "LATENESS_AMT", 0, LibObj.FormatFloat(nTotal_NPLHour, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("ABSENT_AMT", EMPCODE, PERIOD, CYCLE) != 0) nTotal_Absent = ScriptMainObj.GetValueFromFormulaCode("ABSENT_AMT", EMPCODE, PERIOD, CYCLE);
            // From this row down to RESTAMT, each frequency counter goes in the slot just before
            // TRIAL_RUN, where other rows pass -1.
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "ABSENT_AMT", 0, LibObj.FormatFloat(nTotal_Absent, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_ABSENT_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_NPL", EMPCODE, PERIOD, CYCLE) != 0) nTotal_NPL = ScriptMainObj.GetValueFromFormulaCode("TOTAL_NPL", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_NPL", 0, LibObj.FormatFloat(nTotal_NPL, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_NPL_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("SHIFTAMT", EMPCODE, PERIOD, CYCLE) != 0) nTotal_ShiftAllowance = ScriptMainObj.GetValueFromFormulaCode("SHIFTAMT", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "SHIFTAMT", 0, nTotal_ShiftAllowance, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_SHIFTALLOWANCE_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("OTAMT", EMPCODE, PERIOD, CYCLE) != 0) nTotal_OT = ScriptMainObj.GetValueFromFormulaCode("OTAMT", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "OTAMT", 0, LibObj.FormatFloat(nTotal_OT, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_OT_FREQ, TRIAL_RUN, BATCH_GROUP);
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("RESTAMT", EMPCODE, PERIOD, CYCLE) != 0) nTotal_RD = ScriptMainObj.GetValueFromFormulaCode("RESTAMT", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "RESTAMT", 0, LibObj.FormatFloat(nTotal_RD, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, NTOTAL_RD_REQ, TRIAL_RUN, BATCH_GROUP);

            _dateTestEnd = DateTime.Now;
            // The ordinary and additional CPF wages are captured before the fund calculations run.
            // This snapshot later feeds the ANLV_YTD row.
            nActOW = CPFOrd_Wage;
            nActAW = CPFAW_Wage;


            // Cycles 1 to 5 run EPF, then HRD, then FWL. FWL is charged only when CheckTerm is "M"
            // or this cycle equals nLastWeek. With nLastWeek 4, cycle "4" computes FWL, while
            // cycle "2" writes no FWL row and _FWL stays 0 from the reset.
            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
            {
                CalPayTrxEPF();

                // When fixed funds are set in change-fund mode, the stored FIXED_HRD replaces the
                // calculated HRD. HRD always goes in the employer-side slot of the row.
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(FIXED_HRD, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = FIXED_HRD;
                }
                else
                {
                    _nHRD_Final = CalPayTrxHRD();
                    if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE) != 0) _nHRD_Final = ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE);
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(_nHRD_Final, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = _nHRD_Final;
                }

                if (CheckTerm == "M" || nLastWeek.ToString() == CYCLE)
                {
                    _FWL = CalPayTrxFWL();
                    if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0) _FWL = ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                    // The FWL switch depends on a nonzero _FIXED_FWL, not on _SET_FUNDS. In
                    // change-fund mode a nonzero fixed levy is written instead of the calculated
                    // _FWL.
                    if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _FIXED_FWL != 0)
                    {
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _dTotal_FWL = _FIXED_FWL;
                    }
                    else
                    {
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _dTotal_FWL = _FWL;
                    }
                }
            }
            else if (CYCLE == "E")
            {
                _FWL = CalPayTrxFWL();
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0) _FWL = ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _FIXED_FWL != 0)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_FWL = _FIXED_FWL;
                }
                else
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_FWL = _FWL;
                }
                CalPayTrxEPF();

                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0,LibObj.FormatFloat( FIXED_HRD,"0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = FIXED_HRD;
                    _nHRD_Final = FIXED_HRD;
                }
                else
                {
                    _nHRD_Final = CalPayTrxHRD();
                    if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE) != 0) _nHRD_Final = ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE);
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(_nHRD_Final, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = _nHRD_Final;
                }
            }
            else if (CYCLE == "C" || CYCLE == "D" || CYCLE == "S" || CYCLE == "B")
            {
                // When the PR approval date falls inside the period, only _FWL is set here. The
                // FWL row and its zero total are written only when the date falls outside the
                // period.
                if (PR_Approve_Date >= PeriodStartDate && PR_Approve_Date <= PeriodEndDate)
                {
                    _FWL = CalPayTrxFWL();
                }
                else
                {
                    _FWL = 0;
                    if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0) _FWL = ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                    if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _FIXED_FWL != 0)
                    {
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        // _dTotal_FWL is 0 in both branches here, whichever amount the row
                        // carries.
                        _dTotal_FWL = 0;
                    }
                    else
                    {
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        _dTotal_FWL = 0;
                    }
                }

                // A bonus recalculation in cycle B first totals the allowances, bonuses and
                // deductions. EPF is recomputed only if any of the three is nonzero; when all
                // three are zero, GetMthCPF is called instead.
                if (aChangeCPF.Trim().ToUpper() == "BONUS" && CYCLE == "B")
                {
                    CalPayTrxAllwDedu();

                    if (nTotalAllow != 0 || nTotalBonus != 0 || nTotalDeduct != 0)
                    {
                        CalPayTrxEPF();
                    }
                    else
                        GetMthCPF();
                }
                else
                {
                    CalPayTrxEPF();
                }

                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(FIXED_HRD, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = FIXED_HRD;
                }
                else
                {
                    _nHRD_Final = CalPayTrxHRD();
                    if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE) != 0) _nHRD_Final = ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE);
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(_nHRD_Final, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = _nHRD_Final;
                }
            }
            else if ((CYCLE == "M") && CheckTerm == "RE")
            {
                _FWL = CalPayTrxFWL();
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0) _FWL = ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);

                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _FIXED_FWL != 0)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_FWL = _FIXED_FWL;
                }
                else
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_FWL = _FWL;
                }

                CalPayTrxEPF();

                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(FIXED_HRD, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = FIXED_HRD;
                }
                else
                {
                    _nHRD_Final = CalPayTrxHRD();
                    if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE) != 0) _nHRD_Final = ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE);
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(_nHRD_Final, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = _nHRD_Final;
                }
            }
            else if (CYCLE == "M")
            {
                // In a plain "M" cycle the three helpers still run. Because _FWL and _nHRD_Final
                // are zeroed afterwards, the FWL and HRD rows carry zero unless fixed funds or a
                // nonzero script formula supply a value.
                CalPayTrxEPF();
                CalPayTrxFWL();
                CalPayTrxHRD();
                _FWL = 0;

                _nSDF_Final = 0;
                _nHRD_Final = 0;

                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0) _FWL = ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _FIXED_FWL != 0)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FIXED_FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_FWL = 0;
                }
                else
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_FWL = 0;
                }

                if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(FIXED_HRD, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = FIXED_HRD;
                }
                else
                {
                    if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE) != 0) _nHRD_Final = ScriptMainObj.GetValueFromFormulaCode("HRD", EMPCODE, PERIOD, CYCLE);
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "HRD", 0, 0, LibObj.FormatFloat(_nHRD_Final, "0.00"), DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_HRD = _nHRD_Final;
                }
            }
            // The same change-fund test controls SOCSO and EIS. Fixed employee and employer shares
            // are written and also copied into the share fields, which the fund totals read later.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
            {
                // SOCSO_EMP and EIS_EMP rows pass the currency code twice, a 1, "DESCRIPTION" and
                // zeros, where plain wage rows pass -1 and empty strings.
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "SOCSO_EMP", 0, FIXED_SOCSO_EE, FIXED_SOCSO_ER, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", FCurr_Code, FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, _TRIAL_RUN, BATCH_GROUP);

                SOCSO_EmpEe = FIXED_SOCSO_EE;
                SOCSO_EmpEr = FIXED_SOCSO_ER;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EIS_EMP", 0, FIXED_EIS_EE, FIXED_EIS_ER, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", FCurr_Code, FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, _TRIAL_RUN, BATCH_GROUP);

                EIS_EmpEe = FIXED_EIS_EE;
                EIS_EmpEr = FIXED_EIS_ER;
            }
            else
            {
                // The helpers' return values are the SOCSO and EIS wages. The share rows below
                // take SOCSO_EmpEe, SOCSO_EmpEr, EIS_EmpEe and EIS_EmpEr as they stand after these
                // calls.
                _nSOCSO_Final = CalPayTrx_SOCSO();
                _nEis_Final = CalPayTrx_EIS();

                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "SOCSO_EMP", 0, SOCSO_EmpEe, SOCSO_EmpEr, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", FCurr_Code, FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, _TRIAL_RUN, BATCH_GROUP);

                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("SOCSO_WAGE", EMPCODE, PERIOD, CYCLE) != 0) _nSOCSO_Final = ScriptMainObj.GetValueFromFormulaCode("SOCSO_WAGE", EMPCODE, PERIOD, CYCLE);
                // In multi-currency mode the foreign wage FSocsoWage is written both as the amount
                // and in the later slot that other rows fill with -1. The script-adjusted
                // _nSOCSO_Final is not written in that mode.
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "SOCSO_WAGE", 0, LibObj.FormatFloat(FSocsoWage, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, LibObj.FormatFloat(FSocsoWage, "0.00"), -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_SOCSOWage = FSocsoWage;
                }
                else
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "SOCSO_WAGE", 0, LibObj.FormatFloat(_nSOCSO_Final, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_SOCSOWage = _nSOCSO_Final;
                }

                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EIS_EMP", 0, EIS_EmpEe, EIS_EmpEr, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", FCurr_Code, FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, _TRIAL_RUN, BATCH_GROUP);

                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("EIS_WAGE", EMPCODE, PERIOD, CYCLE) != 0) _nEis_Final = ScriptMainObj.GetValueFromFormulaCode("EIS_WAGE", EMPCODE, PERIOD, CYCLE);
                // EIS wage follows the SOCSO rule: FEisWage in multi-currency mode, otherwise the
                // calculated or script value.
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EIS_WAGE", 0, LibObj.FormatFloat(FEisWage, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, LibObj.FormatFloat(FEisWage, "0.00"), -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_EisWage = FEisWage;
                }
                else
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EIS_WAGE", 0, LibObj.FormatFloat(_nEis_Final, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_EisWage = _nEis_Final;
                }
            }
            // EPF shares are either the fixed change-fund amounts or the calculated values. Each
            // calculated share can be overridden separately by the employee-side or employer-side
            // script formula.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
            {
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPF_EMP", 0, FIXED_EPF_EE, FIXED_EPF_ER, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

                EmployerEPF_Pay = FIXED_EPF_ER;
                EmployeeEPF_Pay = FIXED_EPF_EE;

            }
            else
            {
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("EPF_EMP", EMPCODE, PERIOD, CYCLE) != 0) EmployeeEPF_Pay = ScriptMainObj.GetValueFromFormulaCode("EPF_EMP", EMPCODE, PERIOD, CYCLE);
                if (_SCRIPT_RUN && ScriptMainObj.GetValueERFromFormulaCode("EPF_EMP", EMPCODE, PERIOD, CYCLE) != 0) EmployerEPF_Pay = ScriptMainObj.GetValueERFromFormulaCode("EPF_EMP", EMPCODE, PERIOD, CYCLE);
                // A trial run of the bonus cycle writes a zero employee EPF share while keeping
                // the employer share. The zero is also what the EPF totals and TOTAL_EPF receive.
                if (TRIAL_RUN && CYCLE == "B") EmployeeEPF_Pay = 0;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPF_EMP", 0, EmployeeEPF_Pay, EmployerEPF_Pay, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            // The totals are copied after both branches, so they match whatever was written to
            // EPF_EMP.
            _dTotal_EPFEmployer = EmployerEPF_Pay;
            _dTotal_EPFEmployee = EmployeeEPF_Pay;

            // Voluntary EPF follows the same fixed-or-calculated rule as statutory EPF.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS)
            {
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPFVOL_EMP", 0, FIXED_VOL_EE, FIXED_VOL_ER, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                EmployerEPFVOL_Pay = FIXED_VOL_ER;
                EmployeeEPFVOL_Pay = FIXED_VOL_EE;
            }
            else
            {
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("EPFVOL_EMP", EMPCODE, PERIOD, CYCLE) != 0) EmployeeEPFVOL_Pay = ScriptMainObj.GetValueFromFormulaCode("EPFVOL_EMP", EMPCODE, PERIOD, CYCLE);
                if (_SCRIPT_RUN && ScriptMainObj.GetValueERFromFormulaCode("EPFVOL_EMP", EMPCODE, PERIOD, CYCLE) != 0) EmployerEPFVOL_Pay = ScriptMainObj.GetValueERFromFormulaCode("EPFVOL_EMP", EMPCODE, PERIOD, CYCLE);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPFVOL_EMP", 0, EmployeeEPFVOL_Pay, EmployerEPFVOL_Pay, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            _dTotal_EPFVOLEmployer = EmployerEPFVOL_Pay;
            _dTotal_EPFVOLEmployee = EmployeeEPFVOL_Pay;

            // Example with factor 0.5, nCurrentOWWage 1000, CPFOrd_Wage 2000, nCurrentAWWage 0,
            // CPFAW_Wage 100, NCURRENT_ACTOWWAGE 1000 and NCURRENT_ACTAWWAGE 0. The expected total
            // is 1500+0+100 = 1600, the current total is 1000+0+100+1000 = 2100, and CPF_Wage =
            // 100+1000+(1600−2100) = 600.
            if (nProrate_CPFOW_Factor != 1)
            {
                nTmp_nCPFOrdWage = LibObj.FltRound((nCurrentOWWage + CPFOrd_Wage) * nProrate_CPFOW_Factor, 2) + nCurrentAWWage + CPFAW_Wage;
                nTmp_nCurrentOWWage = NCURRENT_ACTOWWAGE + NCURRENT_ACTAWWAGE + CPFAW_Wage + LibObj.FltRound(CPFOrd_Wage * nProrate_CPFOW_Factor, 2);
                // The gap is added whether it is positive or not, so CPF_Wage moves toward the
                // expected total in either direction.
                CPF_Wage = CPFAW_Wage + LibObj.FltRound(CPFOrd_Wage * nProrate_CPFOW_Factor, 2) + (nTmp_nCPFOrdWage - nTmp_nCurrentOWWage);
            }
            //Update CPF WAGE
            if (((Fund_Levy == "NONE" && CPFOrd_Wage > 0) || CPFAW_Wage != 0) && PR_Approve_Date >= PeriodStartDate && PR_Approve_Date <= PeriodEndDate)
            {
                // CPF_WAGE is written when the PR approval date lies in the period and either no
                // fund levy applies with a positive ordinary wage, or the additional wage is
                // nonzero. For example, ordinary 3000 and additional 500 give 3500.
                double zz = CPFOrd_Wage + CPFAW_Wage;
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0) zz = ScriptMainObj.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", 0, zz, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _dTotal_CPF = zz;
            }
            else if (Fund_Levy == "NONE" && EPF_Wage == 0 || (this.FWL > 0 && !bIs_FWL_Convert_PR))
            {
                // The condition above reads as (no levy and zero EPF wage) or (FWL above 0 and not
                // converted to PR), because && binds tighter than ||. This branch writes the
                // EPF_WAGE row but sets its total to 0.
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("EPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0) EPF_Wage = ScriptMainObj.GetValueFromFormulaCode("EPF_WAGE", EMPCODE, PERIOD, CYCLE);
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPF_WAGE", 0, LibObj.FormatFloat(FEpfWage, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, LibObj.FormatFloat(FEpfWage, "0.00"), -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_EPFWage = 0;
                }
                else
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPF_WAGE", 0, EPF_Wage, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_EPFWage = 0;
                }

                // ANLV_YTD uses the ordinary and additional wages as captured before the fund
                // calculations, not their current values.
                double zz = nActOW + nActAW;
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE) != 0) zz = ScriptMainObj.GetValueFromFormulaCode("ANLV_YTD", EMPCODE, PERIOD, CYCLE);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_YTD", 0, zz, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            else
            {
                // In all other cases the EPF wage row and its total agree: the foreign FEpfWage in
                // multi-currency mode, otherwise EPF_Wage.
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("EPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0) EPF_Wage = ScriptMainObj.GetValueFromFormulaCode("EPF_WAGE", EMPCODE, PERIOD, CYCLE);
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPF_WAGE", 0, LibObj.FormatFloat(FEpfWage, "0.00"), 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, LibObj.FormatFloat(FEpfWage, "0.00"), -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_EPFWage = FEpfWage;
                }
                else
                {
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "EPF_WAGE", 0, EPF_Wage, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                    _dTotal_EPFWage = EPF_Wage;
                }
            }
            // PCB and the allowance and deduction totals are computed after the EPF wage rows are
            // written. In the cycle-B bonus path, CalPayTrxAllwDedu therefore runs a second time
            // here.
            CalPayTrx_PCB();
            CalPayTrxAllwDedu();
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_BONUS", EMPCODE, PERIOD, CYCLE) != 0) nTotalBonus = ScriptMainObj.GetValueFromFormulaCode("TOTAL_BONUS", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_BONUS", 0, nTotalBonus, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            _dTotal_Bonus = nTotalBonus;
            // An empty CODE2 takes totals from nTotalAllow and nTotalDeduct; otherwise it takes
            // them from nAllowWage and nDeductWage. Bonus is taken out of the allowance total, so
            // 800 of allowance with 300 of bonus is written as 500.
            if (CODE2 == "")
            {
                double zz = nTotalAllow - nTotalBonus;
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE) != 0) zz = ScriptMainObj.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", 0, zz, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                // The recorded allowance total is the plain difference, so a script override of
                // TOTAL_ALLOWANCE changes only the stored row.
                dTotal_Allowance = nTotalAllow - nTotalBonus;
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE) != 0) nTotalDeduct = ScriptMainObj.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_DEDUCTION", 0, nTotalDeduct, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _dTotal_Deduction = nTotalDeduct;
            }
            else
            { 
                double zz = nAllowWage - nTotalBonus;
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE) != 0) zz = ScriptMainObj.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", 0, zz, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _dTotal_Allowance = nAllowWage - nTotalBonus;
                if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE) != 0) nDeductWage = ScriptMainObj.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_DEDUCTION", 0, nDeductWage, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _dTotal_Deduction = nDeductWage;
            }


            _P_HTRX b_P_HTRXInner = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            // The EPF_EMP row for this run is read back to get its stored employee and employer
            // shares. If it is missing, both shares become 0 and the famount* fields keep their
            // earlier values.
            if (b_P_HTRXInner.LoadByKey(PERIOD, CYCLE, EMPCODE, "EPF_EMP", TRIAL_RAN))
            {
                CPFEmpEe = b_P_HTRXInner.AMT_EE;
                CPFEmpEr = b_P_HTRXInner.AMT_ER;
                // Each employee share is divided by NextRateLocal and rounded on its absolute
                // value, first to 8 places and then to 2, with the sign put back after. For
                // example, 110 / 3.3 gives 33.33, and −110 gives −33.33.
                famountEpfEE = CPFEmpEe / NextRateLocal;
                famountEpfEE = famountEpfEE < 0 ? LibObj.FltRound(LibObj.FltRound(Math.Abs(famountEpfEE), 8), 2) * (-1) : LibObj.FltRound(LibObj.FltRound(famountEpfEE, 8), 2);

                famountEisEE = EIS_EmpEe / NextRateLocal;
                famountEisEE = famountEisEE < 0 ? LibObj.FltRound(LibObj.FltRound(Math.Abs(famountEisEE), 8), 2) * (-1) : LibObj.FltRound(LibObj.FltRound(famountEisEE, 8), 2);
                famountSocsoEE = SOCSO_EmpEe / NextRateLocal;
                famountSocsoEE = famountSocsoEE < 0 ? LibObj.FltRound(LibObj.FltRound(Math.Abs(famountSocsoEE), 8), 2) * (-1) : LibObj.FltRound(LibObj.FltRound(famountSocsoEE, 8), 2);
                famountVolEE = EmployeeEPFVOL_Pay / NextRateLocal;
                famountVolEE = famountVolEE < 0 ? LibObj.FltRound(LibObj.FltRound(Math.Abs(famountVolEE), 8), 2) * (-1) : LibObj.FltRound(LibObj.FltRound(famountVolEE, 8), 2);
            }
            else
            {
                CPFEmpEe = 0;
                CPFEmpEr = 0;
            }
            b_P_HTRXInner = null;



            // Employee shares are negated, so the total is the employer amount minus the employee
            // amount. For example, EE 330 and ER 390 with no voluntary EPF give TOTAL_EPF 60.
            double IpTOTAL_EPF = (EmployeeEPF_Pay * -1) + EmployerEPF_Pay + (EmployeeEPFVOL_Pay * -1) + EmployerEPFVOL_Pay;
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_EPF", EMPCODE, PERIOD, CYCLE) != 0) IpTOTAL_EPF = ScriptMainObj.GetValueFromFormulaCode("TOTAL_EPF", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_EPF", 0, IpTOTAL_EPF, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            // The same sign rule applies: SOCSO EE 14.75 and ER 51.65 give 36.90. EIS shares of
            // 5.90 each give 0.
            double IpTOTAL_SOCSO = (SOCSO_EmpEe * -1) + SOCSO_EmpEr;
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_SOCSO", EMPCODE, PERIOD, CYCLE) != 0) IpTOTAL_SOCSO = ScriptMainObj.GetValueFromFormulaCode("TOTAL_SOCSO", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_SOCSO", 0, IpTOTAL_SOCSO, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            double IpTOTAL_EIS = (EIS_EmpEe * -1) + EIS_EmpEr;
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("TOTAL_EIS", EMPCODE, PERIOD, CYCLE) != 0) IpTOTAL_EIS = ScriptMainObj.GetValueFromFormulaCode("TOTAL_EIS", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_EIS", 0, IpTOTAL_EIS, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            //Gross Wage
            GrossWage = CalPayTrxGrossWage();
            // Gross wage is computed and stored before net wage. Both follow the usual script
            // override and keep a _dTotal_* copy.
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("GROSS_WAGE", EMPCODE, PERIOD, CYCLE) != 0) GrossWage = ScriptMainObj.GetValueFromFormulaCode("GROSS_WAGE", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", 0, GrossWage, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            _dTotal_GrossWage = GrossWage;

            //Nett Wage
            NetWage = CalPayTrxNettWage();
            if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE) != 0) NetWage = ScriptMainObj.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE);
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", 0, NetWage, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            _dTotal_NettWage = NetWage;

            // Trial runs stop after the wage rows. Only a real run loads the bank transactions and
            // updates the year-to-date figures with the employee and employer CPF amounts.
            if (!TRIAL_RUN)
            {
                LoadBankTRX();
                YTDEmployeeUpdate(EmployeeCPF_Pay, EmployerCPF_Pay);
            }

            // The script evaluator is released, so the next call builds a new one.
            ScriptMainObj = null;
        }
    }
}
