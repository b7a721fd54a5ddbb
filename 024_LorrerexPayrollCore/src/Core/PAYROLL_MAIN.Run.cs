using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The per-employee run of the Singapore engine (DoPayroll and the steps it takes), which the
    /// PAYROLL_MAIN pieces call but do not hold. Written from the same steps of the Indonesian
    /// engine (INDO_MAIN), which came from this one, with the CPF stage in place of
    /// INDO_COMPUTATION and without the Indonesian rupiah, exchange-rate, BPJS and income-tax (INCO) lines.
    /// </summary>
    public partial class PAYROLL_MAIN
    {

        /// <summary>
        /// Processes one employee. Settings are pushed to the calculators, the basic salary is
        /// reloaded, the employee is handled by run type, and then the pay transactions are
        /// written. An early return skips the employee and nothing is written for them.
        /// </summary>
        protected void DoPayroll()
        {
            // This marks the start of the work done before transactions are written. B4PAYTRXEND
            // is set just before GeneratePayTransaction, so the two values bound only that stage.
            B4PAYTRXSTART = DateTime.Now;

            //	==========================================
            //  Section 0.    Initialize All Methods
            //	==========================================        

            Assign();

            // SPECIAL runs reload the basic salary here. The process-type block below reloads it
            // again, so a SPECIAL employee goes through Convert_FWL_PR_Code, GetEmployeeBasic and
            // UpdateBasicHeaders twice.
            if (CTYPE == "SPECIAL")
            {
                //  ============================================
                //  Section 2.    Processes allowance
                //	============================================

                if ((BONUS_PAYMENT == 3) && (BONUS_AMT == 0))
                {
                    // This path applies only when BONUS_PAYMENT is 3 and BONUS_AMT is 0. If
                    // ProcessAllowance(true) returns false, the employee is skipped before any
                    // basic salary is loaded.
                    if (!Fixed.ProcessAllowance(true))                                        // (24/08/2010)  
                    {
                        // The status text records the skip for the caller.
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                        // This takes the employee back out of the processed count. The guard stops
                        // the count from going below zero.
                        if (iProcessedEmployees > 0)
                            iProcessedEmployees = iProcessedEmployees - 1;
                        return;
                    }

                    Convert_FWL_PR_Code();
                    GetEmployeeBasic(_RELOADBASIC);
                    UpdateBasicHeaders();
                }
                else // Other Types SPECIAL payment
                {
                    Convert_FWL_PR_Code();
                    GetEmployeeBasic(_RELOADBASIC);
                    UpdateBasicHeaders();
                }
            }

            // For process type 3, an employee who already has pay transactions is skipped instead
            // of recalculated. Any earlier transactions stay as they are.
            if (_PROCESSTYPE == "3")
            {
                // This check runs before the reload, so a skipped employee never reaches
                // GetEmployeeBasic.
                if (PAYTRXGENERATEDB4)
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                    if (iProcessedEmployees > 0)
                        iProcessedEmployees = iProcessedEmployees - 1;
                    return;
                }

                Convert_FWL_PR_Code();
                GetEmployeeBasic(_RELOADBASIC);
                UpdateBasicHeaders();                                                           // (30/05/2010)
            }
            else if (_PROCESSTYPE == "2")
            {
                // For process type 2, the basic salary is reloaded first and existing transactions
                // are cleared afterwards. The employee is then recalculated from a clean state.
                Convert_FWL_PR_Code();
                GetEmployeeBasic(_RELOADBASIC);
                UpdateBasicHeaders();

                if (PAYTRXGENERATEDB4)
                {
                    // This runs only when transactions were generated before. On a first run there
                    // is nothing to clear.
                    Clear_AllTrx();
                }
            }
            else
            {
                Convert_FWL_PR_Code();
                GetEmployeeBasic(_RELOADBASIC);
                UpdateBasicHeaders();
            }
            ////------------------------------------------------------

            if (CYCLE == "M")
            {
                #region " got changes "
                // For the monthly cycle, the organisation fields loaded by GetEmployeeBasic
                // replace the ones the run started with. Assign then runs again so every
                // calculator sees the employee's own department, cost centre, company and
                // category.
                DEPARTMENT = Basic.DEPT;
                COSTCENTER = Basic.COSTCENTER;
                COMPANY = Basic.COMPANY;
                // COMPANY and COMPANYCODE both take Basic.COMPANY. Assign passes COMPANY to some
                // calculators and COMPANYCODE to others, so both must match.
                COMPANYCODE = Basic.COMPANY;
                CATEGORY = Basic.CATEG;
                Basic.COUNTRY = COUNTRY;                                                       // (15/07/2010)

                // This must come after the copies above. Otherwise the calculators would keep the
                // values from the first Assign call.
                Assign();
                #endregion
            }

            // This is recorded before the transactions are written, so the write time is not
            // counted in this stage.
            B4PAYTRXEND = DateTime.Now;                                 // (20/12/2010)

            //	=======================================================
            //  Section 7.    Writes all the Transaction 
            //	=======================================================
            GeneratePayTransaction();

            // The bonus record is updated only after GeneratePayTransaction. Cpf.EMPLOYERCPFPAY
            // must already hold this run's employer contribution.
            if (CTYPE == "BONUS")
            {
                _BONUS Bon = new _BONUS(CONNECTIONS, TRANSACTIONS);                      // (11/10/2010)

                // If no bonus record exists for the employee, nothing is saved and the run still
                // completes.
                if (Bon.LoadByKey(EMPCODE))
                {
                    // CPFER must be set before TOTAL, because TOTAL is read from it. For example,
                    // an employer share of 300 and a bonus of 2000 give a TOTAL of 2300.
                    Bon.CPFER = Cpf.EMPLOYERCPFPAY;
                    Bon.TOTAL = Bon.CPFER + Bon.BONUS;
                    Bon.BONUS = Bon.BONUS;
                    Bon.COMPANY = Bon.COMPANY;
                    Bon.COSTCENTRE = Bon.COSTCENTRE;
                    Bon.CPFEE = Bon.CPFEE;
                    Bon.DEDUCT = Bon.DEDUCT;
                    Bon.DEPARTMENT = Bon.DEPARTMENT;
                    Bon.EMPCODE = Bon.EMPCODE;
                    Bon.FACTOR = Bon.FACTOR;
                    Bon.HIRE_DATE = Bon.HIRE_DATE;
                    Bon.HOURLY_FACTOR = Bon.HOURLY_FACTOR;
                    Bon.MTH_DAY = Bon.MTH_DAY;
                    Bon.NAME = Bon.NAME;
                    Bon.PAYDAY = Bon.PAYDAY;
                    Bon.PAYTYPE = Bon.PAYTYPE;
                    Bon.PAY_TYPE = Bon.PAY_TYPE;
                    Bon.REPTYPE = Bon.REPTYPE;
                    Bon.REPTYPEN = Bon.REPTYPEN;
                    Bon.TERM_DATE = Bon.TERM_DATE;
                    Bon.USERID = Bon.USERID;
                    Bon.VAR_BONUS1 = Bon.VAR_BONUS1;
                    Bon.VAR_BONUS2 = Bon.VAR_BONUS2;
                    Bon.WAGE = Bon.WAGE;
                    // This saves through the same connections and transactions passed to the
                    // constructor.
                    Bon.Save();
                }
            }//if TYPE==Bonus
        }

        /// <summary>
        /// This path runs the employee under cycle E with every wage accumulator zeroed. Ordinary
        /// and additional wages for the current period and the year to date all start at zero
        /// before ComputeVol runs.
        /// </summary>
        protected void DoPayrollNoCPF()
        {
            CYCLE = "E";
            NTSDFWAGE = 0;
            NYTDOWWAGE = 0;
            NCPFORDWAGE = 0;
            NCURRENTOWWAGE = 0;
            NYTDAWWAGE = 0;
            NCPFAWWAGE = 0;

            NCURRENTAWWAGE = 0;
            NCURRENT_ACTAWWAGE = 0;
            NCURRENT_ACTOWWAGE = 0;
        }
        /// <summary>
        /// Copies shared settings into each calculator: period, working-time, staff-type,
        /// organisation, currency and contribution settings. It runs again after the monthly
        /// reload, so every assignment here must be safe to repeat.
        /// </summary>
        protected void Assign()
        {
            #region " update the comp"
            //	----------------------------------------
            //	 Setting to Computation Passing Var
            //	----------------------------------------
            Com.CODE5 = CODE5;
            // Com is filled first. The same Com instance is then handed to Basic, Fixed, OT,
            // Restday, Shift, GRP, AllLeaves, ProAllow and Cpf, so they all read these values from
            // one object.
            Com.WKDAYVALUE = Init.WKDAYVALUE;
            Com.NWKMONTH = Init.NWKMONTH;
            Com.NLTMONTH = Init.LASTMTHNDAYS;
            Com.DAYWORKPERWEEK = Init.DAYSWORKPERWEEK;
            Com.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            Com.NYEAR = Init.NYEAR;
            Com.COMPANY_OT_TABLE = COMPANYOTTABLE;
            Com.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Com.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Com.F_CURR_CODE = FCURR_CODE;
            Com.NEXRATE = NEXRATE;

            //	----------------------------------------
            //	 Setting to Basic Rated Pay Passing Var
            //	----------------------------------------
            Basic.BATCH_GROUP = BATCH_GROUP;
            Basic.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            Basic.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            Basic.DAYWORKPERWEEK = Init.DAYSWORKPERWEEK;
            Basic.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            Basic.ISDAILYSTAFF = Init.ISDAILYSTAFF;
            Basic.ISHOURLYSTAFF = Init.ISHOURLYSTAFF;
            Basic.NMONTH = Init.NMONTH;
            Basic.NYEAR = Init.NYEAR;
            Basic.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            Basic.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            Basic.WKDAYVALUE = Init.WKDAYVALUE;
            Basic.NWKMONTH = Init.NWKMONTH;
            Basic.PERIODSTARTDATE = Init.PERIODSTARTDATE;
            Basic.PERIODMIDDATE = Init.PERIODMIDDATE;
            Basic.PERIODENDDATE = Init.PERIODENDDATE;
            Basic.IS_HIRE_TRMT_PRORATE = IS_HIRE_TRMT_PRORATE;
            Basic.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;
            // Basic receives COMPANYCODE and Fixed receives both COMPANYCODE and COMPANY. On the
            // monthly path both names hold the same value after the reload.
            Basic.COMPANY = COMPANYCODE;
            Basic.DEPT = DEPARTMENT;
            Basic.CATEG = CATEGORY;
            Basic.COSTCENTER = COSTCENTER;
            Basic.FCURR_CODE = FCURR_CODE;                  // (06/05/2011)
            Basic.DOB = DOB;
            Basic.PAY_GROUP = PAY_GROUP;
            Basic.BENEFIT_SCHEME = BENEFIT_SCHEME;
            Basic.PROFILECODE = PROFILECODE;
            Basic.CUSTOMID = CUSTOMID1;
            Basic.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            Basic.Com = Com;
            Basic.Lib = lib;
            Basic.COUNTRY = COUNTRY;                        // (15/07/2010)
            Basic.DAYS_PER_USER = DAYS_PER_USER;            // (09/02/2010)

            //	----------------------------------------
            //	 Setting to Fixed Rated Pay Passing Var
            //	----------------------------------------
            Fixed.BATCH_GROUP = BATCH_GROUP;
            Fixed.PROFILECODE = PROFILECODE;
            Fixed.PERIODSTARTDATE = Init.PERIODSTARTDATE;
            Fixed.PERIODMIDDATE = Init.PERIODMIDDATE;
            Fixed.PERIODENDDATE = Init.PERIODENDDATE;
            Fixed.COMPANYCODE = COMPANYCODE;
            Fixed.DEPARTMENT = DEPARTMENT;
            Fixed.CATEGORY = CATEGORY;
            Fixed.COSTCENTER = COSTCENTER;
            Fixed.FCURR_CODE = FCURR_CODE;                   // (06/05/2011)       
            Fixed.COMPANY = COMPANY;                        // (30/07/2012) 
            Fixed.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            Fixed.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            Fixed.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            Fixed.NWKMONTH = Init.NWKMONTH;
            Fixed.WKDAYVALUE = Init.WKDAYVALUE;
            Fixed.DAYWORKPERWEEK = Init.DAYSWORKPERWEEK;
            Fixed.NLTMONTH = Init.LASTMTHNDAYS;
            Fixed.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            Fixed.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            Fixed.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            Fixed.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            Fixed.Com = Com;
            Fixed.CP38_CODE = CP38_CODE;                // (30-06-2011)
            Fixed.COUNTRY = COUNTRY;                     // (12-August-2012) 

            //	----------------------------------------
            //	 Setting to Overtime Rated Pay Passing Var
            //	----------------------------------------
            OT.BATCH_GROUP = BATCH_GROUP;
            OT.PROFILECODE = PROFILECODE;
            OT.PERIODSTARTDATE = Init.PERIODSTARTDATE;
            OT.PERIODMIDDATE = Init.PERIODMIDDATE;
            OT.PERIODENDDATE = Init.PERIODENDDATE;
            OT.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            OT.ISDAILYRATESTAFF = Init.ISDAILYSTAFF;
            OT.ISSEMIMONTHLYSTAFF = Init.ISSEMIMONTHLYSTAFF;
            OT.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            OT.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            OT.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            OT.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            OT.NWKMONTH = Init.NWKMONTH;
            OT.WKDAYVALUE = Init.WKDAYVALUE;
            // OT, GRP and AllLeaves take DAY_WORK_PERWEEK. Basic, Fixed, Restday and Cpf take
            // DAYSWORKPERWEEK.
            OT.DAYWORKPERWEEK = Init.DAY_WORK_PERWEEK;         // NOTE  20120522 
            OT.MONTHPERYEAR = Init.MONTHPERYEAR;
            OT.COMPANYCODE = COMPANYCODE;
            OT.DEPARTMENT = DEPARTMENT;
            OT.CATEGORY = CATEGORY;
            OT.COSTCENTER = COSTCENTER;
            OT.FCURR_CODE = FCURR_CODE;
            OT.DECIMALP = Com.DECIMALP;
            OT.LASTMTHNDAYS = Init.LASTMTHNDAYS;
            OT.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            OT.Com = Com;
            OT.LINK_LEAVE = LINK_CLAIM;                                   // (17/02/2010)
            // OT gets its own new Library instance, not the shared lib used by the other
            // calculators.
            OT.lib = new Lib.Library();

            //	----------------------------------------
            //	 Setting to REST DAY Passing Var
            //	----------------------------------------
            Restday.BATCH_GROUP = BATCH_GROUP;
            Restday.CODE12 = CODE12;
            Restday.CODE15 = CODE15;
            Restday.Com = Com;
            Restday.Lib = lib;
            Restday.DAYWORKPERWEEK = Init.DAYSWORKPERWEEK;
            Restday.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            Restday.ISDAILYRATESTAFF = Init.ISDAILYSTAFF;
            Restday.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            Restday.LASTMTHNDAYS = Init.LASTMTHNDAYS;
            Restday.WKDAYVALUE = Init.WKDAYVALUE;
            Restday.NWKMONTH = Init.NWKMONTH;
            Restday.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            Restday.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            Restday.CUSTOMID1 = CUSTOMID1;
            Restday.DEPARTMENT = DEPARTMENT;
            Restday.COSTCENTER = COSTCENTER;
            Restday.CATEGORY = CATEGORY;
            Restday.COMPANY = COMPANY;
            Restday.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;

            //	----------------------------------------
            //	 Setting to SHIFT/VEHICLE Passing Var
            //	----------------------------------------
            Shift.BATCH_GROUP = BATCH_GROUP;
            Shift.PROFILECODE = PROFILECODE;
            Shift.DEPT = DEPARTMENT;
            Shift.COSTCENTER = COSTCENTER;
            Shift.CATEG = CATEGORY;
            Shift.COMPANY = COMPANY;
            Shift.COMPANYCODE = COMPANYCODE;
            // This is reset to false on every call, including the second Assign in the monthly
            // cycle.
            Shift.CLEAR_VARIABLE = false;
            Shift.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            Shift.Com = Com;

            //	----------------------------------------
            //	 Setting to Gross Rated Passing Var
            //	----------------------------------------
            GRP.BATCH_GROUP = BATCH_GROUP;
            GRP.PROFILECODE = PROFILECODE;
            GRP.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            GRP.ISDAILYSTAFF = Init.ISDAILYSTAFF;
            GRP.MONTHPERYEAR = Init.MONTHPERYEAR;
            GRP.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            GRP.ALLOWANCESUBGRP = Init.ALLOWANCESUBGRP;
            GRP.ALLOWANCESUBNPL = Init.ALLOWANCESUBNPL;
            GRP.ISGROSS = false;
            GRP.NMONTH = Init.NMONTH;
            GRP.NYEAR = Init.NYEAR;
            GRP.PERIODSTARTDATE = Init.PERIODSTARTDATE;
            GRP.PERIODMIDDATE = Init.PERIODMIDDATE;
            GRP.PERIODENDDATE = Init.PERIODENDDATE;
            GRP.NWKMONTH = Init.NWKMONTH;
            GRP.WKDAYVALUE = Init.WKDAYVALUE;
            GRP.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            GRP.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            GRP.LASTMTHNDAYS = Init.LASTMTHNDAYS;
            GRP.DAYWORKPERWEEK = Init.DAY_WORK_PERWEEK;          // (20120322)
            GRP.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            GRP.ISPRORATEALLOWANCE = ISPRORATEALLOWANCE;
            // GRP takes COMPANY as its company code, while OT, AllLeaves, ProAllow and Cpf take
            // COMPANYCODE.
            GRP.COMPANYCODE = COMPANY;
            GRP.DEPARTMENT = DEPARTMENT;
            GRP.HIRED_DATE = HIRED_DATE;
            GRP.TERMINATION_DATE = TERMINATION_DATE;
            GRP.CATEGORY = CATEGORY;
            GRP.COSTCENTER = COSTCENTER;
            GRP.FCURR_CODE = FCURR_CODE;
            GRP.IS_FIX_GRP = IS_FIX_GRP;
            GRP.IS_FIX_NPL = IS_FIX_NPL;
            GRP.CP38_CODE = CP38_CODE;                    // 30-06-2011                   
            GRP.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            GRP.CUSTOMID = CUSTOMID;
            GRP.Com = Com;
            GRP.lib = lib;
            //	----------------------------------------
            //	 Setting to Leaves Passing Var
            //	----------------------------------------
            AllLeaves.BATCH_GROUP = BATCH_GROUP;
            AllLeaves.PROFILECODE = PROFILECODE;
            AllLeaves.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            AllLeaves.ISDAILYSTAFF = Init.ISDAILYSTAFF;
            AllLeaves.ISSEMIMONTHLYSTAFF = Init.ISSEMIMONTHLYSTAFF;
            AllLeaves.NWKMONTH = Init.NWKMONTH;
            AllLeaves.WKDAYVALUE = Init.WKDAYVALUE;
            AllLeaves.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            AllLeaves.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            AllLeaves.LASTMTHNDAYS = Init.LASTMTHNDAYS;
            AllLeaves.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            AllLeaves.MONTHPERYEAR = Init.MONTHPERYEAR;
            AllLeaves.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            AllLeaves.DAYWORKWEEK = Init.DAY_WORK_PERWEEK;
            AllLeaves.COMPANYCODE = COMPANYCODE;
            AllLeaves.DEPARTMENT = DEPARTMENT;
            AllLeaves.CATEGORY = CATEGORY;
            AllLeaves.COSTCENTER = COSTCENTER;
            AllLeaves.FCURR_CODE = FCURR_CODE;                     // (06/05/2011)             
            AllLeaves.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            AllLeaves.USERID = _USERID;
            AllLeaves.EMP_NAME = _EMPNAME;
            AllLeaves.lib = lib;
            AllLeaves.Com = Com;
            //	----------------------------------------
            //	 Setting to Pro Rated Passing Var
            //	----------------------------------------
            ProAllow.HIRED_DATE = HIRED_DATE;
            ProAllow.TERMINATION_DATE = TERMINATION_DATE;
            ProAllow.BATCH_GROUP = BATCH_GROUP;
            ProAllow.PROFILECODE = PROFILECODE;
            ProAllow.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            ProAllow.ISDAILYSTAFF = Init.ISDAILYSTAFF;
            ProAllow.MONTHPERYEAR = Init.MONTHPERYEAR;
            ProAllow.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            ProAllow.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            // This reads from GRP, so the GRP block must stay above this line. Moving it below
            // would pass the previous employee's value, or the default.
            ProAllow.ALLOWANCESUBGRP = GRP.ALLOWANCESUBGRP;
            ProAllow.PERIODSTARTDATE = Init.PERIODSTARTDATE;
            ProAllow.PERIODMIDDATE = Init.PERIODMIDDATE;
            ProAllow.PERIODENDDATE = Init.PERIODENDDATE;
            ProAllow.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            ProAllow.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            ProAllow.COMPANYCODE = COMPANYCODE;
            ProAllow.DEPARTMENT = DEPARTMENT;
            ProAllow.CATEGORY = CATEGORY;
            ProAllow.COSTCENTER = COSTCENTER;
            ProAllow.FCURR_CODE = FCURR_CODE;                 // (06/05/2011) 
            ProAllow.CP38_CODE = CP38_CODE;                 // 30-06-2011
            ProAllow.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            ProAllow.DOB = DOB;
            ProAllow.Com = Com;

            //	----------------------------------------
            //	 Setting to CPF Passing Var
            //	----------------------------------------

            Cpf.CODE5 = CODE5;
            Cpf.BATCH_GROUP = BATCH_GROUP;
            Cpf.PROFILECODE = PROFILECODE;
            Cpf.PERIODSTARTDATE = Init.PERIODSTARTDATE;
            Cpf.PERIODMIDDATE = Init.PERIODMIDDATE;
            Cpf.PERIODENDDATE = Init.PERIODENDDATE;
            Cpf.CHECKTERM = EMPSTATUS;
            Cpf.EMPSTATUS = EMPSTATUS;
            // The contribution year is the first four characters of PERIOD. For example, "202403"
            // gives 2024. A PERIOD shorter than four characters, or one that does not start with
            // digits, throws here, before any Cpf setting below is applied.
            Cpf.CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            Cpf.NEXRATE = Init.NEXRATE;
            Cpf.NEXRATE_LOCAL = Init.NEXRATE_LOCAL;
            Cpf.LOCAL_CURR_CODE = LOCAL_CURR_CODE;                      // (26/05/2010)
            Cpf.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;                  // (26/05/2010)
            Cpf.FCURR_CODE = FCURR_CODE;                                 // (06/05/2011)        
            Cpf.WORKDAYFHALF = Init.WORKDAYFIRSTHALF;
            Cpf.WORKDAYSHALF = Init.WORKDAYSECONDHALF;
            Cpf.ISDAILYRATESTAFF = Init.ISDAILYSTAFF;
            Cpf.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            Cpf.NYEAR = Init.NYEAR;
            Cpf.NMONTH = Init.NMONTH;
            Cpf.NMONTHPERYEAR = Init.MONTHPERYEAR;
            Cpf.HRSWORKPERYEAR = Init.HRSWORKPERYEAR;
            Cpf.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            Cpf.LASTMTHNDAYS = Init.LASTMTHNDAYS;
            Cpf.NWKMONTH = Init.NWKMONTH;
            Cpf.WKDAYVALUE = Init.WKDAYVALUE;
            Cpf.DAYSWORKPERMONTH = Init.DAYSWORKPERMONTH;
            Cpf.DAYWORKPERWEEK = Init.DAYSWORKPERWEEK;
            Cpf.COMPANYCODE = COMPANYCODE;
            Cpf.DEPARTMENT = DEPARTMENT;
            Cpf.COSTCENTER = COSTCENTER;
            Cpf.CATEGORY = CATEGORY;
            Cpf.FCURR_CODE = FCURR_CODE;                     // NOTE 14102009
            Cpf.HIRE_DATE = HIRED_DATE;
            Cpf.TERMINATION_DATE = TERMINATION_DATE;
            Cpf.EMPNAME = EMPNAME;
            // This tells the contribution calculator whether the employee is on the Malaysia
            // payroll.
            Cpf.IS_MALAYSIA_PAYROLL = IS_MALAYSIA_PAYROLL;            // To indicate whether whether Payroll is for MALAYSIA employee or not
            Cpf.RENEWAL = RENEWAL;
            Cpf.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            Cpf.NVCROUND = _NVCROUND;
            Cpf.lib = lib;
            Cpf.Com = Com;
            Cpf.DOB = DOB;                       // (16/02/2011)
            #endregion

            //	----------------------------------------
            //	 Setting to Basic Rated Pay Passing Var
            //	----------------------------------------

            Com.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Com.LOCAL_CURR_CODE = LOCAL_CURR_CODE;                      // (26/05/2010)
            Com.F_CURR_CODE = FCURR_CODE;

            Com.NEXRATE = NEXRATE;
        }

        public void GetEmployeeBasic(bool bReload)
        {
            double amt = 0, freq = 0;
            this.SM = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            System.Collections.Generic.Dictionary<string, dynamic> param = new System.Collections.Generic.Dictionary<string, dynamic> { };
            param.Add("EMPCODE", EMPCODE);
            param.Add("PERIOD", PERIOD);
            param.Add("CYCLE", CYCLE);
            param.Add("TRIAL_RUN", TRIAL_RAN.ToString());
            Lorrerex.PayrollCore.DataAccess._EMPLOYEE empbasic = new Lorrerex.PayrollCore.DataAccess._EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            empbasic.LoadByKey(EMPCODE);
            FCURR_CODE = empbasic.FCURR_CODE.Trim();
            this.ORIGINALBASESALARY = Basic.GetBasicSalaryFromCareer("NEW");
            this.LASTMTHSALARY = Basic.GetBasicSalaryFromCareer("LAST");
            this.BASEPREVIOUSSALARY = this.LASTMTHSALARY;
            this.PAYMENTDATE = Basic.PAYMENTDATE;
            //CPF
            Cpf.ORIGINAL_BASESALARY = ORIGINALBASESALARY;
            if (COUNTRY == "SINGAPORE")
            {
                NEW_MVC = Basic.GetBasicSalaryFromCareer("NEW_MVC");
                OLD_MVC = Basic.GetBasicSalaryFromCareer("OLD_MVC");
            }
            Lorrerex.DbUtil.DbConnect db = new Lorrerex.DbUtil.DbConnect();
            db.dbConn = CONNECTIONS;
            db.dbTrans = TRANSACTIONS;
            db.DbSource = 1;
            eSolution.ePayroll.DAL.PHtrxDAL PHtrxDAL = new eSolution.ePayroll.DAL.PHtrxDAL();
            eSolution.ePayroll.BO.PHtrx iPHtrx = new eSolution.ePayroll.BO.PHtrx();
            // ADJ_BASIC is "T" when the basic is adjusted and not reloaded, or when basic is
            // transferred and the pay type starts with neither "D" nor "H". An empty pay type
            // counts as monthly here. The flag is written to the header below before any amount is
            // read.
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
            if(System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null &&
                System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                iPHtrx.Is_process = true;
            }

            PHtrxDAL.Update_IsAdjBasic(iPHtrx, db);
            // Reload path, used only for a non-transferred monthly-type employee whose last
            // payment date status is off. The base comes from the career salary.
            if (bReload && !(this._TRANSFERBASIC) && !Com.LAST_PAYMENT_DATE_STATUS && (_PAY_TYPE.Length <= 0 || !(_PAY_TYPE.Substring(0, 1).Trim() == "D" || _PAY_TYPE.Substring(0, 1).Trim() == "H")))
            {
                BASESALARY = ORIGINALBASESALARY;
                // A BONUS run outside cycle "B" reuses the frequency already stored on the BASIC
                // line for this period, cycle and employee. If no such line exists,
                // _DAYSWORKPERMONTH and _FREQUENCY keep their prior values.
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
                // Cycles "M" and "E" read the single BASIC wages row of this cycle. Any other
                // cycle sums AMT_EE and FREQUENCY across every cycle of the period. If no row is
                // found, amt and freq stay 0.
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

                // With last payment date status set and no reload, a monthly-type employee gets no
                // basic. The amount and frequency read above are cleared.
                if (!this._RELOADBASIC && (Com.LAST_PAYMENT_DATE_STATUS && (_PAY_TYPE.Length <= 0 || !(_PAY_TYPE.Substring(0, 1).Trim() == "D" || _PAY_TYPE.Substring(0, 1).Trim() == "H"))))
                {
                    amt = 0;
                    freq = 0;
                }
                // PROCESSTYPE "2" with reload clears amount and frequency for daily and hourly pay
                // types. Their basic is then rebuilt from frequency times rate further down.
                if (this.PROCESSTYPE == "2" && this._RELOADBASIC && _PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1).Trim() == "D" || _PAY_TYPE.Substring(0, 1).Trim() == "H"))
                {
                    amt = 0;
                    freq = 0;
                }

                this._BASESALARY = amt;
                this._FREQUENCY = freq;
                this._DAYSWORKPERMONTH = this._FREQUENCY;
            }
            db = null;
            // A nonzero BASIC formula result overrides both the base and the original base. A zero
            // result leaves the loaded values in place.
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0)
            {
                this._BASESALARY = SM.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                this._ORIGINALBASESALARY = SM.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
            }
            Com.DAYS_PER_USER = DAYS_PER_USER;
            // Both rates come from ORIGINALBASESALARY. Any script override runs after this.
            DAILYRATE = Com.GetEmployeeDailyRate(ORIGINALBASESALARY, Init.HRSWORKPERDAY, Init.WKDAYVALUE, Init.NWKMONTH, Init.WORKDAYFIRSTHALF, Init.WORKDAYSECONDHALF, Init.LASTMTHNDAYS, Init.DAYSWORKPERWEEK, Init.HRSWORKPERYEAR);

            HOURLYRATE = Com.GetEmployeeHourlyRate(ORIGINALBASESALARY, "BASIC", Init.MONTHPERYEAR, Init.HRSWORKPERYEAR, Init.HRSWORKPERDAY,Init.ALLOWANCESUBNPL);
            // This runs after the rates are computed, so an adjusted or transferred basic replaces
            // the base amounts, but DAILYRATE and HOURLYRATE still use the earlier base.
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
                DAILYRATE = SM.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE);
            }
            //HOURLY RATE
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
            {
                HOURLYRATE = SM.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE);
            }
            // Daily pay is days times the daily rate. For example, 20 days at 150000 gives
            // 3000000. Only the first character of the pay type is checked, so "DAILY" matches.
            if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "D")
            {
                _BASESALARY = _FREQUENCY * DAILYRATE;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _BASESALARY, 0, Basic.DEPT, Basic.COSTCENTER, Basic.CATEG, Basic.COMPANY,
                            _EMPLOYER_CPF_REF, "", FCURR_CODE, FCURR_CODE, 1, 0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            }
            else if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "H")
            {
                // Hourly pay is hours times the hourly rate. This overrides the rounded base
                // above, and the result is not rounded again.
                _BASESALARY = _FREQUENCY * HOURLYRATE;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _BASESALARY, 0, Basic.DEPT, Basic.COSTCENTER, Basic.CATEG, Basic.COMPANY,
                            _EMPLOYER_CPF_REF, "", FCURR_CODE, FCURR_CODE, 1, 0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            }
            else if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "S")
            {
                // Pay type "S" recomputes from days only when not reloading and a frequency
                // exists. Otherwise the base is written as it already stands.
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
                // Advance runs post a zero BASIC line alongside any line posted above.
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, 0, 0, Basic.DEPT, Basic.COSTCENTER
                   , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1,
                               0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            }

            Basic.PROCESSTRANSFER = PROCESSTRANSFER;
            // Basic gets the unit rate for hourly and daily pay types, and the monthly original
            // base for all others.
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


            Fixed.BASESALARY = this.ORIGINALBASESALARY;

            // With an adjusted basic, overtime, leave and rest-day calculations use the
            // unconverted career salary held in Cpf. This value was captured before the
            // exchange-rate multiplication.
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

            Cpf.BASESALARY = this.BASESALARY;
            Bonus_Special.NEWSALARYCAREER = ORIGINALBASESALARY;

            GRP.BASESALARY = ORIGINALBASESALARY;
            GRP.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
            GRP.LAST2MTHSALARY = LAST2MTHSALARY;

            SM = null;

        }

        protected void UpdateBasicHeaders()
        {
            // These header lines store the final daily and hourly rates. They must run after
            // GetEmployeeBasic, so that any script override is included.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "DAILY_RATE", 0, this.DAILYRATE, 0, Basic.DEPT, Basic.COSTCENTER
                    , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, this._TRIAL_RUN, BATCH_GROUP);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "HOURLY_RATE", 0, this.HOURLYRATE, 0, Basic.DEPT, Basic.COSTCENTER
                    , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, this._TRIAL_RUN, BATCH_GROUP);
        }

        /// <summary>
        /// Passes the run's wage, bonus and organisation codes to the special-pay generator, and
        /// then to the group-pay generator.
        /// </summary>
        protected void DoSpecial()
        {
            Bonus_Special.NBONUSWAGE = (System.Double)this._NBONUSWAGE;
            Bonus_Special.OLDSALARYCAREER = this.BASEPREVIOUSSALARY;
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
            Bonus_Special.GeneratePayTransaction(_CTYPE);


            // ISCPF is false while the group pay is built and passed to GRP, then set back to true
            // at the end.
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
            GRP.BATCH_GROUP = BATCH_GROUP;
            GRPSTART = DateTime.Now;
            GRP.USERID = USERID;
            GRP.CTYPE = CTYPE;
            GRP.ALENCASH = this.ALEncashCode;
            // An adjusted basic sends GRP the unconverted career salary. Otherwise GRP keeps the
            // base set in GetEmployeeBasic.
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
            // The encashment method is copied only when an encashment code is present. The code
            // itself is always copied.
            if (ALEncashCode != null && ALEncashCode.ToString() != "") GRP.ALEncahsMethod = ALEncahsMethod;
            GRP.AlEncahsCode = ALEncashCode;
            GRP.CustomizationCompany = CUSTOMIZE_COMPANY;
            GRP.listFixedAllowance = Fixed.listFixedAllowance;
            GRP.GeneratePayTransaction(_CTYPE);


            ISCPF = true;
        }


        private void IsProcessCheckForIrasAndAllowanceAdded()
        {
            DbConnect dbcon = new DbConnect();
            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;
                        
            string strSQL=string.Empty;

            /************* set allw_arrears payables and deductables ********/
            
            Dictionary<string, object> myparam = new Dictionary<string, object>();
            myparam.Add("EMPCODE", EMPCODE);
            // The year is taken from the first four characters of PERIOD, so PERIOD must be at
            // least four characters long.
            myparam.Add("YEAR", PERIOD.Substring(0, 4));
            myparam.Add("PERIOD", PERIOD);
            myparam.Add("CYCLE", CYCLE);

            // History rows carrying the placeholder description get the allowance description for
            // the same year; matching trims codes on both sides.
            strSQL = "UPDATE P SET P.DESCR = RTRIM(A.[DESC]) \r\n" +
                    " FROM P_HTRX P \r\n" +
                    " INNER JOIN ALLOWNCE A \r\n" +
                    " ON RTRIM(P.PAYCODE) = RTRIM(A.ALLOW_CODE) \r\n" +
                    " AND A.[YEAR] = @YEAR \r\n" +
                    " AND P.DESCR = 'insert-allow-temp' \r\n" +
                    " AND P.PERIOD = @PERIOD AND P.CYCLE=@CYCLE AND P.EMPCODE=@EMPCODE";

            dbcon.ExecuteNonQuery(strSQL,TRANSACTIONS,myparam);
        }
    }
}
