/*
 * Recomputes one employee's pay for the page's period and cycle. First it reads the employee, the
 * company-country profile and that profile's overtime and payroll parameters. Then, in a single
 * database transaction, it rebuilds basic salary, prorated allowances, gross-rate items, no-pay
 * leave and claims overtime, and commits. After that it reruns the main payroll or bonus process.
 * Every calculator shares payroll_Main's connection and transaction, and main_com as Com.
 * InitializeAll must run before its results are copied into the basic, allowance and gross
 * calculators. Afterwards a second connection optionally pushes results through the turbo hook,
 * then the grid is reloaded and an audit row is written.
 */
#region
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Configuration;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.Web.Controls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;
using Lorrerex.eSolution.ePayroll.Reports;
#endregion
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region "Procedures and Functions"
        /// <summary>
        /// The run only goes ahead when CheckTerm for EMPCODE returns none of "NT", "T" or "NA".
        /// The grid refresh and audit record happen in every case. Errors inside the run are caught
        /// and logged, and the message is surfaced through sSaveMessage instead of being rethrown.
        /// </summary>
        protected void Run_Prorate()
        {

            // sBatch stays "DEFAULT" unless the batch textbox holds non-blank text. The other
            // locals keep these defaults when the employee or profile lookups below find nothing,
            // and are then passed to the calculators as they are.
            string sBatch = "DEFAULT", sPayGrp = "", sCostCentre = "", sCateg = "", dept = "", fcurr_code = "";
            double dPointAmt = 0, dSVSPercent = 0;
            string sSVSPeriod = "", sServCode = "", sCompCode = "", sClassGrp = "", sFArules = "";
            double dServPoints = 0;
            string sFund = "";
            bool sIsMole = false;
            string sIsSemiMth = "F";
            double dMidMthAmt = 0, dMidMthPercent = 0;
            string sFundInitial = "";
            string sProfileCode = "";
            // dDaysWorkedPeriod first takes the employee's DAY_WORK_PERWEEK. It is later
            // overwritten, along with dHrsWorkedPeriod, by main_basic.DAYSWORKPERMONTH after
            // GetEmployeeBasic runs.
            double dHrsWorkedPeriod, dDaysWorkedPeriod = 0;
            int nShfAvg = 0;
            double dOTCeilingMax = 0, ot_ceiling_min = 0;
            string sCS_OT_CeilingBasic = "";
            double dSDF=0, dSDFMax=0, dSDFMin=0;
            bool TrialMode = false;
            char cTrial_Mode = 'F';
            double dTotalServeAmt = 0;
            // The 1900-01-01 dates are placeholders that remain in force only when the employee
            // record is not loaded.
            DateTime empDOB = DateTime.Parse("01/01/1900");
            DateTime empHireDate = DateTime.Parse("01/01/1900");
            DateTime empTerminationDate = DateTime.Parse("01/01/1900");
            string is_cp22a_old = "";
            bool enableSCInject = false;
            string sCode4 = "";
            string sNKNo = "", sRFundCode1 = "", sRFundCode2 = "";
            double dCrMvc = 0, dPrMvc = 0;
            string IS_HIRE_TRMT_PRORATE = "";
            string HIRE_TERMINATE_PRORATE = "";
            string sMVC = "";
            // These profile-level switches come from the PAYPARA1 row and remain empty strings
            // when no row matches the profile code.
            string CP38_CODE = "", IS_FIX_GRP = "", IS_FIX_NPL = "", IS_PREMIUM_GRP = "", PRORATE_ALLW_FMLR = "";
            string RESTDAY_FUND = "", RESTDAY_NPL = "", RESTDAY_OT = "";
            string CODE5 = "", CODE6 = "";
            string PRORATE_ALLW_FMLRX = "";
            bool XMonth = false;
            Library lib = new Library();

            // Only the first character of the selected value counts. 'T' gives a trial run, and
            // any other character is normalised to 'F'. For example, a value of "True" gives 'T',
            // while "Yes" gives 'F'.
            if (ddlTrialMode.SelectedValue != null)
            {
                cTrial_Mode = ddlTrialMode.SelectedValue[0];
                TrialMode = cTrial_Mode == 'T';
                if (TrialMode == true) cTrial_Mode = 'T'; else cTrial_Mode = 'F';
            }

            if (txtBatch != null)
            {
                if (txtBatch.Text.Trim() != "")
                {
                    sBatch = txtBatch.Text;
                }
            }

            // payroll_Main owns the connection and transaction. Every table adapter and calculator
            // below is built from payroll_Main.CONNECTIONS and payroll_Main.TRANSACTIONS, so they
            // all read and write through the same session.
            PAYROLL_MAIN payroll_Main = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            payroll_Main.ISENCRYPT = EPayrollSession.IsEncrypt;

            //--- additional
            payroll_Main.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            payroll_Main.IsCurrencyPO = EPayrollSession.IsCurrencyPO; 

            // This gives countryCode its first value from the session token. The block below
            // assigns it again and sets payroll_Main.COUNTRY only when the token's Country is
            // non-null and non-empty; otherwise COUNTRY is set to an empty string.
            string countryCode = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Country;
            // These three flags and the CTYPE choice are applied again after the commit, so the
            // later Process or ProcessBonus call sees the same settings.
            payroll_Main.RELOADBASIC = true;
            payroll_Main.RECALC = false;
            payroll_Main.IS_PROCESS = false;
            //-- casual
            if (EPayrollSession.CasualLabourSystem == "1") //1=On, 2=Off (Default), It doesn't require to restart application after changing the settings
            {
                //Gernerate wage of casual if its on.
                payroll_Main.CTYPE = "CASUAL";
            }
            else
            {  //Normal Generation wihtout calculate the Casual.
                // CTYPE is "CASUAL" only when the casual labour setting is exactly "1". Any other
                // value leaves it empty.
                payroll_Main.CTYPE = "";
            }
            payroll_Main.TRIAL_RUN = TrialMode;
            payroll_Main.BATCH_GROUP = sBatch;
            payroll_Main.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            payroll_Main.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            payroll_Main.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
			payroll_Main.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            payroll_Main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            //-- Set country
            if (HttpContext.Current.Session["EPayrollToken"] != null &&
            ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" &&
            ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                countryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                payroll_Main.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                payroll_Main.COUNTRY = "";
            }

            _EMPLOYEE employee;
            // Employee fields are copied only when the key loads and PAY_GROUP is non-null.
            // Otherwise the defaults declared above are used for the whole run.
            employee = new _EMPLOYEE(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);

            if (employee.LoadByKey(EMPCODE))
            {
                if (employee.PAY_GROUP != null)
                {
                    sPayGrp = employee.PAY_GROUP;
                    sCostCentre = employee.COST_CENTRE_CODE;
                    dept = employee.DEPARTMENT_CODE;
                    sCateg = employee.CATEGORY_CODE;
                    fcurr_code = employee.FCURR_CODE;
                    dPointAmt = employee.POINT_AMT;
                    dSVSPercent = employee.SVS_PERCENT;
                    sSVSPeriod = employee.SVS_PERIOD;
                    sServCode = employee.SERVICE_CODE;
                    dServPoints = employee.SERVICE_POINT;
                    sCompCode = employee.COMPANYCODE;
                    sClassGrp = employee.CLASSIFICATION_CODE;
                    sFArules = employee.DAYRATE_FMLR_CODE;
                    dDaysWorkedPeriod = employee.DAY_WORK_PERWEEK;
                    sFund = employee.NPLRATE_FMLR_CODE;
                    // sIsMole is true when IS_SEMI_MTH trims and upper-cases to "T", while
                    // sIsSemiMth keeps the raw value. The two are passed to different properties
                    // of the calculators.
                    sIsMole = employee.IS_SEMI_MTH.Trim().ToUpper() == "T";
                    sIsSemiMth = employee.IS_SEMI_MTH;
                    dMidMthAmt = employee.MID_MTH_AMT;
                    dMidMthPercent = employee.MID_MTH_PERCENT;
                    sFundInitial = employee.FUND_INITIAL;
                    is_cp22a_old = employee.IS_CP22A_OLD;
                    dTotalServeAmt = employee.TOTAL_SERVAMT;
                    empDOB = employee.DOB;
                    empHireDate = employee.HIRED_DATE;
                    empTerminationDate = employee.TERMINATION_DATE;
                    dMidMthAmt = employee.MID_MTH_AMT;
                    dMidMthPercent = employee.MID_MTH_PERCENT;
                    // EMPLOYER_CPF_REF is a page member rather than a local. It is set here and
                    // later handed to the basic, OT, gross and allowance calculators, and also
                    // used in the final BASIC wage rewrite.
                    EMPLOYER_CPF_REF = employee.EMPLOYER_CPF_REF;
                    sCateg = employee.CATEGORY_CODE;
                }
            }


            _COMPANIES_COUNTRIES compCountry;
            compCountry = new _COMPANIES_COUNTRIES(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
            // The profile code is keyed by company and country. If no row matches, sProfileCode
            // stays empty, which skips the OT table load and makes the PAYPARA1 lookup use an
            // empty key.
            if (compCountry.LoadByKey(sCompCode, countryCode))
            {
                sProfileCode = compCountry.PROFILECODE.Trim();
            }

            //claims     
            _PPARA_OT pparaOT;
            // This table stays an empty DataTable when there is no profile code or LoadAll fails.
            // Either way it is passed to both the gross and OT calculators as COMPANYOTTABLE.
            DataTable companyOTTable = new DataTable();
            pparaOT = new _PPARA_OT(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
            if ((sProfileCode != null) && (sProfileCode.Trim() != ""))
            {
                if (pparaOT.LoadAll(sProfileCode.Trim()) == true)
                {
                    companyOTTable = pparaOT.GetDataSet.Tables[0];
                }
            }

            _PAYPARA1 ppara1;
            ppara1 = new _PAYPARA1(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);


            double dHrsWorkYear = 0;
            if (ppara1.LoadByKey(sProfileCode) == true)
            {
                dHrsWorkYear = ppara1.HRS_WRK_PERYR;
                nShfAvg = ppara1.SHF_AVG_MTH;
                sCode4 = ppara1.CODE1;
                sCS_OT_CeilingBasic = ppara1.OT_CEILING_BASIC;
                dOTCeilingMax = ppara1.OT_CEILING_MAX;
                ot_ceiling_min = ppara1.OT_CEILING_MIN;
                // ENABLE_SC_INJECT must trim to exactly "T". This flag decides whether script
                // formulas can override basic, daily and hourly rates, and it becomes SCRIPT_RUN
                // for the allowance, gross and OT calculators.
                enableSCInject = ppara1.ENABLE_SC_INJECT.Trim() == "T";


                IS_HIRE_TRMT_PRORATE = ppara1.IS_HIRE_TRMT_PRORATE;
                HIRE_TERMINATE_PRORATE = ppara1.HIRE_TERMINATE_PRORATE;
                sMVC = ppara1.MVC;

                string SUBJECT_NPL = ppara1.SUBJECT_NPL;
                CP38_CODE = ppara1.CP38_CODE;
                IS_FIX_GRP = ppara1.IS_FIX_GRP;
                IS_FIX_NPL = ppara1.IS_FIX_NPL;
                IS_PREMIUM_GRP = ppara1.IS_PREMIUM_GRP;
                PRORATE_ALLW_FMLR = ppara1.PRORATE_ALLW_FMLR;
                RESTDAY_FUND = ppara1.RESTDAY_FUND;
                RESTDAY_NPL = ppara1.RESTDAY_NPL;
                RESTDAY_OT = ppara1.RESTDAY_OT;
                CODE5 = ppara1.CODE5;
                CODE6 = ppara1.CODE6;
                // XMonth only has an effect when combined with the Tormenex system setting below,
                // which together form customTormenexXmonth.
                XMonth = Convert.ToBoolean(ppara1.IS_XMONTH);

                // PRORATE_ALLW_FMLRX is trimmed and then given to both the allowance and gross
                // calculators.
                PRORATE_ALLW_FMLRX = ppara1.PRORATE_ALLW_FMLRX.Trim();
                string sSB_CONTRIBUTION = ppara1.ENABLE_CFUND == null ? string.Empty : ppara1.ENABLE_CFUND.Trim();

            }

            _SDF sSDF;
            sSDF = new _SDF(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
            int nPeriod;
            // 1900 is the fallback SDF key used when PERIOD is not an integer string. A numeric
            // PERIOD is converted and used directly as the SDF key.
            nPeriod = 1900;

            if (lib.isNumeric(PERIOD, NumberStyles.Integer))
            {
                nPeriod = Convert.ToInt32(PERIOD);
            }
            // Rewind positions the adapter on its first row before the SDF rate and its bounds are
            // read. When no row exists, all three stay 0 for the gross calculation.
            if (sSDF.LoadByKey(nPeriod))
            {
                sSDF.Rewind();
                dSDF = sSDF.SDF;
                dSDFMax = sSDF.SDF_MAX;
                dSDFMin = sSDF.SDF_MIN;
            }

            // CheckTerm is evaluated three times here with the same employee. When it returns
            // "NT", "T" or "NA", the whole calculation and commit are skipped, but the refresh and
            // audit below still run.
            if (payroll_Main.CheckTerm(EMPCODE) != "NT" && payroll_Main.CheckTerm(EMPCODE) != "T" && payroll_Main.CheckTerm(EMPCODE) != "NA")
            {

                #region "TURBO"
                // bCommitted stops the catch block from rolling back after Commit has succeeded.
                // Exceptions can still arise later in Process or ProcessBonus, and calling
                // Rollback on an already committed ADO.NET transaction would throw.
                bool bCommitted = false;
                try
                {
                    // The transaction must be started before the adapters are built, because each
                    // one captures payroll_Main.TRANSACTIONS at construction time.
                    payroll_Main.TRANSACTIONS = payroll_Main.CONNECTIONS.BeginTransaction();
                    // script_Main is built from the page's own CONNECTIONS and TRANSACTIONS rather
                    // than payroll_Main's. It is only used for the formula lookups below.
                    SCRIPT_MAIN script_Main = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
                    _P_HTRX P_HTRX = new _P_HTRX(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    _EMP_ALW empAllow = new _EMP_ALW(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    _P_DTRXAW P_DTRXAW = new _P_DTRXAW(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);


                    // This loads the employee's existing allowance detail rows for this period,
                    // cycle and trial flag. Both branches pass cTrial_Mode, so the trial state
                    // selects the rows either way.
                    if (TrialMode == false)
                    {
                        P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, cTrial_Mode);
                    }
                    else
                    {
                        P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, cTrial_Mode);
                    }



                    // ISPRORATEALLOWANCE marks this run of payroll_Main as a prorate run, and
                    // PROFILECODE ties it to the profile found above.
                    payroll_Main.ISPRORATEALLOWANCE = true;
                    payroll_Main.PROFILECODE = sProfileCode;
                    double BasicSalary, grossAmt, dPreviousBasic, dBasic, dDailyRate, dHourlyRate = 0, dBasicSub;

                    // The argument order differs between constructors. INITIALIZATIONS and
                    // COMPUTATIONS take (CYCLE, PERIOD), while BASICSALARY, FIXEDALLOWANCE,
                    // GROSSRATEPAY and OVERTIME take (PERIOD, CYCLE).
                    INITIALIZATIONS main_init = new INITIALIZATIONS(EMPCODE.Trim(), CYCLE, PERIOD, payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    COMPUTATIONS main_com = new COMPUTATIONS(EMPCODE.Trim(), CYCLE, PERIOD, payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    BASICSALARY main_basic = new BASICSALARY(EMPCODE.Trim(), PERIOD, CYCLE, payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    FIXEDALLOWANCE main_allow = new FIXEDALLOWANCE(EMPCODE.Trim(), PERIOD, CYCLE, payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    GROSSRATEPAY main_gross = new GROSSRATEPAY(EMPCODE.Trim(), PERIOD, CYCLE, payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    OVERTIME main_ot = new OVERTIME(EMPCODE.Trim(), PERIOD, CYCLE, payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);

                    _E_SETUP0 _esetup;
                    _esetup = new _E_SETUP0(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);

                    //Handling Custom TORMENEX
                    _CATEGORY _category;
                    _category = new _CATEGORY(payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                    bool enableTormenex;
                    // The Tormenex customisation is on only when the System setting is exactly "1".
                    if (_esetup.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") && _esetup.VALUE != null && _esetup.VALUE.Trim() == "1")
                    {
                        enableTormenex = true;
                    }
                    else
                    {
                        enableTormenex = false;
                    }
                    // iscustomTormeNexFalse carries the category's X-month flag, and
                    // customTormenexXmonth carries the system-plus-profile flag. Both are pushed
                    // into each calculator below.
                    bool iscustomTormeNexFalse; bool customTormenexXmonth;
                    // The X-month handling passed to the calculators needs both the Tormenex
                    // setting and the profile's IS_XMONTH flag.
                    if (enableTormenex && XMonth)
                    {
                        customTormenexXmonth = true;
                    }
                    else
                    {
                        customTormenexXmonth = false;
                    }

                    // This flag is per employee and comes from the active category. It is set
                    // independently of enableTormenex.
                    if (_category.LoadByActiveKey(sCateg.Trim()) && _category.IS_XMONTH == true)
                    {
                        iscustomTormeNexFalse = true;
                    }
                    else
                    {
                        iscustomTormeNexFalse = false;
                    }


                    // A customid setting of exactly "$WKDAY" is passed on only to the basic salary
                    // calculator. Other values leave CUSTOMID unset.
                    if (_esetup.LoadByKey("ePayroll", "customid") && _esetup.VALUE != null && _esetup.VALUE.Trim() == "$WKDAY")
                    {
                        main_basic.CUSTOMID = "$WKDAY";
                    }


                    // The setup adapter is released once both system settings have been read.
                    _esetup = null;

                    // The init and basic calculators receive only the two X-month flags.
                    // COMPUTATIONS, the allowance, OT and gross calculators also receive
                    // TORMENEX_ENABLED.
                    main_com.IS_XMONTH = customTormenexXmonth;
                    main_com.XMONTH_EMPLOYEE = iscustomTormeNexFalse;
                    main_com.TORMENEX_ENABLED = enableTormenex;

                    main_init.XMONTH_EMPLOYEE = iscustomTormeNexFalse;
                    main_init.IS_XMONTH = customTormenexXmonth;

                    main_basic.XMONTH_EMPLOYEE = iscustomTormeNexFalse;
                    main_basic.IS_XMONTH = customTormenexXmonth;

                    main_allow.IS_XMONTH = customTormenexXmonth;
                    main_allow.TORMENEX_ENABLED = enableTormenex;
                    main_allow.XMONTH_EMPLOYEE = iscustomTormeNexFalse;
                    main_allow.PRORATE_ALLW_FMLRX = PRORATE_ALLW_FMLRX;

                    main_ot.IS_XMONTH = customTormenexXmonth;
                    main_ot.XMONTH_EMPLOYEE = iscustomTormeNexFalse;
                    main_ot.TORMENEX_ENABLED = enableTormenex;

                    main_gross.TORMENEX_ENABLED = enableTormenex;
                    main_gross.IS_XMONTH = customTormenexXmonth;
                    main_gross.XMONTH_EMPLOYEE = iscustomTormeNexFalse;
                    main_gross.PRORATE_ALLW_FMLRX = PRORATE_ALLW_FMLRX;
                    //END Handling Custom TORMENEX

                    main_com.CalculateCrossPeriods();
                    // These values are assigned after CalculateCrossPeriods has already run, and
                    // before main_com is handed to the other calculators.
                    main_com.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;

                    main_com.CODE5 = CODE5;
                    main_com.CODE6 = CODE6;

                    // main_com is shared as Com by the init, basic, allowance, gross and OT
                    // calculators, so its period dates and settings reach all of them.
                    main_init.Com = main_com;
                    main_init.lib = lib;
                    main_init.PAY_GROUP = sPayGrp;

                    main_init.TERMINATION_DATE = empTerminationDate;
                    main_init.HIRED_DATE = empHireDate;
                    main_init.DAYRATE_FMLR_CODE = sFArules;
                    main_init.NPLRATE_FMLR_CODE = sFund;
                    main_init.PAY_TYPE = PAY_TYPE;
                    main_init.ISSEMIMONTHLYSTAFF = sIsMole;
                    main_init.IS_SEMI_MTH = sIsSemiMth;
                    main_init.DOB = empDOB;
                    main_init.MID_MTH_AMT = dMidMthAmt;
                    main_init.MID_MTH_PERCENT = dMidMthPercent;
                    main_init.HRS_WORK_PERYEAR = dHrsWorkYear;
                    main_init.DAY_WORK_PERWEEK = dDaysWorkedPeriod;
                    main_init.FUND_INITIAL = sFundInitial;
                    main_init.IS_CP22A_OLD = is_cp22a_old;
                    main_init.FCURR_CODE = fcurr_code;
                    main_init.PROFILECODE = sProfileCode;
                    // InitializeAll needs the first row of the loaded employee dataset; if the
                    // employee did not load, this throws and the catch rolls back. It must run
                    // before the main_init values such as ISMONTHLYSTAFF, HRSWORKPERDAY and
                    // WKDAYVALUE are copied into main_basic below.
                    main_init.InitializeAll(false, employee.GetDataSet.Tables[0].Rows[0]);
                    main_basic.PAY_GROUP = sPayGrp;
                    main_basic.COMPANYCODE = sCompCode;
                    main_basic.COMPANY = sCompCode;
                    main_basic.PROFILECODE = sProfileCode;
                    main_basic.RELOADBASIC = true;
                    main_basic.BATCH_GROUP = sBatch;
                    main_basic.SCRIPT_RUN = false;
                    main_basic.TRIAL_RUN = TrialMode;

                    // The period dates, ISMONTHLYSTAFF and the half-month workday fields are set
                    // again below. The later assignments taken from main_init are the ones in
                    // effect when the salary methods run.
                    main_basic.PERIODSTARTDATE = main_com.PERIODSTARTDATE;
                    main_basic.PERIODMIDDATE = main_com.PERIODMIDDATE;
                    main_basic.PERIODENDDATE = main_com.PERIODENDDATE;
                    main_basic.DOB = empDOB;
                    main_basic.CATEG = sCateg;
                    main_basic.DEPT = dept;
                    main_basic.COSTCENTER = sCostCentre;
                    main_basic.FCURR_CODE = fcurr_code;
                    main_basic.HIRED_DATE = empHireDate;
                    main_basic.TERMINATION_DATE = empTerminationDate;
                    main_basic.DAYRATE_FMLR_CODE = sFArules;
                    main_basic.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;
                    main_basic.MVC = sMVC;
                    main_basic.NPLRATE_FMLR_CODE = sFund;
                    main_basic.PAY_TYPE = PAY_TYPE;
                    main_basic.ISMONTHLYSTAFF = main_init.ISMONTHLYSTAFF;                
                    //-- The Work Hrs per Day and WorkDays per week can differ in the employee basic salary card, so HRSWORKPERDAY and DAYSWORKPERWEEK are set here
                    main_basic.WORKDAYFHALF = main_init.WORKDAYFIRSTHALF;
                    main_basic.WORKDAYSHALF = main_init.WORKDAYSECONDHALF;
                    main_basic.HRSWORKPERDAY = main_init.HRSWORKPERDAY;
                    main_basic.HRSWORKPERYEAR = main_init.HRSWORKPERYEAR;
                    main_basic.DAYWORKPERWEEK = main_init.DAYSWORKPERWEEK;
                    main_basic.ISMONTHLYSTAFF = main_init.ISMONTHLYSTAFF;
                    main_basic.ISDAILYSTAFF = main_init.ISDAILYSTAFF;
                    main_basic.ISHOURLYSTAFF = main_init.ISHOURLYSTAFF;
                    main_basic.NMONTH = main_init.NMONTH;
                    main_basic.NYEAR = main_init.NYEAR;
                    main_basic.WORKDAYFHALF = main_init.WORKDAYFIRSTHALF;
                    main_basic.WORKDAYSHALF = main_init.WORKDAYSECONDHALF;
                    main_basic.WKDAYVALUE = main_init.WKDAYVALUE;
                    main_basic.NWKMONTH = main_init.NWKMONTH;
                    main_basic.PERIODSTARTDATE = main_init.PERIODSTARTDATE;
                    main_basic.PERIODMIDDATE = main_init.PERIODMIDDATE;
                    main_basic.PERIODENDDATE = main_init.PERIODENDDATE;
                    main_basic.IS_HIRE_TRMT_PRORATE = IS_HIRE_TRMT_PRORATE;
                    main_basic.LASTMTHNDAYS = main_init.LASTMTHNDAYS;
                    main_basic.IS_SEMI_MTH = sIsSemiMth;
                    main_basic.ISSEMIMONTHLYSTAFF = sIsMole;
                    main_basic.MID_MTH_AMT = dMidMthAmt;
                    main_basic.MID_MTH_PERCENT = dMidMthPercent;
                    main_basic.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    main_basic.Com = main_com;
                    main_basic.Lib = lib;
                    // Each key asks the career record for a different basic. NEW is the current
                    // basic and OLD is passed as the previous salary to OT and gross. LAST is
                    // stored in dPreviousBasic, and L2MTH goes to gross as LAST2MTHSALARY.
                    dBasic = main_basic.GetBasicSalaryFromCareer("NEW");
                    dBasicSub = main_basic.GetBasicSalaryFromCareer("OLD");
                    dPreviousBasic = main_basic.GetBasicSalaryFromCareer("LAST");
                    double dLast2MthBasicSalary = main_basic.GetBasicSalaryFromCareer("L2MTH");

                    dCrMvc = main_basic.GetBasicSalaryFromCareer("NEW_MVC");
                    dPrMvc = main_basic.GetBasicSalaryFromCareer("OLD_MVC");

                    BasicSalary = dBasic;

                    // main_basic gets the current basic as both its base and previous salary. The
                    // OT and gross calculators get dBasicSub as their previous salary instead.
                    main_basic.BASESALARY = BasicSalary;
                    main_basic.BASEPREVIOUSSALARY = BasicSalary;

                    // grossAmt is the amount later written back into the stored BASIC wage row.
                    // DAYSWORKPERMONTH is read only after this call.
                    grossAmt = main_basic.GetEmployeeBasic(false, "");
                    dHrsWorkedPeriod = main_basic.DAYSWORKPERMONTH;
                    dDaysWorkedPeriod = main_basic.DAYSWORKPERMONTH;

                    //-- Custom Daily Rate Formula
                    if (enableSCInject && script_Main.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        //-- Get Basic from the specific formula
                        BasicSalary = script_Main.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                        // dBasic is overridden together with BasicSalary, so the daily and hourly
                        // rates computed next are based on the formula basic. A formula that
                        // returns 0 leaves the computed basic in place.
                        dBasic = script_Main.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                    }

                    // Both rates must be computed after the basic override and before the rate
                    // overrides below. They are derived from dBasic and the work pattern that
                    // main_init resolved.
                    dDailyRate = main_com.GetEmployeeDailyRate(dBasic, main_init.HRSWORKPERDAY, main_init.WKDAYVALUE, main_init.NWKMONTH, main_init.WORKDAYFIRSTHALF, main_init.WORKDAYSECONDHALF, main_init.LASTMTHNDAYS, main_init.DAYSWORKPERWEEK, main_init.HRSWORKPERYEAR);
                    dHourlyRate = main_com.GetEmployeeHourlyRate(dBasic, "BASIC", main_init.MONTHPERYEAR, main_init.HRSWORKPERYEAR, main_init.HRSWORKPERDAY, main_init.ALLOWANCESUBNPL);
                    //-- Custom Daily Rate Formula
                    if (enableSCInject && script_Main.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        //-- Get Daily Rate from the specific formula
                        dDailyRate = script_Main.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE);
                    }
                    // Like the basic override, a script value replaces the hourly rate only when
                    // injection is enabled and the formula returns a non-zero result.
                    if (enableSCInject && script_Main.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        //-- Get Hourly Rate from the specific formula
                        dHourlyRate = script_Main.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE);
                    }


                    // The first letter of PAY_TYPE selects how the BASIC wage row is written, and
                    // no row is written here for any other letter. For 'D', 22 days at a daily
                    // rate of 100 gives a BasicSalary of 2200. Currency "SGD" is passed as a
                    // literal for both currency arguments.
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D")
                    {
                        BasicSalary = dHrsWorkedPeriod * dDailyRate;
                        main_com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, BasicSalary, 0, dept, sCostCentre, sCateg, sCompCode, "", "", "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0, dHourlyRate, dDailyRate, 0, 0, 0, 0, dHrsWorkedPeriod,TrialMode,sBatch);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H")
                    {
                        BasicSalary = dHrsWorkedPeriod * dHourlyRate;
                        // The department, cost centre, category and company come from main_basic
                        // here. These were set from the same employee values that the 'D' branch
                        // passes directly.
                        main_com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, BasicSalary, 0, main_basic.DEPT, main_basic.COSTCENTER, main_basic.CATEG, main_basic.COMPANY, "", "", "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0, dHourlyRate, dDailyRate, 0, 0, 0, 0, dHrsWorkedPeriod, TrialMode, sBatch);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S")
                    {
                        // For 'S' the salary is written as it stands: the career basic, or the
                        // formula basic when one was injected.
                        main_com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, BasicSalary, 0, main_basic.DEPT, main_basic.COSTCENTER, main_basic.CATEG, main_basic.COMPANY, "", "", "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0, dHourlyRate, dDailyRate, 0, 0, 0, 0, dHrsWorkedPeriod, TrialMode, sBatch);
                    }

                    // The final rates, after any script override, are stored on main_basic for
                    // later use.
                    main_basic.DAILYRATE = dDailyRate;
                    main_basic.HOURLYRATE = dHourlyRate;

                    // The OT and gross calculators take the current basic and the career "OLD"
                    // basic, not the formula-adjusted BasicSalary.
                    main_ot.BASESALARY = dBasic;
                    main_ot.BASEPREVIOUSSALARY = dBasicSub;
                    main_ot.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    main_gross.BASESALARY = dBasic;
                    main_gross.BASEPREVIOUSSALARY = dBasicSub;
                    main_gross.LAST2MTHSALARY = dLast2MthBasicSalary;
                    main_gross.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    // After this point there are no more formula lookups.
                    script_Main = null;

                    main_allow.BATCH_GROUP = sBatch;
                    // Allowance generation follows script injection and the trial flag, and always
                    // reloads the basic.
                    main_allow.SCRIPT_RUN = enableSCInject;
                    main_allow.TRIAL_RUN = TrialMode;
                    main_allow.RELOADBASIC = true;
                    //-- Can use Package of Employee
                    main_allow.COSTCENTER = sCostCentre;
                    main_allow.CATEGORY = sCateg;
                    main_allow.DEPARTMENT = dept;
                    main_allow.FCURR_CODE = fcurr_code;
                    main_allow.PROFILECODE = sProfileCode;
                    main_allow.COMPANY = sCompCode;

                    main_allow.COMPANYCODE = sCompCode;
                    main_allow.Com = main_com;
                    main_allow.TERMINATION_DATE = empTerminationDate;
                    main_allow.PERIODSTARTDATE = main_com.PERIODSTARTDATE;
                    main_allow.PERIODMIDDATE = main_com.PERIODMIDDATE;
                    main_allow.PERIODENDDATE = main_com.PERIODENDDATE;
                    main_allow.POINT_AMT = dPointAmt;
                    main_allow.SVS_PERCENT = dSVSPercent;
                    main_allow.SVS_PERIOD = sSVSPeriod;
                    main_allow.SERVICE_CODE = sServCode;
                    main_allow.SERVICE_POINT = dServPoints;
                    main_allow.PAY_GROUP = sPayGrp;
                    main_allow.SVS_PERIOD = sSVSPeriod;
                    main_allow.POINT_AMT = dPointAmt;
                    main_allow.SVS_PERCENT = dSVSPercent;
                    main_allow.NK_NO = sNKNo;
                    main_allow.RFUND_CODE1 = sRFundCode1;
                    main_allow.RFUND_CODE2 = sRFundCode2;
                    main_allow.COMPANYCODE = sCompCode;
                    main_allow.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    main_allow.WORKDAYFHALF = main_init.WORKDAYFIRSTHALF;
                    main_allow.WORKDAYSHALF = main_init.WORKDAYSECONDHALF;
                    main_allow.ISMONTHLYSTAFF = main_init.ISMONTHLYSTAFF;
                    main_allow.CP38_CODE = CP38_CODE;
                    main_allow.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
                    main_allow.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    // Is_Found_Basic is forced true before generation. The next call also passes
                    // the same CheckTerm status code that gated this block.
                    main_allow.Is_Found_Basic = true;

                    //--Below all handle from CycleDetail
                    //New Pay consideration
                    main_allow.GeneratePayTransaction("", payroll_Main.CheckTerm(EMPCODE));
                    // Service points are inserted after the pay transactions have been generated.
                    main_allow.InsertServicePoint(false);

                    // The gross calculator is configured after allowances exist, because
                    // Recalc_Allw_GRP at the end of this setup recalculates on top of them.
                    main_gross.BATCH_GROUP = sBatch;
                    main_gross.RELOADBASIC = true;
                    main_gross.SCRIPT_RUN = enableSCInject;
                    main_gross.TRIAL_RUN = TrialMode;
                    main_gross.Com = main_com;
                    main_gross.lib = lib;
                    // The string inputs are trimmed. They start as empty strings when the employee
                    // did not load, so trimming does not fail in that case.
                    main_gross.PAY_GROUP = sPayGrp.Trim();
                    main_gross.TERMINATION_DATE = empTerminationDate;
                    main_gross.HIRED_DATE = empHireDate;
                    main_gross.IS_SEMI_MTH = sIsSemiMth.Trim();
                    main_gross.PAY_TYPE = PAY_TYPE.Trim();
                    // This check is case-sensitive on the trimmed value, unlike sIsMole, which
                    // upper-cases first. An IS_SEMI_MTH of "t" gives false here but true for
                    // sIsMole.
                    main_gross.ISSEMIMONTHLYSTAFF = sIsSemiMth.Trim() == "T";
                    main_gross.HRSWORKPERYEAR = dHrsWorkYear;
                    main_gross.SERVICE_CODE = sServCode.Trim();
                    main_gross.TOTAL_SERVAMT = dTotalServeAmt;
                    main_gross.NPLRATE_FMLR_CODE = sFund.Trim();
                    main_gross.DAYRATE_FMLR_CODE = sFArules.Trim();
                    main_gross.CLASSIFICATION_CODE = sClassGrp.Trim();
                    main_gross.SERVICE_POINT = dServPoints;
                    main_gross.POINT_AMT = dPointAmt;
                    main_gross.COMPANYCODE = sCompCode.Trim();
                    main_gross.PROFILECODE = sProfileCode.Trim();
                    main_gross.SHF_AVG_MTH = nShfAvg;
                    // CODE1 here comes from PAYPARA1.CODE1, which was stored in sCode4.
                    main_gross.CODE1 = sCode4.Trim();
                    main_gross.OT_CEILING_BASIC = sCS_OT_CeilingBasic.Trim();
                    main_gross.OT_CEILING_MAX = dOTCeilingMax;
                    main_gross.OT_CEILING_MIN = ot_ceiling_min;
                    main_gross.SDF = dSDF;
                    main_gross.SDF_MAX = dSDFMax;
                    main_gross.SDF_MIN = dSDFMin;


                    //-- Adjustment for Daily Staff
                    main_gross.HRSWORKPERDAY = main_init.HRSWORKPERDAY;
                    main_gross.PERIODSTARTDATE = main_com.PERIODSTARTDATE;
                    main_gross.PERIODMIDDATE = main_com.PERIODMIDDATE;
                    main_gross.PERIODENDDATE = main_com.PERIODENDDATE;
                    main_gross.CATEGORY = sCateg;
                    main_gross.COMPANYOTTABLE = companyOTTable;
                    main_gross.COSTCENTER = sCostCentre;
                    main_gross.CP38_CODE = CP38_CODE;
                    // The gross calculator always runs with an empty CTYPE, whatever the casual
                    // setting is.
                    main_gross.CTYPE = "";
                    main_gross.DEPARTMENT = dept;
                    main_gross.FCURR_CODE = fcurr_code;
                    main_gross.IS_FIX_GRP = IS_FIX_GRP;
                    main_gross.IS_FIX_NPL = IS_FIX_NPL;
                    main_gross.IS_PREMIUM_GRP = IS_PREMIUM_GRP;
                    main_gross.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
                    main_gross.RESTDAY_FUND = RESTDAY_FUND;
                    main_gross.RESTDAY_NPL = RESTDAY_NPL;
                    main_gross.RESTDAY_OT = RESTDAY_OT;
                    main_gross.WKDAYVALUE = main_init.WKDAYVALUE;
                    main_gross.WORKDAYFHALF = main_init.WORKDAYFIRSTHALF;
                    main_gross.WORKDAYSHALF = main_init.WORKDAYSECONDHALF;
                    main_gross.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    // Group allowance recalculation runs last, once every gross input above has
                    // been set.
                    main_gross.Recalc_Allw_GRP();



                    /*START:NPL Handling*/
                    //--change to new NSP
                    if (employee.GetDataSet.Tables[0].Rows.Count > 0)
                    {
                        // No-pay leave processing runs only when the employee dataset has a row.
                        // It gets the employee row and a GlobalParam carrying the company, profile
                        // and cycle.
                        NSP NSP_1 = new NSP(employee.GetDataSet.Tables[0].Rows[0], 0, "", payroll_Main.CONNECTIONS, payroll_Main.TRANSACTIONS);
                        GlobalParam gParam = new GlobalParam();
                        gParam.cCompany = sCompCode;
                        gParam.profilecode = sProfileCode;
                        gParam.sCompanyCode = sCompCode;
                        gParam.sCycle = CYCLE;
                        NSP_1.gParam = gParam;
                        NSP_1.ProcessNSP_2022Sep();
                    }
                    /*End:NPL Handling*/

                    //claims OT         
                    main_ot.RELOADBASIC = true;
                    main_ot.SCRIPT_RUN = enableSCInject;
                    main_ot.TRIAL_RUN = TrialMode;
                    main_ot.BATCH_GROUP = sBatch;
                    // main_com's transaction is set explicitly to the run's transaction before it
                    // is handed to OT, so overtime writes made through main_com stay in this
                    // transaction.
                    main_com.TRANSACTIONS = payroll_Main.TRANSACTIONS;
                    main_ot.Com = main_com;
                    main_ot.COMPANYOTTABLE = companyOTTable;
                    main_ot.lib = lib;
                    main_ot.PROFILECODE = sProfileCode;
                    main_ot.PAY_GROUP = sPayGrp;
                    main_ot.TERMINATION_DATE = empTerminationDate;
                    main_ot.ISSEMIMONTHLYSTAFF = sIsMole;
                    main_ot.NPLRATE_FMLR_CODE = sFund;
                    main_ot.DAYRATE_FMLR_CODE = sFArules;
                    main_ot.PAY_TYPE = PAY_TYPE;
                    main_ot.ISSEMIMONTHLYSTAFF = sIsMole;
                    main_ot.HIRED_DATE = empHireDate;
                    main_ot.CLASSIFICATION_CODE = sClassGrp;
                    main_ot.SERVICE_POINT = dServPoints;
                    main_ot.POINT_AMT = dPointAmt;
                    main_ot.COMPANYCODE = sCompCode;
                    main_ot.PROFILECODE = sProfileCode;
                    main_ot.DEPARTMENT = dept;
                    main_ot.COSTCENTER = sCostCentre;
                    main_ot.FCURR_CODE = fcurr_code;
                    main_ot.CATEGORY = sCateg;
                    main_ot.CS_CODE1 = sCode4.Trim();
                    main_ot.CS_OT_CEILING_MAX = dOTCeilingMax;
                    main_ot.CS_OT_CEILING_MIN = ot_ceiling_min;
                    main_ot.CS_OT_CEILING_BASIC = sCS_OT_CeilingBasic;
                    main_ot.PERIODSTARTDATE = main_com.PERIODSTARTDATE;
                    main_ot.PERIODMIDDATE = main_com.PERIODMIDDATE;
                    main_ot.PERIODENDDATE = main_com.PERIODENDDATE;
                    main_ot.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    // Claims overtime is calculated with the "C" mode after all inputs, including
                    // the shared OT table and ceiling limits, have been set.
                    main_ot.CalPreOT("C");
                    //--Check In P_HTRX for data identified when not protected
                    P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", "WAGES", 'F');

                    // For salaried staff, the BASIC row is rewritten only when the session token
                    // is missing or its SIsWageHIde is not "Y". For all other pay types it is
                    // rewritten whenever a row was found.
                    if (employee != null && !string.IsNullOrEmpty(employee.PAY_TYPE) && employee.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        if (((EPayrollToken)((System.Web.UI.Page)this).Session["EPayrollToken"]) == null || ((EPayrollToken)((System.Web.UI.Page)this).Session["EPayrollToken"]).SIsWageHIde != "Y")
                        {
                            if (P_HTRX != null && P_HTRX.RowCount > 0)
                            {
                                P_HTRX.Rewind();

                                // The existing row number and its stored fields are kept, and only
                                // the amount is replaced with grossAmt. The trial argument is
                                // passed as false.
                                main_com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", P_HTRX.NO, grossAmt, P_HTRX.AMT_ER, P_HTRX.DEPARTMENT, P_HTRX.COSTCENTER, P_HTRX.CATEGORY, P_HTRX.COMPANY, EMPLOYER_CPF_REF, P_HTRX.CPFTYPE, P_HTRX.SCURR_CODE, P_HTRX.FCURR_CODE, P_HTRX.EXCHANGE_RATE, P_HTRX.FAMOUNT_EE, P_HTRX.FAMOUNT_ER, P_HTRX.RATE, P_HTRX.FACTOR, P_HTRX.OT_TYPE, P_HTRX.DESCR, P_HTRX.DAY, P_HTRX.HOUR, P_HTRX.HOURLYRATE, P_HTRX.DAILYRATE, P_HTRX.DAILYAMT, P_HTRX.HOURLYAMT, P_HTRX.CV_AMT_EE, P_HTRX.CV_AMT_ER, dHrsWorkedPeriod,false,sBatch);
                            }
                        }

                    }
                    else
                    {
                        if (P_HTRX != null && P_HTRX.RowCount > 0)
                        {
                            P_HTRX.Rewind();

                            main_com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", P_HTRX.NO, grossAmt, P_HTRX.AMT_ER, P_HTRX.DEPARTMENT, P_HTRX.COSTCENTER, P_HTRX.CATEGORY, P_HTRX.COMPANY, EMPLOYER_CPF_REF, P_HTRX.CPFTYPE, P_HTRX.SCURR_CODE, P_HTRX.FCURR_CODE, P_HTRX.EXCHANGE_RATE, P_HTRX.FAMOUNT_EE, P_HTRX.FAMOUNT_ER, P_HTRX.RATE, P_HTRX.FACTOR, P_HTRX.OT_TYPE, P_HTRX.DESCR, P_HTRX.DAY, P_HTRX.HOUR, P_HTRX.HOURLYRATE, P_HTRX.DAILYRATE, P_HTRX.DAILYAMT, P_HTRX.HOURLYAMT, P_HTRX.CV_AMT_EE, P_HTRX.CV_AMT_ER, dHrsWorkedPeriod,false,sBatch);
                        }
                    }


                    // Everything from the basic salary to the overtime is committed together.
                    // After this, a failure can no longer undo those writes.
                    payroll_Main.TRANSACTIONS.Commit();
                    bCommitted = true;

                    //--Initialize
                    payroll_Main.RELOADBASIC = true;
                    payroll_Main.RECALC = false;
                    payroll_Main.IS_PROCESS = false;
                    //-- Handle Casual
                    if (EPayrollSession.CasualLabourSystem == "1") //1=On, 2=Off (Default), It doesn't require to restart application after changing the settings
                    {
                        //Gernerate wage of casual if its on.
                        payroll_Main.CTYPE = "CASUAL";
                    }
                    else
                    {  //Normal Generation wihtout calculate the Casual.
                        payroll_Main.CTYPE = "";
                    }
                    //--Handle trial mode and batch
                    payroll_Main.TRIAL_RUN = TrialMode;
                    payroll_Main.BATCH_GROUP = sBatch;
                    payroll_Main.COUNTRY = countryCode;
                    payroll_Main.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
                    payroll_Main.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
                    payroll_Main.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    payroll_Main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    // Cycle "B" runs the bonus process, as BONUSTRIAL in trial mode and BONUS
                    // otherwise. Cycle "S" runs the normal process as SPECIAL. Any other cycle
                    // runs the normal process with the CTYPE chosen above.
                    if (CYCLE.Trim() == "B" && cTrial_Mode == 'T')
                    {
                        payroll_Main.CTYPE = "BONUSTRIAL";
                        payroll_Main.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "B")
                    {
                        payroll_Main.CTYPE = "BONUS";
                        payroll_Main.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {
                        payroll_Main.CTYPE = "SPECIAL";
                        payroll_Main.Process(EMPCODE);
                    }
                    else
                    {
                        payroll_Main.Process(EMPCODE);
                    }
                    //--Processing With Script
                    if (payroll_Main.SCRIPT_RUN && SCRIPT_EMP_RUN == true)
                    {
                        if (CYCLE.Trim() == "B" && cTrial_Mode == 'T')
                        {
                            payroll_Main.CTYPE = "BONUSTRIAL";
                            payroll_Main.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "B")
                        {
                            payroll_Main.CTYPE = "BONUS";
                            payroll_Main.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "S")
                        {
                            payroll_Main.CTYPE = "SPECIAL";
                            payroll_Main.Process(EMPCODE);
                        }
                        else
                        {
                            payroll_Main.Process(EMPCODE);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // The error is logged on its own PayrollRunAdapter connection, so logging
                    // works even when the run transaction is rolled back. The message shown to the
                    // user has its newlines removed and "... " appended; for example, "Bad\nrate"
                    // becomes "Badrate... ".
                    string sErrMsg = ex.Message.ToString();
                    PayrollRunObj = new PayrollRunAdapter();
                    PayrollRunObj.OpenDB();
                    PayrollRunObj.LogThis(sErrMsg, 0, "PAYDETAIL.ASPX.CS", PERIOD, CYCLE, "", "PROCESS");
                    PayrollRunObj.CloseDB();
                    if (!bCommitted)
                        payroll_Main.TRANSACTIONS.Rollback();
                    sSaveMessage = sErrMsg.Trim().Replace("\n", "") + "... ";
                }
                #endregion
            }//if not protected then process

            // The payroll connection is closed whether the calculation ran, was skipped or failed.
            payroll_Main.CONNECTIONS.Close();
            #region "TURBO"
            // RunObj is reused if one already exists. Its database layer is pointed at the page's
            // new connection and transaction.
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
            NewConnection(true);
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            //Core required
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true);
            }
            // The page transaction is committed whether or not the turbo push ran.
            RunObj.DB.TransCommit();


            EndConnection();
            #endregion

            // A fresh connection is opened for reloading the grid and writing the audit record.
            NewConnection(false);

            InitializeGrid();
            Refresh();

            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
            // The prorate operation is audited against P_HTRX for this employee, period and cycle,
            // stamped with the current user and time.
            auditmain.Generate("P_HTRX", "PRORATE MODIFY PAY BONUS", "", "", UserID, DateTime.Now, EMPCODE, "PRORATE", "PRORATE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY BONUS", PERIOD, CYCLE);
            auditmain = null;
            // Row editing is cleared in the session before the display is refreshed.
            Session["bRowEditing"] = false;
            RefreshDisplay();
            EndConnection();
            btnNewAllow.Enabled = true;
            payroll_Main = null;
        }
        #endregion

    }
}
