/*
 * Computes the employer CPF share owed on each employee's bonus for E-Allocation, writing it into
 * the list it is given. GetEmployerCpfForEAllocation sets per-employee fields on this shared CPF
 * instance, picks a contribution category from the levy type and PR year, and calls
 * CheckCPFgroupForEAllocation. That method resolves the table year from PERIOD, loads the matching
 * CPF table row for the employee's age, then calls CheckCPFPara_NEW2007ForEAllocation to pick
 * rates and Get_CPF_NewContributionForEAllocation to turn them into rounded amounts. The amounts
 * travel through instance fields, so the calls must run in that order. Separate helpers add
 * original and prorated allowance amounts from stored allowance records.
 */
using Advantage.Data.Provider;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript;
using Lorrerex.WebUtil;
using static System.Math;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        //**** Calculates the employer CPF on each employee's bonus for E-Allocation
        public List<_EMPSERV> GetEmployerCpfForEAllocation(List<_EMPSERV> listEmp, bool bWithTrans, DbConnect DbConn)
        {
            // Connection and transaction are taken from DbConn only when none is set yet, so an
            // instance already holding a connection keeps it and DbConn is ignored.
            if (CONNECTIONS == null)
            {
                CONNECTIONS = DbConn.dbConn;
                if (bWithTrans)
                    TRANSACTIONS = DbConn.dbTrans;
            }
            if (lib == null)
                lib = new Library();
            // The message log shares the same connection and transaction, so log rows written for
            // bad PR years belong to the caller's transaction when one is used.
            var objMessageLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            CPFGROUP = 0;

            // Each pass overwrites DOB, PERIOD, FUND_LEVY and the other per-employee fields on
            // this instance, so nothing from one employee is meant to carry into the next except
            // what a branch leaves unset.
            for (int iCount = 0; iCount < listEmp.Count; iCount++)
            {
                // Reset per employee so an employee who reaches no calculation branch ends with a
                // BonusCpf of 0 at the bottom of the loop.
                EMPLOYERCPFPAY = 0;
                this.DOB = listEmp[iCount].Dob;
                this.PERIOD = listEmp[iCount].Period;
                this.PR_APPROVE_DATE = listEmp[iCount].PrApprovedDate;
                this.FUND_LEVY = listEmp[iCount].Fund_levy;
                // CalcAge is called twice with the same inputs, once for the cutoff and once for
                // the stored age; above 120 the stored age is not refreshed.
                if (lib.CalcAge(this.DOB, this.PERIOD) > 120)
                    listEmp[iCount].BonusCpf = 0;
                else
                    this.AGEOFEMPLOYEE = lib.CalcAge(this.DOB, this.PERIOD);

                // PRYEAR is computed here so the PR_ER branch condition below can test it before
                // that branch recomputes it.
                if (!String.IsNullOrEmpty(this.FUND_LEVY) && (this.FUND_LEVY == "PR" || this.FUND_LEVY == "PR_ER" || this.IS_FWL_CONVERT_PR))
                    PRYEAR = this.GetPRYear();

                //Normal CPF///////
                if (this.FUND_LEVY == "CLASS1" || this.FUND_LEVY == "COW" || this.FUND_LEVY == "CSM"
                    || this.FUND_LEVY == "NPE" || this.FUND_LEVY == "MPF" || this.FUND_LEVY == "FIX" || this.FUND_LEVY == "VOL1" || this.FUND_LEVY == "VOL2" || this.FUND_LEVY == "VOL3"
                    || this.FUND_LEVY == "VOL4" || this.FUND_LEVY == "VOL5" || this.FUND_LEVY == "NPE" || this.FUND_LEVY == "PEN")
                {
                    // CLASS1 maps to table category "S"; every other levy in this list is used
                    // directly as the table category key.
                    if (this.FUND_LEVY == "CLASS1")
                        CFUND = "S";
                    else
                        CFUND = this.FUND_LEVY;
                    CheckCPFgroupForEAllocation(CFUND, listEmp[iCount].Bonus);                  
                }

                else if (FUND_LEVY == "PR_ER" && PRYEAR >= 0) // Permanent Residence a
                {
                    // PR bands: a PR year from 0 to 1 uses PR1_ER, above 1 up to 2 uses PR2_ER,
                    // above 2 uses PR3, so for example PRYEAR 2 gives PR2_ER and PRYEAR 3 gives
                    // PR3.
                    CPFGROUP = 4;
                    PRYEAR = GetPRYear(); // Permanent Residence added on 14/1/2010 according to business rules;
                    if (PRYEAR <= 1 && PRYEAR >= 0)
                        CFUND = "PR1_ER";
                    else if (PRYEAR > 1 && PRYEAR <= 2)
                        CFUND = "PR2_ER";
                    else if (PRYEAR > 2)
                        CFUND = "PR3";
                    else
                    {
                        // A negative PR year selects no category: a message is logged, Bonus is
                        // zeroed and no table lookup runs, so BonusCpf stays at the 0 set at the
                        // loop start.
                        CFUND = "NONE";
                        objMessageLog.LogThis("Employee#" + this.EMPCODE + " invalid negative PR year!. System defaults to [NONE] Levy scheme.", 0, "CPF", this.PERIOD, this.CYCLE, "PHTRX", "PROCESS");
                        listEmp[iCount].Bonus = 0;
                    }
                    if (CFUND != "NONE")
                        CheckCPFgroupForEAllocation(CFUND, listEmp[iCount].Bonus);
                }
                else if (FUND_LEVY == "PR" || IS_FWL_CONVERT_PR) // Permanent Residence added on 14/1/2010 according to business rules;
                {
                    // Same banding as the PR_ER branch but with the PR1 and PR2 categories;
                    // FWL-converted employees also enter here because the condition tests
                    // IS_FWL_CONVERT_PR.
                    CPFGROUP = 4;
                    PRYEAR = GetPRYear();
                    if (PRYEAR <= 1 && PRYEAR >= 0)
                        CFUND = "PR1";
                    else if (PRYEAR > 1 && PRYEAR <= 2)
                        CFUND = "PR2";
                    else if (PRYEAR > 2)
                        CFUND = "PR3";
                    else
                    {
                        CFUND = "NONE";
                        objMessageLog.LogThis("Employee#" + this.EMPCODE + " invalid negative PR year!. System defaults to [NONE] Levy scheme.", 0, "CPF", this.PERIOD, this.CYCLE, "PHTRX", "PROCESS");
                        listEmp[iCount].Bonus = 0;
                    }
                    if (CFUND != "NONE")
                        CheckCPFgroupForEAllocation(CFUND, listEmp[iCount].Bonus);
                }
                else if (this.IS_FWL_CONVERT_PR && PRYEAR >= 0) // Converted FWL Recipient EMP level=2
                {
                    CPFGROUP = 4;
                    PRYEAR = GetPRYear();
                    // In this branch any PR year of 1 or below, including negatives, maps to PR1,
                    // and years above 2 fall back to the standard "S" category instead of PR3.
                    if (PRYEAR <= 1)
                        CFUND = "PR1";
                    else if (PRYEAR > 1 && PRYEAR <= 2)
                        CFUND = "PR2";
                    else
                        CFUND = "S";

                    CheckCPFgroupForEAllocation(CFUND, listEmp[iCount].Bonus);

                }
                else
                {
                    // Levy types outside all recognised schemes get their bonus zeroed and,
                    // through the reset above, no employer CPF.
                    listEmp[iCount].Bonus = 0;
                }
                // EMPLOYERCPFPAY holds whatever the last CheckCPFgroupForEAllocation call
                // produced, after subtracting NCURRENTEMPERCPF.
                listEmp[iCount].BonusCpf = EMPLOYERCPFPAY;
            }
            // The same list is returned with Bonus and BonusCpf updated in place.
            return listEmp;
        }
        //**** Calculate employee Cpf                     
        public void CheckCPFgroupForEAllocation(string CCPF_CAT, double SALARY)
        {
            // Every failure inside, including a non-numeric PERIOD, an outdated table or a data
            // access error, is rethrown below as one Exception with a fixed prefix.
            try
            {
                //Load new table cpfnew2 here Begins 01/09/2010
                if (int.Parse(PERIOD) < int.Parse("201009"))
                    TableCPF = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "1");
                else
                    TableCPF = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "2");
                // Both amounts are zeroed first so that a failed row lookup leaves the caller
                // reading 0.
                this.EMPLOYEECPFPAY = 0;
                this.EMPLOYERCPFPAY = 0;
                int cpf_year;
                bool found;
                found = false;
                // cpf_year starts from the CPFYEAR field and is then replaced according to the
                // range PERIOD falls in. PERIOD must be a six-digit yyyymm string for int.Parse
                // and Substring to work.
                cpf_year = CPFYEAR;
                // The ranges are tested in this order and the first match wins, so a period in one
                // of the earlier ranges never reaches the year-plus-one rule further down.
                if (int.Parse(PERIOD) >= int.Parse("201401") && int.Parse(PERIOD) <= int.Parse("201412"))
                    cpf_year = 2015;
                    
                else if (int.Parse(PERIOD) >= int.Parse("201209") && int.Parse(PERIOD) <= int.Parse("201312"))
                    cpf_year = 2014;
                else if (int.Parse(PERIOD) >= int.Parse("201109") && int.Parse(PERIOD) <= int.Parse("201112"))
                    cpf_year = 2013;
                else if (int.Parse(PERIOD) >= int.Parse("201201") && int.Parse(PERIOD) <= int.Parse("201208")) // bye2k11,2012 restored CPF to 2013 for Jan -mar April Sept.
                    cpf_year = 2013;

                else if (int.Parse(PERIOD) >= int.Parse("201501") && int.Parse(PERIOD) <= int.Parse("201612"))
                {
                        // For periods in this range the table year is the period's year plus one,
                        // so period 201506 gives 2016.
                        cpf_year = Convert.ToInt16(PERIOD.Substring(0, 4)) + 1;
                }
                else if (int.Parse(PERIOD) >= int.Parse("201103") && int.Parse(PERIOD) <= int.Parse("201108")) // bye2k11,2012 Restored from 2012 to 2011 for April-Aug 2011
                    cpf_year += 1; // bye2k10 for mths March 2005- Sept 2010.
                else
                    cpf_year = Convert.ToInt16(PERIOD.Substring(0, 4));



                // For table years after 2014 the rows are checked before use, and an exception
                // stops the calculation when they fail the checks.
                if (cpf_year > 2014)
                {
                    // Loads the year's rows under category "S" with the extra key values shown,
                    // and rejects the table if any row has SALARY_TO4 above 750 or, from 2023, an
                    // S5_AW_ER of exactly 10.
                    if (TableCPF.LoadByKey(cpf_year.ToString(), "S", "5", 60))
                    {
                        TableCPF.Rewind();
                        for (int i = 0; i < TableCPF.RowCount; i++)
                        {
                            if (TableCPF.SALARY_TO4 > 750)
                            {
                                throw new Exception("ERROR 4263. Please contacts Harbor Ledger Co to update the latest " + cpf_year + " CPF table.!");
                            }
                            if ((cpf_year >= 2023) && (TableCPF.S5_AW_ER == 10))
                            {
                                throw new Exception("ERROR 4263. Please contacts Harbor Ledger Co to update the latest " + cpf_year + " CPF table.!");
                            }
                            TableCPF.MoveNext();
                        }
                    }
                    // ClearDataSet is called before each LoadByKey so rows from the previous load
                    // are not mixed into the next check.
                    TableCPF.ClearDataSet();
                    if (TableCPF.LoadByKey(cpf_year.ToString(), "S"))
                    {
                        TableCPF.Rewind();
                        for (int i = 0; i < TableCPF.RowCount; i++)
                        {
                            // From 2026, any "S" row whose age band lies within 0 to 55 and whose
                            // S5 maximum wage columns are below 1600 (employee) or 1360 (employer)
                            // makes the table count as outdated.
                            if (cpf_year >= 2026
                                && TableCPF.AGE_FROM >= 0 && TableCPF.AGE_TO <= 55
                                && TableCPF.CPF_CAT.Trim() == "S"
                                && (TableCPF.S5_MAXWAGE_EE < 1600 || TableCPF.S5_MAXWAGE_ER < 1360)
                             )
                            {
                                throw new Exception("The CPF rates for " + cpf_year + " are outdated. Please contact Support to update the CPF table");
                            }

                            TableCPF.MoveNext();
                        }
                    }
                }
                // This load uses the category chosen by the caller, such as "S", "PR1" or "MPF",
                // and the resolved year.
                TableCPF.ClearDataSet();
                if (TableCPF.LoadByKey(cpf_year.ToString(), CCPF_CAT))
                {
                    TableCPF.Rewind();
                    for (int i = 0; i < TableCPF.RowCount; i++)
                    {
                        // The first row whose age band contains the employee's age is used; a row
                        // with AGE_TO of 0 matches any age, so its place in the row order decides
                        // whether later rows are ever reached.
                        if ((this.AGEOFEMPLOYEE >= TableCPF.AGE_FROM) && (this.AGEOFEMPLOYEE <= TableCPF.AGE_TO) || TableCPF.AGE_TO == 0)
                        {
                            found = true;
                            // TableCPF stays positioned on the matched row, which both following
                            // calls read for rates and salary bands, so the rate selection must
                            // run before the contribution calculation.
                            CheckCPFPara_NEW2007ForEAllocation(SALARY);
                            Get_CPF_NewContributionForEAllocation(SALARY);
                            break;
                        }
                        TableCPF.MoveNext();
                    }
                }

                // With no year table or no matching age row, a message row for table CPFNEW2 is
                // saved and both CPF amounts stay at zero instead of an exception being raised.
                if (!found)
                {
                    var iQuery = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    iQuery.AddNew();
                    iQuery.MSG = "ERROR 9901. CPF Table not found!. Calls support at 60001234 for assistance.!-" + this.EMPCODE;
                    iQuery.TRANSTAMP = DateTime.Now;
                    iQuery.PERIOD = this.PERIOD;
                    iQuery.CYCLE = this.CYCLE;
                    iQuery.TABLE_NAME = "CPFNEW2";
                    iQuery.TRANSTYPE = "PROCESS";
                    iQuery.Save(2);
                    iQuery = null;
                }
            }
            catch (Exception ex)
            {
                // The original exception message is appended, but the inner exception object and
                // its stack trace are not kept.
                throw new Exception("CheckCPFgroup(string CCPF_CAT) function data error. Cpf.cs(ln:4141). " + ex.Message);
            }
        }
        protected void CheckCPFPara_NEW2007ForEAllocation(double SALARY)
        {
            // All rate, offset and cap fields are zeroed here, so values from a previous employee
            // cannot leak into this calculation.
            this.EMPER_PERCENTAGE = 0;
            this.EMPEE_PERCENTAGE = 0;
            // Voluntary rates come from the ER_VOLNTRY_FUND and EE_VOLNTRY_FUND fields unless
            // VOLNTRY_DESC is "FIXCPF", which zeroes them.
            this.EMPER_VPERCENTAGE = ER_VOLNTRY_FUND;
            this.EMPEE_VPERCENTAGE = EE_VOLNTRY_FUND;
            if (VOLNTRY_DESC == "FIXCPF")
            {
                this.EMPER_VPERCENTAGE = 0;
                this.EMPEE_VPERCENTAGE = 0;
            }
            this.PLUSAMOUNT_ER = 0;
            this.PLUSAMOUNT_EE = 0;
            this.MINUSWAGES_ER = 0;
            this.MINUSWAGES_EE = 0;
            this.MAX_CPF1 = 0;
            this.MAX_CPF2 = 0;
            this.FACTOR1_3 = 0;
            this.FACTOR2_3 = 0;
            this.FACTOR1A_3 = 0;
            this.FACTOR2A_3 = 0;
            this.WAGES1_3 = 0;
            this.WAGES2_3 = 0;
            // NDIVIDER is reset to 1 here, and the contribution method runs right after this one,
            // so its NDIVIDER scaling has no effect on this path.
            NDIVIDER = 1;
            NMULTIPLIER = 1;

            // A bonus cycle with BONUSFLAG "L" always uses the group 5 ordinary-wage employer rate
            // and additional-wage employee rate, whatever the salary.
            if ((this.CYCLE == "B" && this.BONUSFLAG == "L"))
            {
                this.CPFGROUP = 5;
                this.EMPER_PERCENTAGE = this.TableCPF.S5_OW_ER;
                this.EMPEE_PERCENTAGE = this.TableCPF.S5_AW_EE;
                this.MAX_CPF1 = this.TableCPF.S5_MAXWAGE_ER;
                this.MAX_CPF2 = this.TableCPF.S5_MAXWAGE_EE;
            }


            else if (this.FUND_LEVY == "MPF")
            {
                // Under MPF, a salary above SALARY_TO1 and up to SALARY_TO2 gets the employer rate
                // only; any other salary gets both rates.
                this.CPFGROUP = 5;
                if (SALARY > TableCPF.SALARY_TO1 && SALARY <= TableCPF.SALARY_TO2)
                {
                    this.EMPER_PERCENTAGE = this.TableCPF.S5_OW_ER;
                    this.EMPEE_PERCENTAGE = 0;
                }
                else
                {
                    this.EMPER_PERCENTAGE = this.TableCPF.S5_OW_ER;
                    this.EMPEE_PERCENTAGE = this.TableCPF.S5_AW_EE;
                }
                this.MAX_CPF1 = this.TableCPF.S5_MAXWAGE_ER;
                this.MAX_CPF2 = this.TableCPF.S5_MAXWAGE_EE;
                // Under MPF, no contribution is due before the 28th of the month that falls 60
                // days after hire, or the termination month if that is earlier. The payroll month
                // is compared on its 1st day. Dates are parsed month-first in the invariant culture.
                DateTime third_day = this.HIRE_DATE.AddDays(60);
                // TERMINATION_DATE counts only when it is later than the 1900 value used as a
                // blank marker, and only if it falls before the 60-day date. For example, if the
                // 60-day date falls on the 5th of some month, the cutoff becomes the 28th of that
                // month, and that payroll month, compared on its 1st, still pays nothing.
                if (this.TERMINATION_DATE > DateTime.Parse("01/01/1900") && this.TERMINATION_DATE < third_day)
                    third_day = this.TERMINATION_DATE;
                // Building the date as month/28/year in the invariant culture keeps the parse
                // independent of the server's date format.
                third_day = DateTime.Parse(third_day.Month.ToString() + "/28/" + third_day.Year.ToString(), CultureInfo.InvariantCulture);
                if (DateTime.Parse(NMONTH.ToString() + "/01/" + NYEAR.ToString(), CultureInfo.InvariantCulture) < third_day)
                {
                    this.EMPER_PERCENTAGE = 0;
                    this.EMPEE_PERCENTAGE = 0;
                }
            }

            else if (SALARY > this.TableCPF.SALARY_TO5)
            {
                // The salary bands are tested from the highest down, so the first band whose
                // SALARY_TO limit the salary exceeds decides the group and its rates, add-on
                // amounts and wage offsets.
                this.CPFGROUP = 5;

                this.EMPER_PERCENTAGE = this.TableCPF.S5_OW_ER;
                this.EMPEE_PERCENTAGE = this.TableCPF.S5_AW_EE;
                this.MAX_CPF1 = this.TableCPF.S5_MAXWAGE_ER;
                this.MAX_CPF2 = this.TableCPF.S5_MAXWAGE_EE;
            }
            else if (SALARY > this.TableCPF.SALARY_TO4)
            {
                // Groups 1 to 4 carry a fixed add-on amount and a wage offset next to the rate;
                // the contribution method computes add-on + (salary − offset) × rate from them.
                this.CPFGROUP = 4;
                this.EMPER_PERCENTAGE = this.TableCPF.S4_ER;
                this.EMPEE_PERCENTAGE = this.TableCPF.S4_EE;
                this.PLUSAMOUNT_ER = this.TableCPF.S4_ADD_ER;
                this.PLUSAMOUNT_EE = this.TableCPF.S4_ADD_EE;
                this.MINUSWAGES_ER = this.TableCPF.S4_MINUS_ER;
                this.MINUSWAGES_EE = this.TableCPF.S4_MINUS_EE;
            }
            else if (SALARY > this.TableCPF.SALARY_TO3)
            {
                this.CPFGROUP = 3;
                this.EMPER_PERCENTAGE = this.TableCPF.S3_ER;
                this.EMPEE_PERCENTAGE = this.TableCPF.S3_EE;
                this.PLUSAMOUNT_ER = this.TableCPF.S3_ADD_ER;
                this.PLUSAMOUNT_EE = this.TableCPF.S3_ADD_EE;
                this.MINUSWAGES_ER = this.TableCPF.S3_MINUS_ER;
                this.MINUSWAGES_EE = this.TableCPF.S3_MINUS_EE;
            }
            else if (SALARY > this.TableCPF.SALARY_TO2)
            {
                this.CPFGROUP = 2;
                this.EMPER_PERCENTAGE = this.TableCPF.S2_ER;
                this.EMPEE_PERCENTAGE = this.TableCPF.S2_EE;
                this.PLUSAMOUNT_ER = this.TableCPF.S2_ADD_ER;
                this.PLUSAMOUNT_EE = this.TableCPF.S2_ADD_EE;
                this.MINUSWAGES_ER = this.TableCPF.S2_MINUS_ER;
                this.MINUSWAGES_EE = this.TableCPF.S2_MINUS_EE;
            }
            else if (SALARY > this.TableCPF.SALARY_TO1)
            {
                this.CPFGROUP = 1;
                this.EMPER_PERCENTAGE = this.TableCPF.S1_ER;
                this.EMPEE_PERCENTAGE = this.TableCPF.S1_EE;
                this.PLUSAMOUNT_ER = this.TableCPF.S1_ADD_ER;
                this.PLUSAMOUNT_EE = this.TableCPF.S1_ADD_EE;
                this.MINUSWAGES_ER = this.TableCPF.S1_MINUS_ER;
                this.MINUSWAGES_EE = this.TableCPF.S1_MINUS_EE;
            }
            else if (SALARY < this.TableCPF.SALARY_TO1)
            {
                // A salary exactly equal to SALARY_TO1 matches no branch, so the rates stay at
                // zero and CPFGROUP keeps the value it had before this call.
                this.CPFGROUP = 0;
                this.EMPER_PERCENTAGE = 0;
                this.EMPEE_PERCENTAGE = 0;
            }
            // Whatever branch ran, the caps end up as the S5 maximum-wage columns of the matched
            // row.
            this.MAX_CPF1 = this.TableCPF.S5_MAXWAGE_ER;
            this.MAX_CPF2 = this.TableCPF.S5_MAXWAGE_EE;

            // Table rates may be stored as whole percentages; any value above 1 is turned into a
            // fraction, so 17 becomes 0.17, while a value of exactly 1 is kept as 100 percent.
            if (EMPER_PERCENTAGE > 1)
                EMPER_PERCENTAGE /= 100;
            if (EMPEE_PERCENTAGE > 1)
                EMPEE_PERCENTAGE /= 100;
        }
        private void Get_CPF_NewContributionForEAllocation(double SALARY)
        {
            #region Fwl Rounding Fix
            // FIX, MPF and group 5 use the same total-rate method: the employee share is cut to
            // whole units and the employer share takes the remainder of the rounded total.
            if (this.FUND_LEVY == "FIX")
            {
                // The employee amount is negative, a deduction; flooring its absolute value rounds
                // it toward zero, so −246.8 becomes −246.
                this.EMPLOYEECPFPAY = SALARY * this.EMPEE_PERCENTAGE * -1;
                if (this.EMPLOYEECPFPAY < 0)
                    this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY)) * -1;
                else
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY);

                // The employer figure first holds the combined employer and employee amount, and
                // adding the negative employee share leaves the employer part. For salary 1234 at
                // 0.17 and 0.20: 456.58 − 246 = 210.58, which rounds to 211.
                this.EMPLOYERCPFPAY = SALARY * (this.EMPER_PERCENTAGE + this.EMPEE_PERCENTAGE);
                this.EMPLOYERCPFPAY += this.EMPLOYEECPFPAY;
                this.EMPLOYEECPFPAY = Round(this.EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero);

                // After scaling by NDIVIDER, the amounts already recorded in NCURRENTEMPEECPF and
                // NCURRENTEMPERCPF are subtracted, so only the difference is returned.
                if (EMPLOYEECPFPAY < 0)
                    this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY) * NDIVIDER) * -1 - this.NCURRENTEMPEECPF;
                else
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * NDIVIDER) - this.NCURRENTEMPEECPF;
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - this.NCURRENTEMPERCPF;
            }
            else if (this.FUND_LEVY == "MPF")
            {
                // For MPF the wage is capped at LIMIT before any rate is applied; the remaining
                // steps match the FIX branch.
                if (SALARY > this.LIMIT)
                    SALARY = this.LIMIT;
                this.EMPLOYEECPFPAY = SALARY * this.EMPEE_PERCENTAGE * -1;
                if (this.EMPLOYEECPFPAY < 0)
                    this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY)) * -1;
                else
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY);
                this.EMPLOYERCPFPAY = SALARY * (this.EMPER_PERCENTAGE + this.EMPEE_PERCENTAGE);
                this.EMPLOYERCPFPAY += this.EMPLOYEECPFPAY;
                this.EMPLOYEECPFPAY = Round(this.EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero);
                if (this.EMPLOYEECPFPAY < 0)
                    this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY) * NDIVIDER) * -1 - this.NCURRENTEMPEECPF;
                else
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * NDIVIDER) - this.NCURRENTEMPEECPF;
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - this.NCURRENTEMPERCPF;
            }
            #endregion
            else if (this.CPFGROUP == 5)
            {
                // Group 5 applies the flat rates to the whole salary with no add-on or offset,
                // then follows the same rounding as FIX.
                this.EMPLOYEECPFPAY = SALARY * this.EMPEE_PERCENTAGE * -1;
                if (this.EMPLOYEECPFPAY < 0)
                    this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY)) * -1;
                else
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY);

                // Salary 1000 at 0.17 and 0.20 gives an employee share of −200 and a total of 370,
                // leaving an employer share of 170.
                this.EMPLOYERCPFPAY = SALARY * (this.EMPER_PERCENTAGE + this.EMPEE_PERCENTAGE);
                this.EMPLOYERCPFPAY += this.EMPLOYEECPFPAY;//employee's CPF deducted from employer's CPF
                this.EMPLOYEECPFPAY = Round(this.EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero);

                if (this.EMPLOYEECPFPAY < 0)
                    this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY) * NDIVIDER) * -1 - this.NCURRENTEMPEECPF;
                else
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * NDIVIDER) - this.NCURRENTEMPEECPF;
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - this.NCURRENTEMPERCPF;
            }
            else if (this.CPFGROUP > 1)
            {
                // With the _TORMENEX_ENABLED and _CPF_20_PERCENT flags set, a bonus ("B") or "S"
                // cycle takes a flat negative employee share of salary × rate; otherwise the
                // employee share uses the banded add-on formula and comes out positive.
                if (this._TORMENEX_ENABLED && this._CPF_20_PERCENT && SALARY >= 1 && (this.CYCLE == "B" || this.CYCLE == "S"))
                    this.EMPLOYEECPFPAY = SALARY * this.EMPEE_PERCENTAGE * -1;
                else if (this.EMPEE_PERCENTAGE != 0)
                    this.EMPLOYEECPFPAY = this.PLUSAMOUNT_EE + (SALARY - this.MINUSWAGES_EE) * this.EMPEE_PERCENTAGE; //In Old Scheme terms

                // The employer amount is computed only for a nonzero rate; otherwise it keeps the
                // 0 set by CheckCPFgroupForEAllocation.
                if (this.EMPER_PERCENTAGE != 0)
                    this.EMPLOYERCPFPAY = this.PLUSAMOUNT_ER + (SALARY - this.MINUSWAGES_ER) * this.EMPER_PERCENTAGE; //In Old Scheme terms
                this.EMPLOYEECPFPAY = Round(this.EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
                this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);
                // Without adjustment, the combined total is rounded and the employee share is
                // floored and negated. For employee 120.6 and employer 50.3: total 170.9 rounds to
                // 171, the employee share becomes −120, and the employer share ends at 51.
                if (!this.ISCPF_ADJUSTED)
                {
                    this.EMPLOYERCPFPAY += this.EMPLOYEECPFPAY; //In Old Scheme terms
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero); //In Old Scheme terms
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY) * -1;
                    this.EMPLOYERCPFPAY += this.EMPLOYEECPFPAY;
                    if (this.EMPLOYEECPFPAY < 0)
                        this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY) * NDIVIDER) * -1 - this.NCURRENTEMPEECPF;
                    else
                        this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * NDIVIDER) - this.NCURRENTEMPEECPF;
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - this.NCURRENTEMPERCPF;
                }
                else
                {
                    this.EMPLOYERCPFPAY += this.EMPLOYEECPFPAY;//employee's CPF deducted from employer's CPF; //In Old Scheme terms
                    // An adjusted CPF scales both shares by NORIGINALCPFWAGE / SALARY before the
                    // same split and rounding, so the result reflects the original CPF wage rather
                    // than the wage passed in.
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * this.NORIGINALCPFWAGE / SALARY, 0, MidpointRounding.AwayFromZero);//adjust CPF using original CPF wage
                    this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * this.NORIGINALCPFWAGE / SALARY) * -1; //adjust CPF using original CPF wage
                    this.EMPLOYERCPFPAY += this.EMPLOYEECPFPAY;
                    if (this.EMPLOYEECPFPAY < 0)
                        this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY) * NDIVIDER) * -1 - this.NCURRENTEMPEECPF;
                    else
                        this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * NDIVIDER) - this.NCURRENTEMPEECPF;
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - this.NCURRENTEMPERCPF;
                }
            }
            else if (CPFGROUP == 1)
            {

                // For group 1 the employer share uses the offset formula with no add-on. In the
                // adjusted case that formula applies to NORIGINALCPFWAGE instead of SALARY.
                if (this.ISCPF_ADJUSTED)
                {
                    #region Outdated
                    //*****************For ER
                    if (this.EMPER_PERCENTAGE != 0)
                        this.EMPLOYERCPFPAY = (this.NORIGINALCPFWAGE - this.MINUSWAGES_ER) * this.EMPER_PERCENTAGE;

                    // EMPLOYEECPFPAY still holds the 0 set by CheckCPFgroupForEAllocation here, so
                    // rounding it has no effect and the employee share is set further down.
                    this.EMPLOYEECPFPAY = Round(this.EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - this.NCURRENTEMPERCPF;
                    if (this._TORMENEX_ENABLED && _CPF_20_PERCENT && SALARY >= 1 && (this.CYCLE == "B" || this.CYCLE == "S"))
                    {
                        this.EMPLOYEECPFPAY = SALARY * this.EMPEE_PERCENTAGE * -1;
                        if (EMPLOYEECPFPAY < 0)
                            this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY) * NDIVIDER) * -1 - this.NCURRENTEMPEECPF;
                        else
                            this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * NDIVIDER) - this.NCURRENTEMPEECPF;
                    }
                    else
                        this.EMPLOYEECPFPAY = -1 * this.NCURRENTEMPEECPF;
                    #endregion
                }

                else//In Old Scheme Gain
                {
                    //*****************For ER                    
                    if (this.EMPER_PERCENTAGE != 0)
                        this.EMPLOYERCPFPAY = (SALARY - this.MINUSWAGES_ER) * this.EMPER_PERCENTAGE;

                    // Outside the flat-rate case, the employee share is only the negated amount
                    // already recorded, so group 1 takes no new rate-based employee deduction.
                    this.EMPLOYEECPFPAY = Round(this.EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);
                    this.EMPLOYERCPFPAY = Round(this.EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - this.NCURRENTEMPERCPF;

                    if (this._TORMENEX_ENABLED && _CPF_20_PERCENT && SALARY >= 1 && (this.CYCLE == "B" || this.CYCLE == "S"))
                    {
                        this.EMPLOYEECPFPAY = SALARY * this.EMPEE_PERCENTAGE * -1;
                        if (EMPLOYEECPFPAY < 0)
                            this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY) * NDIVIDER) * -1 - this.NCURRENTEMPEECPF;
                        else
                            this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY * NDIVIDER) - this.NCURRENTEMPEECPF;
                    }
                    else
                        this.EMPLOYEECPFPAY = -1 * this.NCURRENTEMPEECPF;
                }
            }
            else //Even if employee receives below [SENIOR=$416;OTHERS=$263] and verse deffered CPF is released, this deferral will be deducted [March-Dec 2012]
            {
                #region Outdated
                // Below the lowest band no employer contribution is computed, and the amounts
                // already recorded are reversed by returning their negatives.
                if (this._TORMENEX_ENABLED && _CPF_20_PERCENT && SALARY >= 1 && (this.CYCLE == "B" || this.CYCLE == "S"))
                {
                    this.EMPLOYEECPFPAY = SALARY * this.EMPEE_PERCENTAGE * -1;
                    if (EMPLOYEECPFPAY < 0)
                        this.EMPLOYEECPFPAY = Floor(Abs(this.EMPLOYEECPFPAY)) * -1 - this.NCURRENTEMPEECPF;
                    else
                        this.EMPLOYEECPFPAY = Floor(this.EMPLOYEECPFPAY) - this.NCURRENTEMPEECPF;
                }
                else
                    this.EMPLOYEECPFPAY = -this.NCURRENTEMPEECPF;
                // Salary at or below the lowest band always returns the negative of the employer
                // amount already recorded, whatever the flags say.
                this.EMPLOYERCPFPAY = -this.NCURRENTEMPERCPF;
                #endregion
            }
        }
        private void RoundingCPf(decimal CpfWage, decimal CpfWageEE, decimal CpfWageER, string LeavyType)
        {
            // The rates are converted to decimal so the truncation and flooring below run in
            // decimal arithmetic rather than double.
            decimal emppercent = new decimal(this.EMPEE_PERCENTAGE);
            decimal emperpercent = new decimal(this.EMPER_PERCENTAGE);
            decimal employeecpfpay = 0;
            decimal employercpfpay = 0;
            // FIX and MPF apply both rates to one wage; other levy types use separate employee and
            // employer wages.
            if (LeavyType == "FIX" || LeavyType == "MPF")
            {
                employeecpfpay = CpfWage * emppercent * decimal.MinusOne;
                employercpfpay = CpfWage * (emperpercent + emppercent);
            }
            else
            {
                employeecpfpay = CpfWageEE * emppercent * decimal.MinusOne;
                employercpfpay = CpfWageER * (emperpercent + emppercent);
            }

            // The employer total is cut to two decimals without rounding, so 123.4567 becomes
            // 123.45.
            employercpfpay = Decimal.Truncate(100 * employercpfpay) / 100;
            // Like the double version, the employee deduction is rounded toward zero to a whole
            // unit, so −246.8 becomes −246.
            if (employeecpfpay < decimal.Zero)
                employeecpfpay = Floor(Abs(employeecpfpay)) * decimal.MinusOne;
            else
                employeecpfpay = Floor(employeecpfpay);

            EMPLOYEECPFPAY = Convert.ToDouble(employeecpfpay);

            // Adding the negative employee share leaves the employer part, which
            // FltRoundWithHelper then rounds to a whole unit.
            employercpfpay += employeecpfpay;
            EMPLOYERCPFPAY = lib.FltRoundWithHelper(Convert.ToDouble(employercpfpay), 0);
            employeecpfpay = 0;
            employercpfpay = 0;
        }

        protected void CalOriginalProratedAllowanceAmt()
        {
            // Both objects share the current connection and transaction, so the reads see
            // uncommitted rows in the same transaction.
            var objPayrollTrans = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            var objAllowance = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
            // Loads this employee's allowance transaction rows for the current PERIOD and
            // TRIAL_RAN and walks them in order.
            if (objPayrollTrans.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN))
            {
                objPayrollTrans.Rewind();
                for (int iCountIndex = 0; iCountIndex < objPayrollTrans.RowCount; iCountIndex++)
                {
                    // The allowance dataset is cleared before each lookup so a failed LoadByKey
                    // cannot leave the previous pay code's row in place.
                    objAllowance.ClearDataSet();
                    if (objPayrollTrans.CYCLE.Trim() == this.CYCLE.Trim() && objAllowance.LoadByKey(objPayrollTrans.PAYCODE, this.PERIOD.Substring(0, 4)))
                    {

                        // Only rows in the current cycle whose allowance for this pay code and
                        // year has IS_FUND "O" are passed to the overload for accumulation.
                        if (objAllowance.IS_FUND == "O")
                        {
                            CalOriginalProratedAllowanceAmt(objPayrollTrans.PAYCODE, objPayrollTrans.AMT_EE, objPayrollTrans.NO);
                        }
                    }
                    objPayrollTrans.MoveNext();
                }
                objAllowance = null;
            }
            objPayrollTrans = null;
        }
        private void CalOriginalProratedAllowanceAmt(string PayCode, double AmtEe, int No)
        {
            var objPPARA = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            var objEmpAllow = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            // A pay code with no _PPARA_PR record adds the transaction amount to both the prorated
            // and original totals without checking any date ranges.
            if (objPPARA.LoadByKey(PayCode.Trim()))
            {
                // The loaded rows are scanned from the first one, and the loop stops at the first
                // row belonging to a different employee or allowance code, so only a leading run
                // of matching rows counts.
                objEmpAllow.LoadByKey(No);
                int Emp_f_mth_yr, Emp_t_mth_yr, Emp_f_yr, Emp_f_mth, Emp_f_day, Emp_t_yr, Emp_t_mth, Emp_t_day;
                // Months are compared as year × 12 + month, so month 6 of year Y becomes 12Y + 6
                // and a simple integer range test covers spans across year boundaries.
                int emp_mth_yr = (this.NMONTH + (this.NYEAR * 12));
                for (int iCount = 0; iCount < objEmpAllow.RowCount; iCount++)
                {
                    bool is_found = false;

                    if (objEmpAllow.EMP_NO.Trim() != this.EMPCODE.Trim()) break;
                    if (objEmpAllow.ALLOW_CODE.Trim() != PayCode.Trim()) break;

                    // These stored start and end values are replaced below when the row has an
                    // EFFDATE.
                    Emp_f_mth_yr = objEmpAllow.START_MTH + (objEmpAllow.START_YEAR * 12);
                    Emp_t_mth_yr = objEmpAllow.END_MTH + (objEmpAllow.END_YEAR * 12);

                    // A set EFFDATE takes priority: the range runs from its month to the ENDDATE
                    // month, and the day parts do not affect the test.
                    if (objEmpAllow.EFFDATE > DateTime.Parse("01/01/1900"))
                    {
                        Emp_f_yr = objEmpAllow.EFFDATE.Year;
                        Emp_f_mth = objEmpAllow.EFFDATE.Month;
                        Emp_f_day = objEmpAllow.EFFDATE.Day;
                        if (objEmpAllow.ENDDATE > DateTime.Parse("01/01/1900"))
                        {
                            Emp_t_yr = objEmpAllow.ENDDATE.Year;
                            Emp_t_mth = objEmpAllow.ENDDATE.Month;
                            Emp_t_day = objEmpAllow.ENDDATE.Day;
                        }
                        else
                        {
                            // With no ENDDATE the range is left open up to month 12 of 2999.
                            Emp_t_yr = 2999;
                            Emp_t_mth = 12;
                        }
                        Emp_f_mth_yr = (Emp_f_yr * 12) + Emp_f_mth;
                        Emp_t_mth_yr = (Emp_t_yr * 12) + Emp_t_mth;
                        if (emp_mth_yr >= Emp_f_mth_yr && emp_mth_yr <= Emp_t_mth_yr)
                        {
                            is_found = true;

                        }
                    }
                    else if ((Emp_f_mth_yr == 22801 && Emp_t_mth_yr == 22801) || (Emp_f_mth_yr == 0 && Emp_t_mth_yr == 0))
                    {

                        // Without EFFDATE, start and end values that are both 0 or both 22801
                        // count as a match for any payroll month.
                        is_found = true;
                    }
                    else if (emp_mth_yr >= Emp_f_mth_yr && emp_mth_yr <= Emp_t_mth_yr)
                    {
                        is_found = true;

                    }
                    if (is_found)
                    {
                        // The transaction amount is added to the prorated total for each matching
                        // row, so several matching rows add it more than once.
                        OW_ALW_PRO = OW_ALW_PRO + AmtEe;
                        // For IS_PCB "R" the original rate total gets the transaction amount;
                        // otherwise the original total gets the allowance record's own AMT.
                        if (objEmpAllow.IS_PCB == "R")
                            OW_ALW_RATE_AMT_ORI = OW_ALW_RATE_AMT_ORI + AmtEe;
                        else OW_ALW_ORI = OW_ALW_ORI + objEmpAllow.AMT;
                    }
                    objEmpAllow.MoveNext();
                }
                // When the employee has no allowance rows for this number, the transaction amount
                // is added to both totals, just as when the pay code is missing.
                if(objEmpAllow.RowCount == 0)
                {
                    OW_ALW_PRO += AmtEe;
                    OW_ALW_ORI += AmtEe;
                }
                objEmpAllow = null;
            }
            else
            {
                // Without a _PPARA_PR record no range check is possible, so the transaction amount
                // counts fully as both prorated and original.
                OW_ALW_PRO += AmtEe;
                OW_ALW_ORI += AmtEe;
            }
        }
    }
}
