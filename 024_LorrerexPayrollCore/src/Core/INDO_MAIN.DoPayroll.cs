/*
 * Prepares one employee for a payroll run and writes their pay transactions. Assign copies
 * run-wide settings from Init and this employee's fields onto the calculator objects (Com, Basic,
 * Fixed, OT, Restday, Shift, GRP, AllLeaves, ProAllow, Cpf). DoPayroll first calls Assign. It then
 * branches on CTYPE and _PROCESSTYPE to load basic pay, skip the employee, or clear earlier
 * transactions, and calls GeneratePayTransaction. For bonus runs it then updates the stored bonus
 * record. All state passes through fields of this partial class, so Assign must run before any
 * calculator is used and again whenever those fields change.
 */
namespace Lorrerex.PayrollCore.Core
{
    using System;
    using Lorrerex.PayrollCore.DataAccess;
    using Lorrerex.PayrollCore.Lib;


    public partial class INDO_MAIN
    {
        #region " ProRetated  "

        /// <summary>
        /// Works on the current employee held in this object's fields. It can return early in two
        /// places, after setting _sEmpStatus to a "Skipped" message and taking one off
        /// iProcessedEmployees. In those cases no transaction is generated and no bonus record is
        /// touched.
        /// </summary>
        protected void DoPayroll()
        {
            // B4PAYTRXSTART and B4PAYTRXEND, set further down, bracket the preparation work done
            // before GeneratePayTransaction. The span they measure therefore covers Assign, the
            // basic loads and any monthly reassignment.
            B4PAYTRXSTART = DateTime.Now;

            //	==========================================
            //  Section 0.    Initialize All Methods
            //	==========================================        

            Assign();

            // Assign has already run at this point, so Fixed holds this employee's period dates,
            // company fields and Com. Fixed.ProcessAllowance relies on those values.
            if (CTYPE == "SPECIAL")
            {
                //  ============================================
                //  Section 2.    Processes allowance
                //	============================================

                if ((BONUS_PAYMENT == 3) && (BONUS_AMT == 0))
                {
                    // Applies only when BONUS_PAYMENT is 3 and BONUS_AMT is exactly 0. If
                    // ProcessAllowance returns false, the employee is dropped before any basic pay
                    // is loaded.
                    if (!Fixed.ProcessAllowance(true))                                        // (24/08/2010)  
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                        // The counter is only decremented while it is above zero, so a skip can
                        // never drive it negative.
                        if (iProcessedEmployees > 0)
                            iProcessedEmployees = iProcessedEmployees - 1;
                        return;
                    }

                    // Both SPECIAL branches run the same three steps in this order.
                    // Convert_FWL_PR_Code comes first, then GetEmployeeBasic with the _RELOADBASIC
                    // flag, then UpdateBasicHeaders.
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

            // This check runs for every CTYPE, SPECIAL included. For a SPECIAL run that was not
            // skipped, the convert, load and header steps therefore run a second time here. With
            // _PROCESSTYPE "3", an employee whose transactions were already generated
            // (PAYTRXGENERATEDB4) is skipped. With "2", the basic pay is reloaded and the old
            // transactions are then cleared. Any other value reloads the basic pay.
            if (_PROCESSTYPE == "3")
            {
                // Checked before any loading, so a skipped employee's basic data is not reloaded.
                if (PAYTRXGENERATEDB4)
                {
                    // Same skip handling as the failed-allowance case above: a status message,
                    // then the counter taken back by one but not below zero.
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
                Convert_FWL_PR_Code();
                GetEmployeeBasic(_RELOADBASIC);
                UpdateBasicHeaders();

                // Clearing happens after the basic reload and only when transactions already
                // exist. A first-time run with type "2" goes straight on without clearing
                // anything.
                if (PAYTRXGENERATEDB4)
                {
                    Clear_AllTrx();
                }
            }
            else
            {
                Convert_FWL_PR_Code();
                GetEmployeeBasic(_RELOADBASIC);
                UpdateBasicHeaders();

                if (CTYPE == "BONUS")
                {
                    // Only for BONUS runs outside process types "2" and "3". The call passes the
                    // current CYCLE and the "INCO" code to Fixed.
                    Fixed.AppendPayTrxAllowance(CYCLE, "INCO");     // (03/10/2011)
                }
            }
            ////------------------------------------------------------

            if (CYCLE == "M")
            {
                #region " got changes "
                // For the "M" cycle, the organisation fields that GetEmployeeBasic may have
                // changed on Basic are copied back onto this object. Both COMPANY and COMPANYCODE
                // take Basic.COMPANY.
                DEPARTMENT = Basic.DEPT;
                COSTCENTER = Basic.COSTCENTER;
                COMPANY = Basic.COMPANY;
                COMPANYCODE = Basic.COMPANY;
                CATEGORY = Basic.CATEG;
                Basic.COUNTRY = COUNTRY;                                                       // (15/07/2010)

                // The second Assign pushes the refreshed department, cost centre, company and
                // category to every calculator before transactions are written. Without it, OT,
                // GRP, Cpf and the others would keep the values from the first Assign.
                Assign();
                #endregion
            }

            // Taken just before GeneratePayTransaction, so the time spent writing transactions is
            // not included in the B4PAYTRX span.
            B4PAYTRXEND = DateTime.Now;                                 // (20/12/2010)

            //	=======================================================
            //  Section 7.    Writes all the Transaction 
            //	=======================================================
            GeneratePayTransaction();

            // Runs only after GeneratePayTransaction, so Cpf.EMPLOYERCPFPAY already holds this
            // employee's computed employer contribution.
            if (CTYPE == "BONUS")
            {
                // The bonus record object is built over the same CONNECTIONS and TRANSACTIONS
                // objects used for the run. If LoadByKey finds no row for EMPCODE, nothing is
                // saved.
                _BONUS Bon = new _BONUS(CONNECTIONS, TRANSACTIONS);                      // (11/10/2010)

                if (Bon.LoadByKey(EMPCODE))
                {
                    // CPFER must be set before TOTAL because TOTAL adds the new CPFER to the
                    // stored BONUS. For example, BONUS 1000 and EMPLOYERCPFPAY 170 give CPFER 170
                    // and TOTAL 1170.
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
                    Bon.Save();
                }
            }//if TYPE==Bonus
        }

        /// <summary>
        /// Sets CYCLE to "E" and zeroes nine wage accumulators before calling ComputeVol. CYCLE is
        /// a field and stays "E" after this returns, so a later DoPayroll on the same object sees
        /// "E" in its CYCLE == "M" check.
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
            ComputeVol();
        }
        //--<
        protected void ComputeVol()
        {

        }
        protected void GetCPFContribution()
        {

        }
        /// <summary>
        /// Copies settings only, one way, from this object and Init onto each calculator. It
        /// computes nothing and reads no data store. Calling it twice with the same fields gives
        /// the same result, which is why DoPayroll can call it again after the monthly update. Com
        /// is handed to every calculator as the same reference.
        /// </summary>
        protected void Assign()
        {
            #region " update the comp"
            //	----------------------------------------
            //	 Setting to Computation Passing Var
            //	----------------------------------------
            Com.CODE5 = CODE5;
            // Com gets the calendar counts and exchange rates it needs before it is passed to the
            // other calculators below.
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
            // Basic gets its working-time divisors (hours per day and per year, days per week)
            // from Init. It also gets staff-type flags, period start, middle and end dates, and
            // this employee's organisation and profile fields.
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
            // Basic shares Com and lib with the other calculators rather than getting its own
            // copies.
            Basic.Com = Com;
            Basic.Lib = lib;
            Basic.COUNTRY = COUNTRY;                        // (15/07/2010)
            Basic.DAYS_PER_USER = DAYS_PER_USER;            // (09/02/2010)

            //	----------------------------------------
            //	 Setting to Fixed Rated Pay Passing Var
            //	----------------------------------------
            Fixed.BATCH_GROUP = BATCH_GROUP;
            // Fixed takes the period dates and working-time values from Init as well. CP38_CODE,
            // PRORATE_ALLW_FMLR and COUNTRY come from this object.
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
            // OT, GRP and AllLeaves read days per week from Init.DAY_WORK_PERWEEK. Com, Basic,
            // Fixed, Restday and Cpf read it from Init.DAYSWORKPERWEEK. Changing one of these Init
            // members affects only its own group of calculators.
            OT.DAYWORKPERWEEK = Init.DAY_WORK_PERWEEK;         // NOTE  20120522 
            OT.MONTHPERYEAR = Init.MONTHPERYEAR;
            OT.COMPANYCODE = COMPANYCODE;
            OT.DEPARTMENT = DEPARTMENT;
            OT.CATEGORY = CATEGORY;
            OT.COSTCENTER = COSTCENTER;
            OT.FCURR_CODE = FCURR_CODE;
            // Read from Com, so OT gets whatever decimal-place setting Com already holds. Assign
            // does not set Com.DECIMALP itself.
            OT.DECIMALP = Com.DECIMALP;
            OT.LASTMTHNDAYS = Init.LASTMTHNDAYS;
            OT.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            OT.Com = Com;
            OT.LINK_LEAVE = LINK_CLAIM;                                   // (17/02/2010)
            // OT receives a fresh Library instance on every Assign call, while Basic, Restday,
            // GRP, AllLeaves and Cpf share the single lib field.
            OT.lib = new Lib.Library();

            //	----------------------------------------
            //	 Setting to REST DAY Passing Var
            //	----------------------------------------
            Restday.BATCH_GROUP = BATCH_GROUP;
            // Restday takes CODE12 and CODE15 from this object as they stand. It also takes the
            // staff-type flags and the working-day counts for each half of the month.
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
            // Reset to false on every Assign, so a value set on Shift between calls does not
            // survive into the next employee or the monthly reassignment.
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
            // GRP.ISGROSS is forced to false here each time. Any code that needs it true must set
            // it after Assign.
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
            // GRP.COMPANYCODE is filled from COMPANY. Basic, Fixed, OT, AllLeaves, ProAllow and
            // Cpf take their company code from COMPANYCODE instead.
            GRP.COMPANYCODE = COMPANY;
            GRP.DEPARTMENT = DEPARTMENT;
            // GRP and ProAllow receive the hire and termination dates, which they can use for
            // part-period calculations.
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
            // AllLeaves also receives the user id and employee name fields, which the other
            // calculators do not get.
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
            // Taken from GRP, not from Init, so this line must stay after GRP.ALLOWANCESUBGRP is
            // set above. Moving it earlier would pass ProAllow the value left over from the
            // previous Assign.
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
            // CHECKTERM and EMPSTATUS both receive EMPSTATUS.
            Cpf.CHECKTERM = EMPSTATUS;
            Cpf.EMPSTATUS = EMPSTATUS;
            // The first four characters of PERIOD are parsed as the year. PERIOD must have at
            // least four characters or Substring throws, and those characters must parse as an
            // integer or Convert.ToInt32 throws.
            Cpf.CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            // Cpf takes its exchange rates from Init. Com, by contrast, takes NEXRATE and
            // NEXRATE_LOCAL from this object's own fields.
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
            // Cpf also gets the termination reason, renewal flag, DOB, rounding setting and the
            // IS_MALAYSIA_PAYROLL flag.
            Cpf.IS_MALAYSIA_PAYROLL = IS_MALAYSIA_PAYROLL;            // To indicate whether whether Payroll is for MALAYSIA employee or not
            Cpf.RENEWAL = RENEWAL;
            Cpf.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            Cpf.NVCROUND = _NVCROUND;
            Cpf.lib = lib;
            Cpf.Com = Com;
            Cpf.DOB = DOB;                       // (16/02/2011)
            Cpf.REASON_TERMINATE_CODE = REASON_TERMINATE_CODE;
            #endregion

            //	----------------------------------------
            //	 Setting to Basic Rated Pay Passing Var
            //	----------------------------------------

            Com.NEXRATE_LOCAL = NEXRATE_LOCAL;
            // These Com values are assigned after Cpf is set up, from the same fields used at the
            // top of the method.
            Com.LOCAL_CURR_CODE = LOCAL_CURR_CODE;                      // (26/05/2010)
            Com.F_CURR_CODE = FCURR_CODE;

            Com.NEXRATE = NEXRATE;

            // Passes the exemption amount and the rate-selection flag from this object to Cpf.
            // These lines sit outside the region, after the currency values, and run on every
            // Assign call like the rest.
            Cpf.dExemptedAmount = dExemptedAmount;

            Cpf.IsUse2024Rate = IsUse2024Rate;
            // The rounding rule for taxable income is copied as it stands. Cpf decides how to
            // apply it.
            Cpf.TaxableIncomeRoundingOff = TaxableIncomeRoundingOff;
        }
        #endregion
    }
}
