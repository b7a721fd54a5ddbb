/*
 * Computes one employee's results for a pay period in stages. It clears earlier generated rows,
 * optionally loads fixed fund amounts, posts attendance totals, works out contributions and income
 * tax (including an iterative tax-on-tax gross-up and year-end refund handling), then posts
 * totals, gross wage and net wage. Nearly every result lives in instance fields such as INCO,
 * TAX_REFUND, TAXWAGES and GROSSWAGE that later steps read, so the order of statements matters.
 * Each posted amount follows one pattern: it is computed locally, replaced by the formula-code
 * value when _SCRIPT_RUN is set and that value is nonzero, then handed to UpdateWages with the
 * same department, cost-centre, trial and batch arguments. A narrative of the tax working builds
 * up in Sb and is stored per employee, period and cycle near the end, and all data objects share
 * CONNECTIONS and TRANSACTIONS.
 */
using System;
using Advantage.Data.Provider;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
         /// <summary>
         /// Reads its inputs from instance fields set before the call, such as EMPCODE, PERIOD,
         /// CYCLE, TRIAL_RAN and BATCH_GROUP, and leaves its results in fields such as _INCO,
         /// _TOTAL_GROSSWAGE and _TOTAL_NETTWAGE.
         /// </summary>
         public void CalculateEmpTrxValue(string ChangeCPF)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            _P_HTRX pHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _EMPLOYEE employee = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            _EXRATE exRate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            _MESSAGELOG messageLog = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            // NCPFORDWAGE starts from zero on every call so a value left by the previous employee
            // does not carry over.
            NCPFORDWAGE = 0;
            IsComputeTaxRefund();
            // The employee record supplies the currency code, expatriate flag, contribution
            // percentages, tax status and tax number used further down.
            employee.LoadByKey(EMPCODE);
            FCURR_CODE = employee.FCURR_CODE.Trim();
            EXPATRIATE = employee.EXPATRIATE;
            // When _RELOADBASIC is set, the existing CPF_20_PERCENT row for this period, cycle and
            // employee is deleted and saved at once, before any other row is touched.
            if (_RELOADBASIC && pHtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", TRIAL_RAN))
            {
                pHtrx.ID = pHtrx.ID;
                pHtrx.DeleteCurrentRow();
                pHtrx.Save();
            }

            // Drops rows still held in pHtrx so that the later key loads start from an empty set.
            if(pHtrx.RowCount >0)pHtrx.ClearDataSet();
            // Generated INCORECO rows are removed on every run; they are appended again further
            // down when a recoverable tax amount results.
            pHtrx.DeleteDirect(EMPCODE, CYCLE, PERIOD, BATCH_GROUP, "INCORECO ");

            // TFUND and TFUND_ER rows are removed only when AdjustIncome is not "T". In the
            // manual-adjust case the whole tax block below is skipped, so earlier refund rows are
            // kept.
            if (AdjustIncome != "T") 
            {
                pHtrx.DeleteDirect(EMPCODE, CYCLE, PERIOD, BATCH_GROUP, "TFUND ");
                pHtrx.DeleteDirect(EMPCODE, CYCLE, PERIOD, BATCH_GROUP, "TFUND_ER ");
            }
            // With the change-fund flag "T", eight fixed amounts are read from their own rows, and
            // a missing row gives 0. Every value, the employer ones included, comes from the row's
            // AMT_EE. They replace computed figures later only when _SET_FUNDS is also set. The
            // set is cleared between loads so one code's row cannot stand in for the next lookup.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T")
            {
                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_FWL"))
                    _FIXED_FWL = pHtrx.AMT_EE;
                else _FIXED_FWL = 0;
                if(pHtrx.RowCount>0)pHtrx.ClearDataSet();
                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_SDF"))
                    _FIXED_SDF = pHtrx.AMT_EE;
                else _FIXED_SDF = 0;
                if (pHtrx.RowCount > 0) pHtrx.ClearDataSet();

                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_CPF_EE"))
                    _FIXED_CPF_EE = pHtrx.AMT_EE;
                else _FIXED_CPF_EE = 0;
                if (pHtrx.RowCount > 0) pHtrx.ClearDataSet();

                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_CPF_ER"))
                    _FIXED_CPF_ER = pHtrx.AMT_EE;
                else _FIXED_CPF_ER = 0;
                if (pHtrx.RowCount > 0) pHtrx.ClearDataSet();

                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_JKNEE"))
                    FIXED_JKNEE = pHtrx.AMT_EE;
                else FIXED_JKNEE = 0;
                if (pHtrx.RowCount > 0) pHtrx.ClearDataSet();

                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_JKNER"))
                    FIXED_JKNER = pHtrx.AMT_EE;
                else FIXED_JKNER = 0;
                if (pHtrx.RowCount > 0) pHtrx.ClearDataSet();

                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_JPEE"))
                    FIXED_JPEE = pHtrx.AMT_EE;
                else FIXED_JPEE = 0;
                if (pHtrx.RowCount > 0) pHtrx.ClearDataSet();

                if (pHtrx.LoadByKeyChangeFund(EMPCODE, PERIOD, CYCLE, TRIAL_RAN, "FIXED_JPER"))
                    FIXED_JPER = pHtrx.AMT_EE;
                else FIXED_JPER = 0;
            }
            pHtrx = null;

            CalPayTrxTotalDeduction();
            CalPayTrxTotalAllowance();
            // When _SCRIPT_RUN is set and the formula value for a code is nonzero, that value
            // replaces the computed figure. A zero formula value leaves the computed figure in
            // place, so a script cannot force a posted amount to zero.
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("NPL_AMT", EMPCODE, PERIOD,CYCLE) != 0)
                NTOTAL_NPLDAY = SM.GetValueFromFormulaCode("NPL_AMT", EMPCODE, PERIOD, CYCLE);
            // The hour amount is added before LATENESS_AMT may override NTOTAL_NPLHOUR, so NPL_AMT
            // carries the computed hour figure. Example: day 300,000 plus hour 50,000 posts
            // NPL_AMT as 350,000.00 whatever the lateness override later gives.
            NTOTAL_NPLDAY = NTOTAL_NPLDAY + NTOTAL_NPLHOUR;
            // Amounts are formatted to two decimals before posting. The argument just before
            // TRIAL_RUN carries a frequency count for the lateness, NPL, shift, overtime and
            // rest-day codes, and -1 for the others.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NPL_AMT", 0, lib.FormatFloat(NTOTAL_NPLDAY, "0.00"), 0, DEPARTMENT,
              COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1
                , -1, -1, TRIAL_RUN, BATCH_GROUP);

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("LATENESS_AMT", EMPCODE, PERIOD, CYCLE) != 0)
                NTOTAL_NPLHOUR = SM.GetValueFromFormulaCode("LATENESS_AMT", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "LATENESS_AMT", 0, lib.FormatFloat(NTOTAL_NPLHOUR, "0.00"), 0, DEPARTMENT,
                COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1
                , -1, NTOTAL_ABSENT_FREQ, TRIAL_RUN, BATCH_GROUP);

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("ABSENT_AMT", EMPCODE, PERIOD, CYCLE) != 0)
                NTOTAL_ABSENT = SM.GetValueFromFormulaCode("ABSENT_AMT", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ABSENT_AMT", 0, lib.FormatFloat(NTOTAL_ABSENT,"0.00"), 0, DEPARTMENT,
                COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1
                , -1, -1, TRIAL_RUN, BATCH_GROUP);

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("TOTAL_NPL", EMPCODE, PERIOD, CYCLE) != 0)
                NTOTAL_NPL = SM.GetValueFromFormulaCode("TOTAL_NPL", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_NPL", 0, lib.FormatFloat(NTOTAL_NPL,"0.00"), 0, DEPARTMENT,
                COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1
                , -1, NTOTAL_NPL_FREQ, TRIAL_RUN, BATCH_GROUP);

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("SHIFTAMT", EMPCODE, PERIOD, CYCLE) != 0)
                NTOTAL_SHIFTALLOWANCE = SM.GetValueFromFormulaCode("SHIFTAMT", EMPCODE, PERIOD, CYCLE);
            // SHIFTAMT is the one attendance amount posted without the two-decimal formatting.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SHIFTAMT", 0, NTOTAL_SHIFTALLOWANCE, 0, DEPARTMENT,
                COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1
                , -1, NTOTAL_SHIFTALLOWANCE_FREQ, TRIAL_RUN, BATCH_GROUP);

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("OTAMT", EMPCODE, PERIOD, CYCLE) != 0)
                NTOTAL_OT = SM.GetValueFromFormulaCode("OTAMT", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "OTAMT", 0, lib.FormatFloat(NTOTAL_OT,"0.00"), 0, DEPARTMENT,
                COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1
                , -1, NTOTAL_OT_FREQ, TRIAL_RUN, BATCH_GROUP);

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("RESTAMT", EMPCODE, PERIOD, CYCLE) != 0)
                NTOTAL_RD = SM.GetValueFromFormulaCode("RESTAMT", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "RESTAMT", 0, lib.FormatFloat(NTOTAL_RD,"0.00"), 0, DEPARTMENT,
                COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1
                , -1, NTOTAL_RD_REQ, TRIAL_RUN, BATCH_GROUP);
            
            
            _TESTEND = DateTime.Now;
            SM = SM == null ? new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS) : SM;
            
          
            // Allowance and deduction rows are recomputed here for every cycle except "E"; the
            // same call runs again for all cycles after the tax rows are written.
            if (CYCLE != "E")
            {
                CalPayTrxAllwDedu();
            }


           INDONESIA_OBJ obj = new INDONESIA_OBJ();
            obj.JAMSOS_IT_PERCENT = employee.JAMSOS_IT == string.Empty ? 0:Convert.ToDouble(employee.JAMSOS_IT);
            obj.JAMSOS_ER_PERCENT = employee.JAMSOS_ER == string.Empty ? 0 : Convert.ToDouble(employee.JAMSOS_ER);
            obj.JAMSOS_EE_PERCENT = employee.JAMSOS_EE == string.Empty ? 0 : Convert.ToDouble(employee.JAMSOS_EE);
            obj.JKN_EE_PER = employee.JKN_EE == string.Empty ? 0 : Convert.ToDouble(employee.JKN_EE);
            obj.JKN_ER_PER = employee.JKN_ER == string.Empty ? 0 : Convert.ToDouble(employee.JKN_ER);
            obj.JP_EE_PERCENT = employee.JP_EE == string.Empty ? 0 : Convert.ToDouble(employee.JP_EE);
            obj.JP_ER_PERCENT =employee.JP_ER == string.Empty ? 0 : Convert.ToDouble(employee.JP_ER);
            obj.JKK_PER = employee.JKK_ER == string.Empty ? 0 : Convert.ToDouble(employee.JKK_ER);
            obj.JKM_PER = employee.JKM_ER == string.Empty ? 0 : Convert.ToDouble(employee.JKM_ER);
            obj.MSTATUS = employee.TAX_STATUS;
            obj.NUMBEROFCHILD = employee.DEPENDENT_CHILD;
            obj.NK_NO = employee.NK_NO;
            
            // INCOME_TAX_NO is tested later: under the monthly method without tax on tax, a blank
            // number raises the tax by 20%.
            INCOME_TAX_NO = employee.INCOME_TAX_AC_NO.Trim();
            obj.SEX = employee.SEX;

            // GetStatutorySetting receives obj before the first CalculateTaxComponents call. That
            // call passes true, while the passes inside the tax-on-tax loop pass false.
            GetStatutorySetting(obj);
            GetCurrentPeriod();

            CalculateTaxComponents( obj, TAXWAGES, JSTWAGES,true);
            obj.NTOTAL_TAX_WAGE = INDO_INCOME_TAX;
            obj.NTOTAL_JST_WAGES = INDO_JAMSOSTEK;
            // Employee shares are kept negative and employer shares positive. Rounding is half
            // away from zero, so 12,345.5 becomes 12,346 and -12,345.5 becomes -12,346.
            CPFEMPEE =   _INDO_JAMSOS_EE * -1;
            CPFEMPER =  _INDO_JAMSOS_ER;
            EMPLOYEECPFPAY = System.Math.Round(Convert.ToDouble(CPFEMPEE), 0, MidpointRounding.AwayFromZero);
            EMPLOYERCPFPAY = System.Math.Round(Convert.ToDouble(CPFEMPER), 0, MidpointRounding.AwayFromZero);

            //JKK JKM JKN
           
            obj.JAMSOS_TYPE = "GJ";
            // The return value of the "GJ" pass is kept in gj_amount and written to NAWCPFEMPEE
            // only on non-trial runs. _SDF_FINAL is taken from _INDO_JST after this call, and it
            // and the remaining components are rounded to whole units.
            double gj_amount = GetJamsostekAmount(obj);
            _SDF_FINAL = _INDO_JST;
            _SDF_FINAL = System.Math.Round(Convert.ToDouble(_SDF_FINAL), 0, MidpointRounding.AwayFromZero);
            JKK = System.Math.Round(Convert.ToDouble(JKK), 0, MidpointRounding.AwayFromZero);
            JKM = System.Math.Round(Convert.ToDouble(JKM), 0, MidpointRounding.AwayFromZero);
            JKN_EE = System.Math.Round(Convert.ToDouble(JKN_EE), 0, MidpointRounding.AwayFromZero);
            JKN_ER = System.Math.Round(Convert.ToDouble(JKN_ER), 0, MidpointRounding.AwayFromZero);
            INDO_JP_EE = System.Math.Round(Convert.ToDouble(INDO_JP_EE), 0, MidpointRounding.AwayFromZero);
            INDO_JP_ER = System.Math.Round(Convert.ToDouble(INDO_JP_ER), 0, MidpointRounding.AwayFromZero);

            // When the change-fund flag is "T" and _SET_FUNDS is set, the fixed amounts loaded at
            // the top replace the computed JKN and JP figures after rounding, so they are posted
            // exactly as loaded.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND.Trim()) && _IS_CHG_FUND.Trim() == "T"
                && _SET_FUNDS)
            {
                JKN_EE = FIXED_JKNEE;
                JKN_ER = FIXED_JKNER;
                INDO_JP_EE = FIXED_JPEE;
                INDO_JP_ER = FIXED_JPER;
            }
            // JKK and JKM are posted with the amount in the employee position and 0 for the
            // employer, whereas JKN carries both sides.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "JKK", -1, JKK  , 0
           , DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
           _EMPLOYER_CPF_REF, "", "", "",
           0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "JKM", -1, JKM, 0
         , DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
         _EMPLOYER_CPF_REF, "", "", "",
         0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "JKN", -1, JKN_EE, JKN_ER
           , DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
           _EMPLOYER_CPF_REF, "", "", "",
           0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            // NCPFWAGE starts as the rounded INDO_CALCULATE_INCOME. The absolute tax on tax and
            // the bonus taxable wages are added to it later, before CPF_WAGE is posted.
            NCPFWAGE = System.Math.Round(Convert.ToDouble(INDO_CALCULATE_INCOME), 0, MidpointRounding.AwayFromZero);
            // With fixed funds active, the contribution, SDF and FWL figures all come from the
            // fixed amounts. CPFEMPEE and CPFEMPER take them too, and the tax-on-tax loop skips
            // recomputing them in that case.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND.Trim()) && _IS_CHG_FUND.Trim() == "T"
                && _SET_FUNDS)
            {
                EMPLOYEECPFPAY = _FIXED_CPF_EE;
                EMPLOYERCPFPAY = _FIXED_CPF_ER;
                _SDF_FINAL = _FIXED_SDF;
                _FWL = _FIXED_FWL;
                CPFEMPEE = _FIXED_CPF_EE;
                CPFEMPER = _FIXED_CPF_ER;
            }
            // Both branches post CPFEMP with the current EMPLOYEECPFPAY and EMPLOYERCPFPAY; the
            // fixed-fund branch sets them again from the loaded amounts first.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T"
                && _SET_FUNDS)
            {
                EMPLOYEECPFPAY = _FIXED_CPF_EE;
                EMPLOYERCPFPAY = _FIXED_CPF_ER;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPFEMP", 0, EMPLOYEECPFPAY, EMPLOYERCPFPAY
                , DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
                _EMPLOYER_CPF_REF, "", "", "",
                0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            else
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPFEMP", 0, EMPLOYEECPFPAY, EMPLOYERCPFPAY
                    , DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
                    _EMPLOYER_CPF_REF, "", "", "",
                    0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }

            // The JP employee and employer amounts are posted under the code JMP.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "JMP", 0, INDO_JP_EE, INDO_JP_ER
                , DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
                _EMPLOYER_CPF_REF, "", "", "",
                0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            // These totals are taken before the tax-on-tax loop, which may change EMPLOYEECPFPAY
            // and EMPLOYERCPFPAY again.
            _TOTAL_CPFEMPLOYER = EMPLOYERCPFPAY;
            _TOTAL_CPFEMPLOYEE = EMPLOYEECPFPAY;
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0)
                _SDF_FINAL = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
            // SDF is posted in the employer position only, formatted to two decimals. _TOTAL_SDF
            // and NAWCPFEMPER receive the same final figure.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SDF", 0, 0, lib.FormatFloat(_SDF_FINAL,"0.00")
                , DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
                     _EMPLOYER_CPF_REF, "", "", "",
                     0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            
            _TOTAL_SDF =  _SDF_FINAL;
            NAWCPFEMPER =   _SDF_FINAL;

            // nCPFWAGE keeps the taxable wage before any gross-up, because the tax-on-tax loop
            // overwrites TAXWAGES on each pass and rebuilds it from this base. TaxRefundToBe is
            // set only when the monthly estimate falls below tax already paid.
            int TOC = 0;
            bool TaxRefundToBe = false;
            double nCPFWAGE = TAXWAGES;
            EmpYtdMonth = 0;
            EmpYtdMonth_Terminated = 0;

            // Everything from here down to the reset of pDTrxAw runs only when AdjustIncome is not
            // "T". Otherwise only the manual-adjust note is logged, and INCO and the tax rows are
            // left as they are.
            if (AdjustIncome!="T")
            {
                #region Income Tax Calculation

            
                 // The result of IsTaxAlloance(0) decides whether this employee's tax is grossed
                 // up (tax on tax) for the rest of the block.
                 IsTaxOnTax = IsTaxAlloance(0);


                 // Under the monthly method, year-to-date figures are loaded first. With the rate
                 // flag "1" they are loaded only when characters five and six of PERIOD are "12"
                 // or COMPUTE_TFUND is set; otherwise they are always loaded. Substring(4, 2)
                 // needs PERIOD to have at least six characters.
                 if (IncoByMonthly == "Y")
                 {
                     if (IsUse2024Rate == "1")
                     {
                         if (PERIOD.Substring(4, 2) == "12" || COMPUTE_TFUND)
                             GetYtdAndNumberOfMonthInYtd(obj);
                     }
                     else
                     {
                         GetYtdAndNumberOfMonthInYtd(obj);
                     }

                     // The terminated month counts replace the normal ones in one case. There must
                     // be no allowances before tax, no base salary change, the last-payment flag
                     // must be set, and the taxable allowance total must equal TAXWAGES.
                     if (TotalAllwaonceBeforeIncomeTax + MODIFYBASESALARY == 0 && Com.LAST_PAYMENT_DATE_STATUS
                        && TotalAllowanceTaxWages == TAXWAGES )
                     {
                         EmpYtdMonth = EmpYtdMonth_Terminated;
                         MonthToBeEmployedThisYear = MonthToBeEmployedThisYear_Terminated;
                     }

                     // The boolean argument is the inverse of IsTaxOnTax. INCO is then floored to
                     // whole units, so 152,340.8 becomes 152,340.
                     if (!IsTaxOnTax) INCO = IncomeTaxAccumulatedByMonth(obj, true, BONUSWAGES);
                     else INCO = IncomeTaxAccumulatedByMonth(obj, false, BONUSWAGES);

                     INCO = Math.Floor(INCO);
                 }
                else
                 {
                     // Under the non-monthly method, the refund comparison runs only for cycle
                     // "E", and only when COMPUTE_TFUND is set or the period ends in "12".
                     IncomeTaxCalculation(obj, true);
                     if (TaxRefund == "Y" && IncoByMonthly != "Y")
                     {
                         if((COMPUTE_TFUND || PERIOD.Substring(4,2) == "12") && CYCLE == "E")
                         {
                             double TOTAL_TAX_SUPPOSED_TO_PAY = 0;
                             
                             GetYearToDateTax(obj);
                             Sb.Append("\r\n" + sbYTD.ToString());



                             // Employees with termination code TERM or TERMINATED skip the refund
                             // comparison, so TAX_REFUND is not recomputed for them.
                             if (!(REASON_TERMINATE_CODE == "TERM") && !(REASON_TERMINATE_CODE == "TERMINATED"))
                             {
                                 Sb.Append("\r\n-------------------");
                                 Sb.Append("\r\nTax Refund Calcuation");
                                 Sb.Append("\r\n--------------------");

                                 TOTAL_TAX_SUPPOSED_TO_PAY = IncomeTaxYearToDate(obj);
                                 // A positive result means more tax was paid than owed. Example:
                                 // YTD_INCO 4,000,000 against 3,600,000 owed gives TAX_REFUND
                                 // 400,000; against 4,300,000 owed it gives -300,000.
                                 TAX_REFUND = YTD_INCO - TOTAL_TAX_SUPPOSED_TO_PAY;

                                 // Under the customization code tested here, a shortfall goes
                                 // straight into INCO. For all other setups, a zero owed amount
                                 // cancels any refund.
                                 if (Com.CUSTOMIZE_COMPANY == "TORDALIO_ID")
                                 {
                                     if (TAX_REFUND<0) INCO = TAX_REFUND;

                                 }

                                 else
                                 {
                                     if (TOTAL_TAX_SUPPOSED_TO_PAY == 0) TAX_REFUND = 0;
                                 }

                               
                                 // These lines only build the log text; the amounts are settled in
                                 // the block that follows.
                                 Sb.Append("\r\nAmount [" + ConvertToCurrency(TAX_REFUND) + "] = Income Tax Paid (Year To Date)[" + ConvertToCurrency(YTD_INCO) + "] - Total Income Tax supposed to pay [" + ConvertToCurrency(TOTAL_TAX_SUPPOSED_TO_PAY) + "]");
                                 Sb.Append("\r\nAmount [" + ConvertToCurrency(TAX_REFUND) + "] > 0 then Tax Refund. Else Income Tax.");

                                 if (TAX_REFUND > 0)
                                 {
                                     Sb.Append("\r\nTax Refund TFUND: " + ConvertToCurrency(TAX_REFUND));
                                 }
                                 else
                                 {
                                     if(TOTAL_TAX_SUPPOSED_TO_PAY !=0)
                                     Sb.Append("\r\nIncome Tax INCO: " + ConvertToCurrency(TAX_REFUND));
                                     else
                                         Sb.Append("\r\nIncome Tax INCO: " + ConvertToCurrency(Math.Round(Convert.ToDouble(INCO), 0, MidpointRounding.AwayFromZero) * -1));
                                 }
                             }
                         }




                         // A refund zeros INCO. A shortfall becomes a positive, floored INCO, and
                         // TAX_REFUND is reset to 0 so that no TFUND row is appended later.
                         // Example: -300,000.4 gives INCO 300,000.
                         if ((COMPUTE_TFUND || PERIOD.Substring(4, 2) == "12") && CYCLE == "E")
                         {
                             if (TAX_REFUND > 0)
                             {
                                 INCO = 0;
                             }
                             else
                             {
                                 if (TAX_REFUND != 0)
                                 {

                                     INCO = TAX_REFUND * -1;
                                     INCO = Math.Floor(INCO);
                                     TAX_REFUND = 0;
                                     // For that customization, the shortfall is passed to
                                     // IsTaxAlloance as tax on tax. IsTaxOnTax is cleared, so the
                                     // gross-up loop below is skipped.
                                     if (Com.CUSTOMIZE_COMPANY == "TORDALIO_ID")
                                     {
                                         IsTaxOnTax = false;
                                         if (INCO > 0)
                                         {
                                             TAX_ON_TAX = INCO;
                                             IsTaxAlloance(TAX_ON_TAX);
                                         }
                                     }
                                 }
                             }
                         }

                     }
            }

            // The gross-up runs only when tax on tax applies and no refund is pending.
            if (IsTaxOnTax && TAX_REFUND == 0)
            {
                sbLoopTax.Clear();
                sb.Append("\r\n\r\n-----Tax on Tax Start----");
                double TempInco = INCO;
                // Each pass sets TAXWAGES to nCPFWAGE plus the latest INCO and recomputes
                // contributions, then tax. The loop repeats until a pass gives the same floored
                // INCO as the one before. Example: base 10,000,000 and INCO 500,000 give TAXWAGES
                // 10,500,000; if the tax on that is 525,000, the next pass uses 10,525,000, and so
                // on until INCO stops changing.
                if (IsloopTaxOnTax && !IsCalculateAnnualize)
                {
                    do
                    {
                        TOC++;
                        sb.Append("\r\nTax On Tax: Looping Count ( " + TOC.ToString() + " ). Tax on Tax [ " + ConvertToCurrency(INCO,2)+" ]");
                        TempInco = INCO;
                        TAXWAGES = nCPFWAGE + INCO;
                        // Contributions are recomputed for each pass because they depend on the
                        // grossed-up taxable wage, and EMPLOYEECPFPAY and EMPLOYERCPFPAY follow
                        // the latest pass unless fixed fund amounts apply.
                        CalculateTaxComponents(obj, TAXWAGES, JSTWAGES, false);
                        if (!(!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS))
                        {
                            CPFEMPEE = _INDO_JAMSOS_EE * -1;
                            CPFEMPER = _INDO_JAMSOS_ER;
                            EMPLOYEECPFPAY = System.Math.Round(Convert.ToDouble(CPFEMPEE), 0, MidpointRounding.AwayFromZero);
                            EMPLOYERCPFPAY = System.Math.Round(Convert.ToDouble(CPFEMPER), 0, MidpointRounding.AwayFromZero);
                        }

                        if (IncoByMonthly == "Y")
                            INCO = IncomeTaxAccumulatedByMonth(obj, false, BONUSWAGES);
                        else
                        {
                            // Each non-monthly pass resets BONUSWAGES from INDO_BONUSWAGES before
                            // recomputing the tax.
                            BONUSWAGES = INDO_BONUSWAGES;
                            IncomeTaxCalculation(obj, false);
                        }

                        INCO = Math.Floor(INCO);
                    } while (TempInco != INCO);
                }

                // TempInco equals INCO here whether or not the loop ran: it is set from INCO
                // before the loop, and the loop ends only on equality.
                if (TempInco == INCO)
                {
                    // The converged monthly estimate is compared with tax already paid. Example:
                    // an estimate of 3,000,000 against YTD_INCO 3,200,000 gives TAX_DUE -200,000,
                    // so INCO becomes 200,000, TaxRefundToBe is set and the amount is later posted
                    // as INCORECO. An estimate of 3,500,000 gives INCO 300,000, and TAX_ON_TAX is
                    // reduced by YTD_TAXONTAX.
                    if (IncoByMonthly.Trim() == "Y")
                    {
                        IncomeTaxAccumulatedByMonth(obj, true, BONUSWAGES);
                        sb.Append("\r\n-----Tax on Tax End----\r\n");
                        INCO = Math.Floor(INCO);
                        TAX_ON_TAX = INCO;
                        Sb.Append("\r\n-------------------\r\nTax Due Calculation\r\n-------------------");
                        Sb.Append("\r\nEstimated Tax - Year to Date: " + ConvertToCurrency(Math.Floor(INCO), 0));
                        Sb.Append("\r\nMonths Employed Year To Date: " + EmpYtdMonth.ToString());
                        Sb.Append("\r\nMonths To Be Employed This Year: " + MonthToBeEmployedThisYear.ToString());
                        Sb.Append("\r\nEstimated Tax-Year to Date: Tax Thereon (from Tax bracket) * Months Employed Year To Date / Months To Be Employed This Year");
                        Sb.Append("\r\nLess: Tax Paid Prior Months: " + ConvertToCurrency(YTD_INCO, 2));
                        TAX_DUE = INCO - YTD_INCO;
                        if (TAX_DUE < 0)
                        {
                            INCO = TAX_DUE * -1;
                            TAX_ON_TAX = 0;
                            TaxRefundToBe = true;
                            Sb.Append("\r\nTax Recoverable  :" + ConvertToCurrency(INCO, 2));
                        }
                        else Sb.Append("\r\nTax Due :" + ConvertToCurrency(INCO - YTD_INCO, 2));

                        if (TAX_DUE > 0)
                        {
                            INCO = TAX_DUE;
                            TAX_ON_TAX -= YTD_TAXONTAX;
                        }

                        if (!(TAX_ON_TAX == 0)) IsTaxAlloance(TAX_ON_TAX);
                        
                    }
                    else
                    {
                        // Under the non-monthly method, a positive converged INCO becomes
                        // TAX_ON_TAX and is passed to IsTaxAlloance.
                        if (IsTaxOnTax)
                        {
                            if (INCO > 0)
                            {
                                TAX_ON_TAX = INCO;

                                if(!(TAX_ON_TAX == 0)) IsTaxAlloance(TAX_ON_TAX);   
                            }
                        }

                      
                    }

                 
                }
            }
            else
            {
                // Without tax on tax, the monthly method logs the year-to-date working and charges
                // only the part of a positive estimate not yet paid. When the estimate does not
                // exceed YTD_INCO, INCO keeps the full estimate.
                if (IncoByMonthly.Trim() == "Y" )
                {
                    Sb.Append("\r\n" + sbYTD.ToString());
                    INCO = Math.Floor(INCO);
                   
                    Sb.Append("\r\n-------------------\r\nTax Due Calculation\r\n-------------------");
                    Sb.Append("\r\nMonths Employed Year To Date: " + EmpYtdMonth.ToString());
                    Sb.Append("\r\nMonths To Be Employed This Year: " + MonthToBeEmployedThisYear.ToString());
                    Sb.Append("\r\nEstimated Tax-Year to Date: Tax Thereon (from Tax bracket) * Months Employed Year To Date / Months To Be Employed This Year");
                    Sb.Append("\r\nEstimated Tax-Year to Date: " + ConvertToCurrency(Math.Floor(INCO), 0));
                    Sb.Append("\r\nLess: Tax Paid Prior Months: " + ConvertToCurrency(YTD_INCO, 2));
                    if (INCO > 0)
                    {
                        TAX_DUE = INCO - YTD_INCO;
                        if (TAX_DUE > 0)
                        {
                            INCO = TAX_DUE;
                        }

                        // A blank tax number adds 20%: INCO 1,000,000 becomes 1,200,000.
                        if (INCOME_TAX_NO.Trim() == "")
                        {
                            Sb.Append("\r\nDo not have Income Tax Number [YES]");
                            Sb.Append("\r\nINCO [" + ConvertToCurrency(INCO + (INCO * 20 / 100)) + "] = INCO [" + ConvertToCurrency(INCO) + "] + (INCO * 20/100)[" + ConvertToCurrency(INCO * 20 / 100) + "]");
                            INCO = INCO + ((INCO * 20) / 100);
                        }
                    }
                    Sb.Append("\r\nTax Due :" + ConvertToCurrency(TAX_DUE, 2));

                    Sb.Append("\r\nTax Due:Estimated Tax-Year to Date - Less: Tax Paid Prior Months");

                }

            }

                // Rounding setting 3 drops the fraction, so 1,234.9 becomes 1,234. Any other
                // setting rounds half away from zero, so 1,234.5 becomes 1,235.
                if (TaxableIncomeRoundingOff == 3)
                {
                    INCO = Math.Floor(INCO);
                    Sb.Append("\r\n(Rounding off parameter Value:3 Drop cent :" + ConvertToCurrency(INCO, 2));
                    Sb.Append("\r\n.......");
                }
                else INCO = System.Math.Round(Convert.ToDouble(INCO), 0, MidpointRounding.AwayFromZero);

            // Tax is stored as a negative deduction: 150,000 becomes -150,000, and a negative INCO
            // becomes 0. A recoverable amount keeps its positive sign, _INCO takes it, and then it
            // is posted as INCORECO and INCO is zeroed.
            if (!TaxRefundToBe)
            {
                INCO = INCO < 0 ? 0 : INCO * -1;
            }

            _INCO = INCO;

            if (TaxRefundToBe)
            {
                AppendPayTrxAllowance("INCORECO", INCO);
                INCO = 0;
            }

            _P_DTRXAW pDTrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // When IS_ADJ_BASIC is not "T", any existing INCO row has its employee amount
            // overwritten, found by ID, with the final INCO in the same connection and
            // transaction. The TriggerTurboProcess setting "1" also sets Is_process on that
            // update.
            if (IS_ADJ_BASIC != "T")
            {
                if (pDTrxAw.LoadByKey(PERIOD, CYCLE, EMPCODE, "INCO", TRIAL_RAN))
                {
                    DbConnect objCon = new DbConnect();
                    objCon.dbConn = CONNECTIONS;
                    objCon.dbTrans = TRANSACTIONS;
                    objCon.IsEncrypt = ISENCRYPT;
                    Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL htrxDAL = new Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL();
                    Lorrerex.eSolution.ePayroll.BO.PHtrx htrxBO = new Lorrerex.eSolution.ePayroll.BO.PHtrx();
                    htrxBO.AutoID = pDTrxAw.ID;
                    htrxBO.AMTEE = INCO;
                    // Set 'Is_process = true' when running from TurboProcess
                    if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                    {
                        htrxBO.Is_process = true;
                    }
                    htrxDAL.Update_AmtEE_ID(htrxBO, objCon);
                }
                // The monthly method always posts the refund as TFUND. The non-monthly method
                // posts TFUND_ER when tax on tax applies and TFUND otherwise. A zero TAX_REFUND
                // appends nothing.
                if (TaxRefund == "Y")
                {
                   if (IncoByMonthly.Trim() == "Y")
                   {
                            if (!(TAX_REFUND == 0))
                            {
                                AppendPayTrxAllowance("TFUND", TAX_REFUND);
                            }
                   }
                   else
                   {

                            if (!(TAX_REFUND == 0))
                            {
                                if (IsTaxOnTax) AppendPayTrxAllowance("TFUND_ER", TAX_REFUND);
                                else AppendPayTrxAllowance("TFUND", TAX_REFUND);
                            }
                        }

                    }

                }
                // Under the non-monthly method, the final, already negated INCO becomes
                // TAX_ON_TAX. NCPFWAGE later adds its absolute value.
                if (IsTaxOnTax && TAX_REFUND==0)
                {
                     if(IncoByMonthly != "Y") TAX_ON_TAX = INCO;
                }
                pDTrxAw = null;
            }
            else
            {
                Sb.Append("\r\n*********Income Tax Adjust manually.\r\n**********");

            }

           
            #endregion
            // Runs for every cycle, after the tax rows are written and before the totals below are
            // read.
            CalPayTrxAllwDedu();
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("TOTAL_BONUS", EMPCODE, PERIOD, CYCLE) != 0)
                NBONUSAMT = SM.GetValueFromFormulaCode("TOTAL_BONUS", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_BONUS", -1, NBONUSAMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            
            _TOTAL_BONUS = NBONUSAMT;
            // Both branches post the same figures. When CODE2 is empty, the stored total goes to
            // TOTAL_ALLOWANCE, otherwise to _TOTAL_ALLOWANCE. Either way the stored total is
            // NTOTALALLOW minus NBONUSAMT, even when the formula override changed the posted
            // figure.
            if (CODE2 == "")
            {
                double _TOTAL_ALLOWANCE_FINAL = NTOTALALLOW - NBONUSAMT;
                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE) != 0)
                    _TOTAL_ALLOWANCE_FINAL = SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", -1, _TOTAL_ALLOWANCE_FINAL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                    , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                TOTAL_ALLOWANCE = NTOTALALLOW - NBONUSAMT;

                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE) != 0)
                    NTOTALDEDUCT = SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_DEDUCTION", -1, NTOTALDEDUCT, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                    , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _TOTAL_DEDUCTION = NTOTALDEDUCT;
            }
            else
            {
                double _TOTAL_ALLOWANCE_FINAL = NTOTALALLOW - NBONUSAMT;
                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE) != 0)
                    _TOTAL_ALLOWANCE_FINAL = SM.GetValueFromFormulaCode("TOTAL_ALLOWANCE", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", -1, _TOTAL_ALLOWANCE_FINAL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                    , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _TOTAL_ALLOWANCE = NTOTALALLOW - NBONUSAMT;
                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE) != 0)
                    NTOTALDEDUCT = SM.GetValueFromFormulaCode("TOTAL_DEDUCTION", EMPCODE, PERIOD, CYCLE);
                _TOTAL_DEDUCTION = NTOTALDEDUCT;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_DEDUCTION", -1, _TOTAL_DEDUCTION, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE,
                    _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }

            #region Update CPF Wages And FWL
           

             // The CPFEMP row is read back so that TOTAL_CPF uses the posted amounts, the
             // foreign-currency ones when IS_MULTI_CURRENCY is "MULTI". A missing row gives 0 for
             // both sides.
             pHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (pHtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIAL_RAN))
            {
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    CPFEMPEE = pHtrx.FAMOUNT_EE;
                    CPFEMPER = pHtrx.FAMOUNT_ER;
                }
                else
                {
                    CPFEMPEE = pHtrx.AMT_EE;
                    CPFEMPER = pHtrx.AMT_ER;
                }
            }
            else
            {
                CPFEMPEE = 0;
                CPFEMPER = 0;
            }
            pHtrx = null;
            // The employee side is negative, so flipping its sign adds the two shares: -200,000
            // and 300,000 give 500,000.
            double dTOTAL_CPF = (CPFEMPEE * -1) + CPFEMPER;
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("TOTAL_CPF", EMPCODE, PERIOD, CYCLE) != 0)
                dTOTAL_CPF = SM.GetValueFromFormulaCode("TOTAL_CPF", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_CPF", -1, dTOTAL_CPF, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            // Example: NCPFWAGE 10,000,000, TAX_ON_TAX -250,000 and TAXWAGES_BONUS 0 give
            // 10,250,000. Math.Abs makes the sign of TAX_ON_TAX irrelevant here.
            NCPFWAGE = NCPFWAGE +  Math.Abs(TAX_ON_TAX) + TAXWAGES_BONUS;

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE) != 0)
                NCPFWAGE = SM.GetValueFromFormulaCode("CPF_WAGE", EMPCODE, PERIOD, CYCLE);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", -1, NCPFWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            _TOTAL_CPF = NCPFWAGE;
            #endregion

            //Update GROSS WAGE
            GROSSWAGE = CalPayTrxGrossWage();
            Sb.Append("\r\n-------------------");
            Sb.Append("\r\nTOTAL WAGES CALCULATION");
            Sb.Append("\r\n-------------------");

            if (TAX_ON_TAX >=0) Sb.Append("\r\nTaxable Tax on Tax : Total Taxable Income [" + ConvertToCurrency(TAX_ON_TAX) + "]");
            if (TAXWAGES_BONUS != 0) Sb.Append("\r\nTaxable Bonus Wage : Total Taxable Income [" + ConvertToCurrency(TAXWAGES_BONUS) + "]");
            
            Sb.Append("\r\nTaxable Wages [" + ConvertToCurrency(NCPFWAGE) + "] : Total Taxable Income [" + ConvertToCurrency(NCPFWAGE) + "]");

            // Gross wage gains JKK plus JKM when JST_C1 is 1. It gains the employer JKN (the fixed
            // amount when fixed funds are active) when JKN_C12 is 1. It is then rounded to whole
            // units.
            if (obj.JST_C1 == 1)
            {
                Sb.Append("\r\nGross Wage [" + ConvertToCurrency(GROSSWAGE + (JKK + JKM)) + "] : Gross Wage [" + ConvertToCurrency(GROSSWAGE) + "] + JKK [" + ConvertToCurrency(JKK) + "] + JKM [" + ConvertToCurrency(JKM) + "]");
                GROSSWAGE = GROSSWAGE + (JKK + JKM);
               
            }

            if (obj.JKN_C12 == 1)
            {
                Sb.Append("\r\nJKN ER apply to Gross? [YES]");
                if (!string.IsNullOrEmpty(_IS_CHG_FUND.Trim()) && _IS_CHG_FUND.Trim() == "T"
                && _SET_FUNDS)
                {
                    Sb.Append("\r\nGross Wage [" + ConvertToCurrency(GROSSWAGE + FIXED_JKNER) + "] : Gross Wage [" + ConvertToCurrency(GROSSWAGE) + "] + JKN ER [" + ConvertToCurrency(FIXED_JKNER) + "]");
                    GROSSWAGE = GROSSWAGE + FIXED_JKNER;
                }
                else
                {
                    Sb.Append("\r\nGross Wage [" + ConvertToCurrency(GROSSWAGE + JKN_ER) + "] : Gross Wage [" + ConvertToCurrency(GROSSWAGE) + "] + JKN ER [" + ConvertToCurrency(JKN_ER) + "]");
                    GROSSWAGE = GROSSWAGE + JKN_ER;
                }
            }
            else
            {
                Sb.Append("\r\nJKN ER apply to Gross? [NO]");
            }


            GROSSWAGE = System.Math.Round(Convert.ToDouble(GROSSWAGE), 0, MidpointRounding.AwayFromZero);

            //Update FWL (Job)
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == "T"
                && _SET_FUNDS)
            {

            }
            else
            {
                // Without fixed funds, JOB_TITLE_TAX "T" sets _FWL to 0. Otherwise the rounded
                // function amount goes to the FWL property, plus the bonus function amount when
                // that is positive under the non-monthly method. With fixed funds, _FWL keeps
                // _FIXED_FWL.
                if (employee.JOB_TITLE_TAX.Trim() == "T")
                {
                    _FWL = 0;
                }
                else
                {
                    INDO_FUNCTION = System.Math.Round(Convert.ToDouble(_INDO_FUNCTION), 0, MidpointRounding.AwayFromZero);
                    if (INDO_FUNCTION_FOR_BONUS > 0 && IncoByMonthly != "Y")
                    {
                        JOBTITLE = INDO_FUNCTION + INDO_FUNCTION_FOR_BONUS;
                    }
                    else
                    {
                        JOBTITLE = INDO_FUNCTION;
                    }

                    this.FWL = JOBTITLE;
                }
            }
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0)
                _FWL = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
             // FWL is posted from _FWL after the formula override, and _TOTAL_FWL follows the
             // posted figure.
             Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "FWL", 0, _FWL, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE                
                , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

            
            _TOTAL_FWL = _FWL ;

                
            
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("GROSS_WAGE", EMPCODE, PERIOD, CYCLE) != 0)
                GROSSWAGE = SM.GetValueFromFormulaCode("GROSS_WAGE", EMPCODE, PERIOD, CYCLE);
              Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", -1, GROSSWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                _TOTAL_GROSSWAGE = GROSSWAGE;

                YTD_GROSS = INDO_INCOME_TAX;

            // Net wage is computed before the log text is stored and rounded to whole units after
            // it.
            NETWAGE = CalPayTrxNETTwage();
              Sb.Append("\r\n******End Of Calculation******");
              // The stored log replaces earlier text: rows for the employee and cycle are deleted
              // and one row is inserted, through Insert2 under the customization code and Insert
              // otherwise.
              if (Sb.ToString() != string.Empty)
              {
                  DbConnect objCon = new DbConnect();
                  objCon.dbConn = CONNECTIONS;
                  objCon.dbTrans = TRANSACTIONS;
                  objCon.IsEncrypt = ISENCRYPT;
                  Lorrerex.eSolution.ePayroll.DAL.IncoCalcDAL incDAL = new Lorrerex.eSolution.ePayroll.DAL.IncoCalcDAL();
                  Lorrerex.eSolution.ePayroll.BO.IncoCalc incBO = new Lorrerex.eSolution.ePayroll.BO.IncoCalc();
                  incBO.Emp_No = EMPCODE;
                  incBO.Period = PERIOD;
                  incBO.Cycle = CYCLE;
                  incBO.TextFile = Sb.ToString();
                  incBO.UserID = USERID;
                  incBO.IsAdjustTax = AdjustIncome;
                  incDAL.DeleteDataByEmpNoAndCycle(incBO, objCon);
                  if (Com.CUSTOMIZE_COMPANY == "TORDALIO_ID") incDAL.Insert2(incBO, objCon);
                  else
                  incDAL.Insert(incBO, objCon);
              }
            NETWAGE = System.Math.Round(Convert.ToDouble(NETWAGE), 0, MidpointRounding.AwayFromZero);
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE) != 0)
                NETWAGE = SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE);
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", -1, NETWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE
                  , _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            
            _TOTAL_NETTWAGE = NETWAGE;

            // Bank transactions and split amounts are processed only after the final net wage has
            // been posted.
            LoadBankTRX();

            this.ProcessSplitAmounts();
            // NAWCPFEMPEE and the year-to-date contribution totals are updated only on non-trial
            // runs, using the final EMPLOYEECPFPAY and EMPLOYERCPFPAY.
            if (!TRIAL_RUN)
            {
                NAWCPFEMPEE = gj_amount;
                YTDEMPLOYEEUpdate(EMPLOYEECPFPAY, EMPLOYERCPFPAY);
            }

            // SM is cleared at the end and created again at the start of the next call.
            SM = null;
        }
    }
}
