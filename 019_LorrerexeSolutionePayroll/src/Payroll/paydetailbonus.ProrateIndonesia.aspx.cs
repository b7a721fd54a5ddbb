/*
 * Recalculates pay for the single employee in EMPCODE for the page's PERIOD and CYCLE, then runs
 * the payroll engine for that employee and refreshes the page. It first gathers the employee
 * record, the company-country profile, the overtime table, pay parameters and yearly SDF values.
 * Unless CheckTerm reports "NT", "T" or "NA", it opens a transaction on the INDO_MAIN connection.
 * In that transaction the initialization, basic salary, fixed allowance, gross-rate and overtime
 * calculators run in that order and share one COMPUTATIONS instance. After the commit, bonus,
 * special or regular processing runs depending on CYCLE and trial mode, and a failure is logged
 * and rolled back. The optional P_Htrx sync, grid refresh and audit entry follow whether or not
 * processing ran.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Configuration;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebDataInput;
using System.Data.OleDb;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Core;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapter;
using Infragistics.WebUI.UltraWebTab;
using Aspose.Cells;
using EO.Web;
using Lorrerex.PayrollScript.Core;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage
    {



        #region Prorate IndoWorker

        /// <summary>
        /// Reads the page members PERIOD, CYCLE, EMPCODE, PAY_TYPE and SCRIPT_EMP_RUN, plus the
        /// trial-mode dropdown and the batch textbox, and writes EMPLOYER_CPF_REF and sSaveMessage.
        /// Exceptions raised inside the transactional block are caught and reported through
        /// sSaveMessage rather than rethrown.
        /// </summary>
        protected void Run_ProrateIndo()
        {
            // The batch group starts at "DEFAULT" and is replaced by the batch textbox text when
            // that is non-blank. The result goes to payObj, to every calculator's BATCH_GROUP and
            // to each UpdateWages call.
            string BG = "DEFAULT";
            // The locals from here down are defaults that stay in force when the employee, profile
            // or parameter lookups below find no row. A missing record therefore yields empty
            // strings, zeros and false flags rather than an error at this stage.
            string PG = "";
            string CostCenter = "";
            string CateG = "";
            string DeptG = "";
            string FCURRCODE = "";
            double Point_AMT = 0;
            string SVSPERIOD = "";
            double SVSPER = 0;
            string SERVICECODE = "";
            double SERVICEPOINT = 0;
            string COMPANYCODE = "";
            string CLASSIFICATIONCODE = "";
            string DAYRATE_FMLR_CODE = "";
            double DAYSWORKPERWEEK = 0;
            string NPLRATE_FMLR_CODE = "";
            bool ISSEMIMTH = false && false;
            string SEMIMTH = "F";
            double MIDMTHAMT = 0;
            double MIDMTH_PERCENT = 0;
            string FUND_INITIAL = "";
            string ISCP22AOLD = "";
            double TOTAL_SERVAMT = 0;
            string PROFILECODE = "";
            double HRSWRKPERYR = 0;
            int SHFAVGMTH = 0;
            string CODE1 = "";
            string OTCLBASIC = "";
            double OTCLMAX = 0;
            double OTCLMIN = 0;
            bool INJECTENABLESC = false;
            string HIREPRORATE = "";
            string HIRETERMINATEPRORATE = "";
            string MVC = "";
            string SUBJECTNPL = "";
            string CP38_CODE = "";
            string ISFIXGRP = "";
            string ISFIXNPL = "";
            string ISPREMIUMGRP = "";
            string PRORATEALLOWFMLR = "";
            string RESTDAYFUND = "";
            string RESTDAYNPL = "";
            string RESTDAYOT = "";
            string CODE5 = "";
            string CODE6 = "";
            string COUNTRY = "";
            string PRORATEALLOWFMLRX = "";
            string ENABLECFUND = "";
            bool TrialMode = false;
            // TrialModeCode is the char form of TrialMode, 'T' or 'F'. It keys the P_DTRXAW load
            // and decides between the BONUSTRIAL and BONUS paths after the commit.
            char TrialModeCode = 'F';
            bool ISXMTH = false;

            // Only the first character of the dropdown value is compared, so any value starting
            // with 'T' turns trial mode on and any other leaves it off.
            if (ddlTrialMode.SelectedValue != null)
            {
                TrialMode = ddlTrialMode.SelectedValue[0] == 'T';
                if (TrialMode == true)
                {
                    TrialModeCode = 'T';
                }
                else
                {
                    TrialModeCode = 'F';
                }
            }


            //START PROCESS FOR SINGLE EMPLOYEE
            DateTime DOB = DateTime.Parse("01/01/1900");
            // The 01/01/1900 placeholder reads the same under a day-first or a month-first
            // culture. These are the dates init, bassal, fal, gratepay and otmain receive when the
            // employee record cannot be loaded.
            DateTime TERMINATION_DATE = DateTime.Parse("01/01/1900");
            DateTime HIRED_DATE = DateTime.Parse("01/01/1900");
            // Stays an empty table with no columns unless a profile code is found and its overtime
            // rows load; both gratepay and otmain receive it either way.
            DataTable companyOtTable = new DataTable();
            _PPARA_OT OtTableObj;
            // One Library instance is shared: it tests PERIOD for the SDF year here and is handed
            // to init, bassal, gratepay and otmain.
            Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();


            // The blank check uses the trimmed text, while BG takes the text exactly as typed.
            if (txtBatch != null && txtBatch.Text.Trim() != "")
            {
                BG = txtBatch.Text;
            }

            // A missing session token leaves the country empty here; the fallback further down
            // sets the payroll country.
            COUNTRY = Session["EPayrollToken"] != null ? ((EPayrollToken)Session["EPayrollToken"]).Country : "";

            // Every data and calculation object built below receives payObj.CONNECTIONS and
            // payObj.TRANSACTIONS, so this object owns the connection they all work on.
            INDO_MAIN payObj = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            payObj.ISENCRYPT = EPayrollSession.IsEncrypt;

            payObj.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            payObj.LOGIN_USER = UserID;



            // These run-mode flags are set again after the commit, just before Process or
            // ProcessBonus is called.
            payObj.RELOADBASIC = true;
            payObj.RECALC = false;
            payObj.IS_PROCESS = false;
            payObj.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            // Overwritten by BG a few lines further down.
            payObj.BATCH_GROUP = "DEFAULT";


            // The CASUAL type set here holds only for the regular cycle; bonus and special cycles
            // replace CTYPE after the commit.
            if (EPayrollSession.CasualLabourSystem == "1")
            {

                payObj.CTYPE = "CASUAL";
            }
            else
            {
                payObj.CTYPE = "";
            }
           
            payObj.TRIAL_RUN = TrialMode;
            payObj.BATCH_GROUP = BG;
            payObj.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            // payObj.COUNTRY falls back to "SINGAPORE" when the token is missing or its country is
            // empty or null, but the local COUNTRY is untouched by that fallback. The
            // company-country lookup, com, gratepay and otmain therefore still get the token's
            // value. After the commit, payObj.COUNTRY is reassigned from that local.
            if (Session["EPayrollToken"] != null)
            {
                if (((EPayrollToken)Session["EPayrollToken"]).Country != "")
                {
                    if (((EPayrollToken)Session["EPayrollToken"]).Country != null)
                    {
                        COUNTRY = ((EPayrollToken)Session["EPayrollToken"]).Country;
                        payObj.COUNTRY = ((EPayrollToken)Session["EPayrollToken"]).Country;
                    }
                    else
                    {
                        payObj.COUNTRY = "SINGAPORE";
                    }
                }
                else
                {
                    payObj.COUNTRY = "SINGAPORE";
                }
            }
            else
            {
                payObj.COUNTRY = "SINGAPORE";
            }

            // Employee fields are copied only when the load succeeds and PAY_GROUP is not null;
            // otherwise the defaults above remain. The loaded row is also passed whole to
            // init.InitializeAll later.
            _EMPLOYEE emp = new _EMPLOYEE(payObj.CONNECTIONS, payObj.TRANSACTIONS);
            if (emp.LoadByKey(EMPCODE))
            {
                if (emp.PAY_GROUP != null)
                {
                    PG = emp.PAY_GROUP;
                    CostCenter = emp.COST_CENTRE_CODE;
                    DeptG = emp.DEPARTMENT_CODE;
                    CateG = emp.CATEGORY_CODE;
                    FCURRCODE = emp.FCURR_CODE;
                    Point_AMT = emp.POINT_AMT;
                    SVSPER = emp.SVS_PERCENT;
                    SVSPERIOD = emp.SVS_PERIOD;
                    SERVICECODE = emp.SERVICE_CODE;
                    SERVICEPOINT = emp.SERVICE_POINT;
                    COMPANYCODE = emp.COMPANYCODE;
                    CLASSIFICATIONCODE = emp.CLASSIFICATION_CODE;
                    DAYRATE_FMLR_CODE = emp.DAYRATE_FMLR_CODE;
                    DAYSWORKPERWEEK = emp.DAY_WORK_PERWEEK;
                    NPLRATE_FMLR_CODE = emp.NPLRATE_FMLR_CODE;
                    // ISSEMIMTH is true when IS_SEMI_MTH, trimmed and upper-cased, equals "T", so
                    // " t" counts. SEMIMTH keeps the raw text for the properties that take the
                    // code form.
                    ISSEMIMTH = emp.IS_SEMI_MTH.Trim().ToUpper() == "T";
                    SEMIMTH = emp.IS_SEMI_MTH;
                    MIDMTHAMT = emp.MID_MTH_AMT;
                    MIDMTH_PERCENT = emp.MID_MTH_PERCENT;
                    FUND_INITIAL = emp.FUND_INITIAL;
                    ISCP22AOLD = emp.IS_CP22A_OLD;
                    TOTAL_SERVAMT = emp.TOTAL_SERVAMT;
                    DOB = emp.DOB;
                    HIRED_DATE = emp.HIRED_DATE;
                    TERMINATION_DATE = emp.TERMINATION_DATE;
                    MIDMTHAMT = emp.MID_MTH_AMT;
                    MIDMTH_PERCENT = emp.MID_MTH_PERCENT;
                    // EMPLOYER_CPF_REF is a member of the page, not a local. This assignment is
                    // what bassal, fal, gratepay, otmain and the later BASIC wage rewrite all
                    // read.
                    EMPLOYER_CPF_REF = emp.EMPLOYER_CPF_REF;
                    CateG = emp.CATEGORY_CODE;
                }
            }

            // The profile lookup is keyed by company and the local COUNTRY. With no match
            // PROFILECODE stays empty, which skips the overtime table and leaves the pay-parameter
            // lookup keyed by an empty code.
            _COMPANIES_COUNTRIES companyCountry = new _COMPANIES_COUNTRIES(payObj.CONNECTIONS, payObj.TRANSACTIONS);
            if (companyCountry.LoadByKey(COMPANYCODE, COUNTRY))
            {

                PROFILECODE = companyCountry.PROFILECODE.Trim();
            }


            OtTableObj = new _PPARA_OT(payObj.CONNECTIONS, payObj.TRANSACTIONS);
            // The short-circuit order means LoadAll is attempted only when there is a non-blank
            // profile code.
            if (PROFILECODE != null && PROFILECODE.Trim() != "" && OtTableObj.LoadAll(PROFILECODE.Trim()))
            {
                companyOtTable = OtTableObj.GetDataSet.Tables[0];
            }

            _PAYPARA1 paypara1 = new _PAYPARA1(payObj.CONNECTIONS, payObj.TRANSACTIONS);
            // All values come from the pay-parameter row for the profile. With no row they keep
            // their defaults, so script injection stays off and ISXMTH stays false.
            if (paypara1.LoadByKey(PROFILECODE))
            {
                HRSWRKPERYR = paypara1.HRS_WRK_PERYR;
                SHFAVGMTH = paypara1.SHF_AVG_MTH;
                CODE1 = paypara1.CODE1;
                OTCLBASIC = paypara1.OT_CEILING_BASIC;
                OTCLMAX = paypara1.OT_CEILING_MAX;
                OTCLMIN = paypara1.OT_CEILING_MIN;
                // INJECTENABLESC turns on the BASIC, DAILY_RATE and HOURLY_RATE formula overrides
                // below. It is also passed as SCRIPT_RUN to fal, gratepay and otmain.
                INJECTENABLESC = paypara1.ENABLE_SC_INJECT.Trim() == "T";
                HIREPRORATE = paypara1.IS_HIRE_TRMT_PRORATE;
                HIRETERMINATEPRORATE = paypara1.HIRE_TERMINATE_PRORATE;
                MVC = paypara1.MVC;
                SUBJECTNPL = paypara1.SUBJECT_NPL;
                CP38_CODE = paypara1.CP38_CODE;
                ISFIXGRP = paypara1.IS_FIX_GRP;
                ISFIXNPL = paypara1.IS_FIX_NPL;
                ISPREMIUMGRP = paypara1.IS_PREMIUM_GRP;
                PRORATEALLOWFMLR = paypara1.PRORATE_ALLW_FMLR;
                RESTDAYFUND = paypara1.RESTDAY_FUND;
                RESTDAYNPL = paypara1.RESTDAY_NPL;
                RESTDAYOT = paypara1.RESTDAY_OT;
                CODE5 = paypara1.CODE5;
                CODE6 = paypara1.CODE6;
                ISXMTH = Convert.ToBoolean(paypara1.IS_XMONTH);
                PRORATEALLOWFMLRX = paypara1.PRORATE_ALLW_FMLRX.Trim();
                ENABLECFUND = paypara1.ENABLE_CFUND == null? string.Empty: paypara1.ENABLE_CFUND.Trim();
            }

            _SDF sdfObj = new _SDF(payObj.CONNECTIONS, payObj.TRANSACTIONS);
            int iYear = 1900;
            // A PERIOD made only of digits is read as the year key for the SDF lookup; any other
            // text leaves iYear at 1900.
            if (lib.isNumeric(PERIOD, System.Globalization.NumberStyles.Integer))
            {
                iYear = Convert.ToInt32(PERIOD);
            }

            double sdf = 0;
            double sdf_max = 0;
            double sdf_min = 0;
            // Rewind positions the loaded rows at the first one before its SDF, maximum and
            // minimum are read. With no row all three stay zero and are passed to gratepay as
            // zeros.
            if (sdfObj.LoadByKey(iYear))
            {
                sdfObj.Rewind();
                sdf = sdfObj.SDF;
                sdf_max = sdfObj.SDF_MAX;
                sdf_min = sdfObj.SDF_MIN;
            }

            // Recalculation runs only when CheckTerm returns something other than "NT", "T" or
            // "NA". For those three results the whole transactional block is skipped, yet the
            // connection close, grid refresh and audit below still run.
            if (payObj.CheckTerm(EMPCODE) != "NT" && payObj.CheckTerm(EMPCODE) != "T" && payObj.CheckTerm(EMPCODE) != "NA")
            {

                try
                {
                    // The transaction begins on payObj's connection here, so only objects
                    // constructed from this point on receive it through payObj.TRANSACTIONS. emp,
                    // companyCountry, OtTableObj, paypara1 and sdfObj were built with the earlier
                    // value.
                    payObj.TRANSACTIONS = payObj.CONNECTIONS.BeginTransaction();

                    // SCR is built on the page's own CONNECTIONS and TRANSACTIONS members, not
                    // payObj's. Its formula lookups therefore go through the page connection
                    // rather than the transaction just begun.
                    SCRIPT_MAIN SCR = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

                    _P_HTRX ub = new _P_HTRX(payObj.CONNECTIONS, payObj.TRANSACTIONS);

                    _EMP_ALW emp_alw = new _EMP_ALW(payObj.CONNECTIONS, payObj.TRANSACTIONS);

                    _P_DTRXAW dtrxaw = new _P_DTRXAW(payObj.CONNECTIONS, payObj.TRANSACTIONS);
                    // Both branches issue the same load, keyed by period, cycle, employee and the
                    // trial code.
                    if (TrialMode == true)
                    {
                        dtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, TrialModeCode);
                    }
                    else
                    {
                        dtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, TrialModeCode);
                    }

                    // Marks the run on payObj as an allowance proration and gives it the profile
                    // that applies.
                    payObj.ISPRORATEALLOWANCE = true;
                    payObj.PROFILECODE = PROFILECODE;




                    // init and com take CYCLE before PERIOD, while bassal, fal, gratepay and
                    // otmain take PERIOD before CYCLE; each constructor's argument order must be
                    // kept.
                    INITIALIZATIONS init = new INITIALIZATIONS(EMPCODE.Trim(), CYCLE, PERIOD, payObj.CONNECTIONS, payObj.TRANSACTIONS);
                    COMPUTATIONS com = new COMPUTATIONS(EMPCODE.Trim(), CYCLE, PERIOD, payObj.CONNECTIONS, payObj.TRANSACTIONS);

                    BASICSALARY bassal = new BASICSALARY(EMPCODE.Trim(), PERIOD, CYCLE, payObj.CONNECTIONS, payObj.TRANSACTIONS);
                    FIXEDALLOWANCE fal = new FIXEDALLOWANCE(EMPCODE.Trim(), PERIOD, CYCLE, payObj.CONNECTIONS, payObj.TRANSACTIONS);
                    GROSSRATEPAY gratepay = new GROSSRATEPAY(EMPCODE.Trim(), PERIOD, CYCLE, payObj.CONNECTIONS, payObj.TRANSACTIONS);
                    OVERTIME otmain = new OVERTIME(EMPCODE.Trim(), PERIOD, CYCLE, payObj.CONNECTIONS, payObj.TRANSACTIONS);


                    _E_SETUP0 isCustomerTORMENEX = new _E_SETUP0(payObj.CONNECTIONS, payObj.TRANSACTIONS);
                    _CATEGORY categ = new _CATEGORY(payObj.CONNECTIONS, payObj.TRANSACTIONS);


                    bool bCustomerTORMENEX;
                    // The customer flag is on only when the System setting loads, has a non-null
                    // value, and that value trimmed is "1".
                    if (isCustomerTORMENEX.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") && isCustomerTORMENEX.VALUE != null && isCustomerTORMENEX.VALUE.Trim() == "1")
                    {
                        bCustomerTORMENEX = true;
                    }
                    else
                    {
                        bCustomerTORMENEX = false;
                    }

                    bool b_isXmonth = false;
                    // XMONTH processing needs both the customer flag and the profile's IS_XMONTH
                    // setting; if either is off, b_isXmonth stays false.
                    if (bCustomerTORMENEX == true && ISXMTH == true)
                    {
                        b_isXmonth = true;
                    }
                    else
                    {
                        b_isXmonth = false;
                    }

                    bool b_isEmpInXmonth = false;
                    // The employee counts as an XMONTH employee only when an active category
                    // matching the trimmed category code loads and has IS_XMONTH set.
                    if (categ.LoadByActiveKey(CateG.Trim()))
                    {
                        if (categ.IS_XMONTH == true)
                        {
                            b_isEmpInXmonth = true;
                        }
                        else
                        {
                            b_isEmpInXmonth = false;
                        }
                    }
                    else
                    {
                        b_isEmpInXmonth = false;
                    }

                    isCustomerTORMENEX = null;

                    // The three flags are pushed to every calculator before any calculation call,
                    // so CalculateCrossPeriods, InitializeAll and the later sections all see the
                    // same settings.
                    com.IS_XMONTH = b_isXmonth;
                    com.XMONTH_EMPLOYEE = b_isEmpInXmonth;
                    com.TORMENEX_ENABLED = bCustomerTORMENEX;

                    init.XMONTH_EMPLOYEE = b_isEmpInXmonth;
                    init.IS_XMONTH = b_isXmonth;

                    bassal.XMONTH_EMPLOYEE = b_isEmpInXmonth;
                    bassal.IS_XMONTH = b_isXmonth;

                    fal.IS_XMONTH = b_isXmonth;
                    fal.TORMENEX_ENABLED = bCustomerTORMENEX;
                    fal.XMONTH_EMPLOYEE = b_isEmpInXmonth;
                    fal.PRORATE_ALLW_FMLRX = PRORATEALLOWFMLRX;

                    otmain.IS_XMONTH = b_isXmonth;
                    otmain.XMONTH_EMPLOYEE = b_isEmpInXmonth;
                    otmain.TORMENEX_ENABLED = bCustomerTORMENEX;

                    gratepay.TORMENEX_ENABLED = bCustomerTORMENEX;
                    gratepay.IS_XMONTH = b_isXmonth;
                    gratepay.XMONTH_EMPLOYEE = b_isEmpInXmonth;
                    gratepay.PRORATE_ALLW_FMLRX = PRORATEALLOWFMLRX;

                    // com is shared by init, bassal, fal, gratepay and otmain, and the sections
                    // below read its PERIODSTARTDATE, PERIODMIDDATE and PERIODENDDATE.
                    com.CalculateCrossPeriods();
                    com.HIRE_TERMINATE_PRORATE = HIRETERMINATEPRORATE;
                    com.CODE5 = CODE5;
                    com.CODE6 = CODE6;
                    com.COUNTRY = COUNTRY;
                    init.Com = com;
                    init.lib = lib;
                    init.PAY_GROUP = PG;
                    init.TERMINATION_DATE = TERMINATION_DATE;
                    init.HIRED_DATE = HIRED_DATE;
                    init.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;

                    init.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    init.PAY_TYPE = PAY_TYPE;

                    init.ISSEMIMONTHLYSTAFF = ISSEMIMTH;
                    init.IS_SEMI_MTH = SEMIMTH;
                    init.DOB = DOB;
                    init.MID_MTH_AMT = MIDMTHAMT;
                    init.MID_MTH_PERCENT = MIDMTH_PERCENT;
                    init.HRS_WORK_PERYEAR = HRSWRKPERYR;
                    init.DAY_WORK_PERWEEK = DAYSWORKPERWEEK;
                    init.FUND_INITIAL = FUND_INITIAL;
                    init.IS_CP22A_OLD = ISCP22AOLD;
                    init.FCURR_CODE = FCURRCODE;
                    init.PROFILECODE = PROFILECODE;
                    // InitializeAll must run before the basic-salary section, which copies init's
                    // results into bassal, fal and gratepay. Those results are staff type, working
                    // days per half, hours per day and year, NMONTH, NYEAR, WKDAYVALUE, NWKMONTH
                    // and LASTMTHNDAYS. It reads the first row of the employee data set.
                    init.InitializeAll(false, emp.GetDataSet.Tables[0].Rows[0]);



                    #region BASIC SALARY CALCULATION

                    bassal.PAY_GROUP = PG;
                    bassal.COMPANYCODE = COMPANYCODE;
                    bassal.COMPANY = COMPANYCODE;

                    bassal.PROFILECODE = PROFILECODE;

                    bassal.RELOADBASIC = true;
                    bassal.BATCH_GROUP = BG;
                    bassal.SCRIPT_RUN = false;

                    bassal.TRIAL_RUN = TrialMode;

                    // These period dates from com are replaced further down by init's values,
                    // which are the ones bassal ends up holding.
                    bassal.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    bassal.PERIODMIDDATE = com.PERIODMIDDATE;
                    bassal.PERIODENDDATE = com.PERIODENDDATE;

                    bassal.DOB = DOB;
                    bassal.CATEG = CateG;
                    bassal.DEPT = DeptG;
                    bassal.COSTCENTER = CostCenter;
                    bassal.FCURR_CODE = FCURRCODE;
                    bassal.HIRED_DATE = HIRED_DATE;
                    bassal.TERMINATION_DATE = TERMINATION_DATE;
                    bassal.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                    bassal.HIRE_TERMINATE_PRORATE = HIRETERMINATEPRORATE;
                    bassal.MVC = MVC;
                    bassal.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    bassal.PAY_TYPE = PAY_TYPE;
                    bassal.ISMONTHLYSTAFF = init.ISMONTHLYSTAFF;
                    bassal.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    bassal.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    bassal.HRSWORKPERDAY = init.HRSWORKPERDAY;
                    bassal.HRSWORKPERYEAR = init.HRSWORKPERYEAR;
                    bassal.DAYWORKPERWEEK = init.DAYSWORKPERWEEK;
                    bassal.ISMONTHLYSTAFF = init.ISMONTHLYSTAFF;
                    bassal.ISDAILYSTAFF = init.ISDAILYSTAFF;
                    bassal.ISHOURLYSTAFF = init.ISHOURLYSTAFF;
                    bassal.NMONTH = init.NMONTH;
                    bassal.NYEAR = init.NYEAR;
                    bassal.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    bassal.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    bassal.WKDAYVALUE = init.WKDAYVALUE;
                    bassal.NWKMONTH = init.NWKMONTH;
                    bassal.PERIODSTARTDATE = init.PERIODSTARTDATE;
                    bassal.PERIODMIDDATE = init.PERIODMIDDATE;
                    bassal.PERIODENDDATE = init.PERIODENDDATE;
                    bassal.IS_HIRE_TRMT_PRORATE = HIREPRORATE;
                    bassal.LASTMTHNDAYS = init.LASTMTHNDAYS;
                    bassal.IS_SEMI_MTH = SEMIMTH;
                    bassal.ISSEMIMONTHLYSTAFF = ISSEMIMTH;

                    bassal.MID_MTH_AMT = MIDMTHAMT;
                    bassal.MID_MTH_PERCENT = MIDMTH_PERCENT;
                    bassal.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    bassal.Com = com;
                    bassal.Lib = lib;

                    // Salaries are read from the career records under six keys. The NEW value is
                    // the base for rates and for bassal, OLD becomes the previous salary for
                    // overtime and gross rate, and L2MTH goes to gratepay.
                    double dNewSallary = bassal.GetBasicSalaryFromCareer("NEW");
                    double dOldSallary = bassal.GetBasicSalaryFromCareer("OLD");
                    double dLastSallary = bassal.GetBasicSalaryFromCareer("LAST");
                    double dLast2MthSallary = bassal.GetBasicSalaryFromCareer("L2MTH");
                    double dNew_MVCSallary = bassal.GetBasicSalaryFromCareer("NEW_MVC");
                    double dOld_MVCSallary = bassal.GetBasicSalaryFromCareer("OLD_MVC");

                    double dSallary = dNewSallary;

                    // bassal receives the new salary as both its current and its previous base.
                    bassal.BASESALARY = dSallary;
                    bassal.BASEPREVIOUSSALARY = dSallary;

                    // iAllowWages is the amount later rewritten into the existing BASIC/WAGES
                    // transaction after overtime. tDaysWorkPerMonth is read from bassal after this
                    // call and multiplies the rates for day- and hour-paid staff.
                    double iAllowWages = bassal.GetEmployeeBasic(false, "");
                    double tDaysWorkPerMonth = bassal.DAYSWORKPERMONTH;
                    double tMonthPerYear = bassal.DAYSWORKPERMONTH;
                    // A script value replaces the career salary only when it is nonzero; a formula
                    // returning 0 leaves the career NEW salary in place. The override comes before
                    // the rate calculation, so the daily and hourly rates are built from it.
                    if (INJECTENABLESC == true && SCR.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dSallary = SCR.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                        dNewSallary = SCR.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                    }

                    // calculate daily, hourly rates first, then update P_Dtrx
                    double dtmpDailyRate = com.GetEmployeeDailyRate(dNewSallary, init.HRSWORKPERDAY, init.WKDAYVALUE, init.NWKMONTH, init.WORKDAYFIRSTHALF, init.WORKDAYSECONDHALF, init.LASTMTHNDAYS, init.DAYSWORKPERWEEK, init.HRSWORKPERYEAR);
                    // The hourly rate is built from the same, possibly overridden, salary, the
                    // BASIC code, months per year, yearly and daily hours, and init's
                    // ALLOWANCESUBNPL.
                    double dtmpHourlyRate = com.GetEmployeeHourlyRate(dNewSallary, "BASIC", (double)init.MONTHPERYEAR, init.HRSWORKPERYEAR, init.HRSWORKPERDAY, init.ALLOWANCESUBNPL);

                    // added sc formula for hourly and daily rates
                    if (INJECTENABLESC == true && SCR.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dtmpDailyRate = SCR.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE);
                    }
                    if (INJECTENABLESC == true && SCR.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dtmpHourlyRate = SCR.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE);
                    }

                    // The first letter of PAY_TYPE picks the BASIC amount. "D" gives days × daily
                    // rate, e.g. 26 × 50.00 = 1300.00, and "H" gives the same days count × hourly
                    // rate. "S" keeps dSallary as the career or script salary, while an empty
                    // PAY_TYPE or any other letter writes no BASIC wage here. Each write carries
                    // "SGD" as both currencies, the two rates, the days count, the trial flag and
                    // BG.
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D")
                    {
                        dSallary = tDaysWorkPerMonth * dtmpDailyRate; // period total salary = day calculation
                        com.UpdateWages(PERIOD,CYCLE, EMPCODE, "BASIC",0,dSallary, 0,DeptG,CostCenter,CateG,COMPANYCODE,"",""
                        ,"SGD","SGD",0,0,0,0,0,"","",0,0
                        ,dtmpHourlyRate,dtmpDailyRate,0,0,0,0
                        ,tDaysWorkPerMonth,TrialMode,BG);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H")
                    {
                        dSallary = tDaysWorkPerMonth * dtmpHourlyRate; // period total salary = hour calculation
                        // bassal.DEPT, COSTCENTER, CATEG and COMPANY were set from the same locals
                        // the "D" branch passes, so all three branches write the same organisation
                        // codes.
                        com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, dSallary, 0, bassal.DEPT, bassal.COSTCENTER, bassal.CATEG, bassal.COMPANY, "", ""
                          , "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0
                          , dtmpHourlyRate, dtmpDailyRate, 0, 0, 0, 0
                          , tDaysWorkPerMonth, TrialMode, BG);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S")
                    {
                        com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, dSallary, 0, bassal.DEPT, bassal.COSTCENTER, bassal.CATEG, bassal.COMPANY, "", ""
                            , "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0
                            , dtmpHourlyRate, dtmpDailyRate, 0, 0, 0, 0
                            , tDaysWorkPerMonth, TrialMode, BG);
                    }

                    // Stored after the wage write, so bassal holds the final, possibly
                    // script-overridden rates.
                    bassal.DAILYRATE = dtmpDailyRate;
                    bassal.HOURLYRATE = dtmpHourlyRate;

                    // otmain and gratepay get the career NEW and OLD salaries, not any script
                    // override of BASIC.
                    otmain.BASESALARY = dNewSallary;
                    otmain.BASEPREVIOUSSALARY = dOldSallary;
                    otmain.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    gratepay.BASESALARY = dNewSallary;
                    gratepay.BASEPREVIOUSSALARY = dOldSallary;
                    gratepay.LAST2MTHSALARY = dLast2MthSallary;
                    gratepay.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    // The script object is dropped here; later sections pick up script behaviour
                    // through the SCRIPT_RUN flag set from INJECTENABLESC.
                    SCR = null;
                    #endregion END BASIC SALARY CALCULATION

                    #region FIXED ALLOWANCE PROCESSING

                    fal.BATCH_GROUP = BG;
                    fal.SCRIPT_RUN = INJECTENABLESC;
                    fal.TRIAL_RUN = TrialMode;
                    fal.RELOADBASIC = true;
                    fal.COSTCENTER = CostCenter;
                    fal.CATEGORY = CateG;
                    fal.DEPARTMENT = DeptG;
                    fal.FCURR_CODE = FCURRCODE;
                    fal.PROFILECODE = PROFILECODE;
                    fal.COMPANY = COMPANYCODE;
                    fal.COMPANYCODE = COMPANYCODE;
                    fal.Com = com;
                    fal.TERMINATION_DATE = TERMINATION_DATE;
                    fal.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    fal.PERIODMIDDATE = com.PERIODMIDDATE;
                    fal.PERIODENDDATE = com.PERIODENDDATE;
                    fal.POINT_AMT = Point_AMT;
                    fal.SVS_PERCENT = SVSPER;
                    fal.SVS_PERIOD = SVSPERIOD;
                    fal.SERVICE_CODE = SERVICECODE;
                    fal.SERVICE_POINT = SERVICEPOINT;
                    fal.PAY_GROUP = PG;
                    fal.SVS_PERIOD = SVSPERIOD;
                    fal.POINT_AMT = Point_AMT;
                    fal.SVS_PERCENT = SVSPER;
                    fal.NK_NO = ""; //svs_nk_no
                    fal.RFUND_CODE1 = "";
                    fal.RFUND_CODE2 = "";
                    fal.COMPANYCODE = COMPANYCODE;
                    fal.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    fal.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    fal.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    fal.ISMONTHLYSTAFF = init.ISMONTHLYSTAFF;
                    fal.CP38_CODE = CP38_CODE;
                    fal.PRORATE_ALLW_FMLR = PRORATEALLOWFMLR;
                    // The pay transaction is generated with the current CheckTerm result, which at
                    // this point is none of "NT", "T" or "NA". Service points are inserted
                    // afterwards.
                    fal.GeneratePayTransaction("", payObj.CheckTerm(EMPCODE));
                    fal.InsertServicePoint(false);

                    #endregion  END FIXED ALLOWANCE PROCESSING

                    #region calculate rates
                    // gratepay is configured with profile settings, SDF values, the overtime table
                    // and init's day counts before its allowance group recalculation. Its CTYPE is
                    // empty whatever the casual-labour setting.
                    gratepay.BATCH_GROUP = BG;
                    gratepay.RELOADBASIC = true;
                    gratepay.SCRIPT_RUN = INJECTENABLESC;
                    gratepay.TRIAL_RUN = TrialMode;
                    gratepay.Com = com;
                    gratepay.lib = lib;
                    gratepay.PAY_GROUP = PG.Trim();
                    gratepay.TERMINATION_DATE = TERMINATION_DATE;
                    gratepay.HIRED_DATE = HIRED_DATE;

                    gratepay.IS_SEMI_MTH = SEMIMTH.Trim();
                    gratepay.PAY_TYPE = PAY_TYPE.Trim();
                    gratepay.ISSEMIMONTHLYSTAFF = SEMIMTH.Trim() == "T";
                    gratepay.HRSWORKPERYEAR = HRSWRKPERYR;
                    gratepay.SERVICE_CODE = SERVICECODE.Trim();
                    gratepay.TOTAL_SERVAMT = TOTAL_SERVAMT;
                    gratepay.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
                    gratepay.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE.Trim();
                    gratepay.CLASSIFICATION_CODE = CLASSIFICATIONCODE.Trim();
                    gratepay.SERVICE_POINT = SERVICEPOINT;
                    gratepay.POINT_AMT = Point_AMT;
                    gratepay.COMPANYCODE = COMPANYCODE.Trim();
                    gratepay.PROFILECODE = PROFILECODE.Trim();
                    gratepay.SHF_AVG_MTH = SHFAVGMTH;
                    gratepay.CODE1 = CODE1.Trim();
                    gratepay.OT_CEILING_BASIC = OTCLBASIC.Trim();
                    gratepay.OT_CEILING_MAX = OTCLMAX;
                    gratepay.OT_CEILING_MIN = OTCLMIN;
                    gratepay.SDF = sdf;
                    gratepay.SDF_MAX = sdf_max;
                    gratepay.SDF_MIN = sdf_min;
                    gratepay.HRSWORKPERDAY = init.HRSWORKPERDAY;
                    gratepay.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    gratepay.PERIODMIDDATE = com.PERIODMIDDATE;
                    gratepay.PERIODENDDATE = com.PERIODENDDATE;
                    gratepay.CATEGORY = CateG;
                    gratepay.COMPANYOTTABLE = companyOtTable;
                    gratepay.COSTCENTER = CostCenter;
                    gratepay.CP38_CODE = CP38_CODE;
                    gratepay.CTYPE = "";
                    gratepay.DEPARTMENT = DeptG;
                    gratepay.FCURR_CODE = FCURRCODE;
                    gratepay.IS_FIX_GRP = ISFIXGRP;
                    gratepay.IS_FIX_NPL = ISFIXNPL;
                    gratepay.IS_PREMIUM_GRP = ISPREMIUMGRP;
                    gratepay.PRORATE_ALLW_FMLR = PRORATEALLOWFMLR;
                    gratepay.RESTDAY_FUND = RESTDAYFUND;
                    gratepay.RESTDAY_NPL = RESTDAYNPL;
                    gratepay.RESTDAY_OT = RESTDAYOT;
                    gratepay.WKDAYVALUE = init.WKDAYVALUE;
                    gratepay.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    gratepay.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    gratepay.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    gratepay.COUNTRY = COUNTRY;

                    // Retrieve allowances from group id for recalculation
                    gratepay.Recalc_Allw_GRP();
                    #endregion
                    #region OVERTIME PROCESSING
                    otmain.COUNTRY = COUNTRY;
                    otmain.RELOADBASIC = true;
                    otmain.SCRIPT_RUN = INJECTENABLESC;
                    otmain.TRIAL_RUN = TrialMode;
                    otmain.BATCH_GROUP = BG;
                    // com is pointed at payObj's current transaction before it is handed to
                    // otmain.
                    com.TRANSACTIONS = payObj.TRANSACTIONS;
                    otmain.Com = com;
                    otmain.COMPANYOTTABLE = companyOtTable;
                    otmain.lib = lib;
                    otmain.PROFILECODE = PROFILECODE;
                    otmain.PAY_GROUP = PG;
                    otmain.TERMINATION_DATE = TERMINATION_DATE;
                    otmain.ISSEMIMONTHLYSTAFF = ISSEMIMTH;
                    otmain.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    otmain.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                    otmain.PAY_TYPE = PAY_TYPE;
                    otmain.ISSEMIMONTHLYSTAFF = ISSEMIMTH;
                    otmain.HIRED_DATE = HIRED_DATE;


                    otmain.CLASSIFICATION_CODE = CLASSIFICATIONCODE;
                    otmain.SERVICE_POINT = SERVICEPOINT;
                    otmain.POINT_AMT = Point_AMT;
                    otmain.COMPANYCODE = COMPANYCODE;
                    otmain.PROFILECODE = PROFILECODE;
                    otmain.DEPARTMENT = DeptG;
                    otmain.COSTCENTER = CostCenter;
                    otmain.FCURR_CODE = FCURRCODE;
                    otmain.CATEGORY = CateG;
                    otmain.CS_CODE1 = CODE1.Trim();
                    otmain.CS_OT_CEILING_MAX = OTCLMAX;
                    otmain.CS_OT_CEILING_MIN = OTCLMIN;
                    otmain.CS_OT_CEILING_BASIC = OTCLBASIC;
                    otmain.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    otmain.PERIODMIDDATE = com.PERIODMIDDATE;
                    otmain.PERIODENDDATE = com.PERIODENDDATE;
                    otmain.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    // CalPreOT runs only after the fixed-allowance and gross-rate steps, inside
                    // the same transaction. The BASIC/WAGES row loaded next is always the
                    // non-trial one ('F'), whatever TrialMode is.
                    otmain.CalPreOT("C");

                    // When recalculating including computation, update d_htrx/p_htrx
                    ub.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", "WAGES", 'F');
                    // For salary ("S") staff, the BASIC row is rewritten only when there is no
                    // session token or the token's SIsWageHIde is not "Y". For every other pay
                    // type it is rewritten whenever the row exists.
                    if (emp != null && !string.IsNullOrEmpty(emp.PAY_TYPE) && emp.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        if (Session["EPayrollToken"] == null || ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde != "Y")
                        {
                            // The rewrite keeps the stored row's number, employer amount,
                            // organisation codes, currencies, rates, days, hours and amounts. It
                            // replaces the amount with iAllowWages, the CPF reference with the
                            // page's EMPLOYER_CPF_REF and the days with bassal's count, and writes
                            // a non-trial flag.
                            if (ub != null && ub.RowCount > 0)
                            {
                                ub.Rewind();
                                com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                    ub.NO, iAllowWages, ub.AMT_ER, ub.DEPARTMENT, ub.COSTCENTER, ub.CATEGORY, ub.COMPANY,
                                    EMPLOYER_CPF_REF, ub.CPFTYPE,
                                    ub.SCURR_CODE, ub.FCURR_CODE, ub.EXCHANGE_RATE, ub.FAMOUNT_EE, ub.FAMOUNT_ER, ub.RATE, 
                                    ub.FACTOR, ub.OT_TYPE, ub.DESCR,
                                    ub.DAY, ub.HOUR, ub.HOURLYRATE, ub.DAILYRATE, ub.DAILYAMT, ub.HOURLYAMT, ub.CV_AMT_EE, ub.CV_AMT_ER,
                                    tDaysWorkPerMonth, false, BG);
                            }
                        }
                    }
                    else
                    {
                        // Same rewrite as for salary staff, without the wage-hiding check.
                        if (ub != null && ub.RowCount > 0)
                        {
                            ub.Rewind();
                            com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                    ub.NO, iAllowWages, ub.AMT_ER, ub.DEPARTMENT, ub.COSTCENTER, ub.CATEGORY, ub.COMPANY,
                                    EMPLOYER_CPF_REF, ub.CPFTYPE,
                                    ub.SCURR_CODE, ub.FCURR_CODE, ub.EXCHANGE_RATE, ub.FAMOUNT_EE, ub.FAMOUNT_ER, ub.RATE, 
                                    ub.FACTOR,ub.OT_TYPE, ub.DESCR,
                                    ub.DAY, ub.HOUR, ub.HOURLYRATE, ub.DAILYRATE, ub.DAILYAMT, ub.HOURLYAMT, ub.CV_AMT_EE, ub.CV_AMT_ER,
                                    tDaysWorkPerMonth, false, BG);
                        }
                    }

                    #endregion  END OVERTIME PROCESSING

                   // The commit ends the recalculation transaction; the engine calls below run
                   // after it, so their work is not part of that transaction.
                   payObj.TRANSACTIONS.Commit();

                    // The run flags, casual type, trial flag, batch group and country are set
                    // again before processing. The country here is the local value, which replaces
                    // any "SINGAPORE" fallback set earlier.
                    payObj.RELOADBASIC = true;
                    payObj.RECALC = false;
                    payObj.IS_PROCESS = false;
                    if (EPayrollSession.CasualLabourSystem == "1")
                    {
                        payObj.CTYPE = "CASUAL";
                    }
                    else
                    {
                        payObj.CTYPE = "";
                    }
                    payObj.TRIAL_RUN = TrialMode;
                    payObj.BATCH_GROUP = BG;
                    payObj.COUNTRY = COUNTRY;
                    payObj.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    // CYCLE "B" runs ProcessBonus with BONUSTRIAL in trial mode or BONUS
                    // otherwise, and "S" runs Process with SPECIAL. Any other cycle runs Process
                    // with the CASUAL or empty type set just above.
                    if (CYCLE.Trim() == "B" && TrialModeCode == 'T')
                    {
                        payObj.CTYPE = "BONUSTRIAL";
                        payObj.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "B")
                    {
                        payObj.CTYPE = "BONUS";
                        payObj.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {
                        payObj.CTYPE = "SPECIAL";
                        payObj.Process(EMPCODE);
                    }
                    else
                    {
                        payObj.Process(EMPCODE);
                    }

                    // When both payObj.SCRIPT_RUN and the page's SCRIPT_EMP_RUN are true, the same
                    // cycle selection runs a second time.
                    if (payObj.SCRIPT_RUN && SCRIPT_EMP_RUN)
                    {
                        if (CYCLE.Trim() == "B" && TrialModeCode == 'T')
                        {
                            payObj.CTYPE = "BONUSTRIAL";
                            payObj.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "B")
                        {
                            payObj.CTYPE = "BONUS";
                            payObj.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "S")
                        {
                            payObj.CTYPE = "SPECIAL";
                            payObj.Process(EMPCODE);
                        }
                        else
                        {
                            payObj.Process(EMPCODE);
                        }
                    }

                }
                catch (Exception ex)

                {
                    // The error is logged through a separate PayrollRunAdapter opened just for
                    // this entry, under the source "PAYDETAIL.ASPX.CS" and the action "PROCESS".
                    string errorMessage = ex.Message.ToString();
                    PayrollRunObj = new PayrollRunAdapter();
                    PayrollRunObj.OpenDB();
                    PayrollRunObj.LogThis(errorMessage, 0, "PAYDETAIL.ASPX.CS", PERIOD, CYCLE, "", "PROCESS");
                    PayrollRunObj.CloseDB();
                    payObj.TRANSACTIONS.Rollback();
                    // sSaveMessage gets the message with newlines stripped and "... " appended.
                    // The method then carries on with the close, refresh and audit steps.
                    sSaveMessage = errorMessage.Trim().Replace("\n", "") + "... ";
                }
            }

            // Closed on every path, whether processing ran, was skipped by CheckTerm or failed.
            payObj.CONNECTIONS.Close();


            #region CHECKS TO BE DONE AFTER RESET

            // An existing RunObj is reused, otherwise a new adapter is created; either way it is
            // then wired to the page's fresh connection and transaction.
            RunObj = RunObj ?? new PayrollRunAdapter();

            NewConnection(true);
            RunObj.CONNECTIONS = this.CONNECTIONS;
            RunObj.DB.dbConn = this.CONNECTIONS;
            RunObj.DB.dbTrans = this.TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;


            //check if setting is turbo for this employee only
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true);
            }

            RunObj.DB.TransCommit();
            EndConnection();

            #endregion CHECKS TO BE DONE AFTER RESET

            // A second connection is opened for the display refresh and the audit record. Both are
            // written on every path, including when processing was skipped or failed.
            NewConnection(false);
            InitializeGrid();
            Refresh(); // resetAllw
            auditmain = new AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
            // The audit entry records P_HTRX, the user, the current time, the employee, period and
            // cycle, with fixed PRORATE labels.
            auditmain.Generate("P_HTRX", "PRORATE MODIFY PAY BONUS", "", "", UserID, DateTime.Now, EMPCODE, "PRORATE", "PRORATE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY BONUS", PERIOD, CYCLE);
            auditmain = null;
            // Clears the row-editing session flag before the display is refreshed.
            Session["bRowEditing"] = false;
            RefreshDisplay();
            EndConnection();
            // The new-allowance button is re-enabled only after the display refresh and connection
            // end have finished.
            btnNewAllow.Enabled = true;
            payObj = null;

            


        } // end run_prorateindo
        #endregion Prorate IndoWorker

    }
}
