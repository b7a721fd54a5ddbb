/*
 * Recalculates one employee's pay for the page's current PERIOD, CYCLE and EMPCODE. It first
 * gathers the employee profile, the company's pay-parameter profile code, the PAYPARA1 settings
 * and the SDF rates. If CheckTerm reports a status other than "NT", "T" or "NA", it opens a
 * transaction on main's connection and shares one COMPUTATIONS object among the initialization,
 * basic-salary, fixed-allowance, gross-pay and overtime calculators. It then writes BASIC wage
 * rows, regenerates allowances, NSP and pre-OT, rewrites BASIC from P_HTRX and commits, after
 * which main runs its bonus or normal process for the cycle. Whatever happens in that try block,
 * the method reconnects, optionally pushes data to P_HTRX, refreshes the grid and writes an audit
 * record.
 */
using System;
using System.Data;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, ICallbackEventHandler
    {
        #region Main Process

        /// <summary>
        /// Takes no arguments and returns nothing; it works from page members (PERIOD, CYCLE,
        /// EMPCODE, PAY_TYPE, EMPLOYER_CPF_REF, CONNECTIONS, TRANSACTIONS) and reports failure only
        /// through sSaveMessage.
        /// </summary>
        protected void Run_Prorate()
        {
            // Batch group stays "DEFAULT" unless txtBatch holds non-blank text; the value is then
            // handed to main, cBasic, cFixAllw, cGrossPay, cOt and every UpdateWages call.
            string sWhatBatchGrp = "DEFAULT";
            // The employee-profile locals below keep these empty or zero values whenever the
            // employee record does not load or has a null PAY_GROUP, and the calculators then
            // receive those defaults.
            string sEmployeePayGroup = "";
            string sEmployeeCostCenter = "";
            string sEmployeeCategory = "";
            string sEmployeeDepartment = "";
            string sEmployeeFCurrCode = "";
            double dEmployeePointAmt = 0;
            string sEmployeeSvsPeriod = "";
            double dEmployeeSvsPercent = 0;
            string sEmployeeServiceCode = "";
            double dEmployeeServicePoint = 0;
            string sEmployeeCompanyCode = "";
            string sEmployeeClasificationCode = "";
            string sEmployeeRateCode = "";
            double dEmployeeDayWorkPerWeek = 0;
            string sEmployeeNPLRateCode = "";
            bool isEmpSemimonthly = false;
            // Raw semi-monthly code from the profile; isEmpSemimonthly is the boolean form, and
            // cGrossPay later derives its own flag from this string.
            string sEmpSemiMthID = "F";
            double dEmpMidMonthAmt = 0;
            double dEmpMidMonthPercent = 0;
            string sEmployeeFundInitial = "";
            string sEmployeeIsCP22A = "";
            double dEmployeeTotalServAmt = 0;
            string sEmployeeNkNo = "";
            string sEmployeeRFundCode1 = "";
            string sEmployeeRFundCode2 = "";
            string sPayParaProf = "";
            bool trialrun = false;
            // DateTime.Parse reads "01/01/1900" the same way in day-first and month-first
            // cultures, because day and month are both 01. These dates are what reach the
            // calculators when the profile is not read.
            DateTime dateEmployeeDOB = DateTime.Parse("01/01/1900");
            DateTime dateEmployeeHiredDate = DateTime.Parse("01/01/1900");
            DateTime dateEmployeeTermDate = DateTime.Parse("01/01/1900");
            // Starts empty and is replaced only when company OT rows load, so cGrossPay and cOt
            // receive an empty table for a blank profile code.
            System.Data.DataTable dtblCompOT = new System.Data.DataTable();
            // One Library instance is shared by cInit, cBasic, cGrossPay and cOt, and it also
            // tests PERIOD for numeric form.
            Lorrerex.PayrollCore.Lib.Library cLib = new Lorrerex.PayrollCore.Lib.Library();

            #region Values based from employee profile/payparam1/sdf

            // PAYPARA1 values read from the company profile; when no PAYPARA1 row loads, all of
            // them keep these empty, zero or false values.
            double dPayPara1HrsWorkPerYear = 0;
            int nPayPara1ShfAverageMonth = 0;
            string sPayPara1RatePerDay = "";
            string sPayPara1Code1 = "";
            string sPayPara1Code5 = "";
            string sPayPara1Code6 = "";
            string sPayPara1OtRateBase = "";
            string sPayPara1OtCeilingBasic = "";
            double dPayPara1OtCeilingMax = 0;
            double dPayPara1OtCeilingMin = 0;
            bool bHasScript = false;
            string sPayPara1DayRateAsPerformula = "";
            string sMultiplyMvc = "";
            string sGrpCp38Code = "";
            string sGrpIsFixGrp = "";
            string sGrpIsFixNpl = "";
            string sGrpIsPremiumGrp = "";
            string sGrpProrateAllwFmlr = "";
            string sGrpRestDayFund = "";
            string sGrpRestDayNpl = "";
            string sGrpRestDayOt = "";
            bool sPayPara1XMonth = false;

            // SDF rate and its bounds for the period; they stay 0 when no SDF row exists, and they
            // feed only cGrossPay.
            double dSdf = 0;
            double dSdfMax = 0;
            double dSdfMin = 0;

            #endregion

            // Character form of the trial flag; it is the trial key for the P_DTRXAW load and
            // selects BONUSTRIAL over BONUS later in the method.
            char sWhatTrial = 'F';

            #region Trial Mode

            // When SelectedValue is null, trialrun and sWhatTrial keep their live-run defaults
            // (false and 'F').
            if (ddlTrialMode.SelectedValue != null)
            {
                // Only the first character is tested, so any value beginning with 'T' is a trial
                // run and every other value is a live run.
                if (ddlTrialMode.SelectedValue[0] == 'T')
                {
                    trialrun = true;
                    sWhatTrial = 'T';
                }
                else
                {
                    trialrun = false;
                    sWhatTrial = 'F';
                }
            }

            #endregion

            #region Basic Config

            // Whitespace-only input leaves "DEFAULT"; non-blank input is taken as typed, without
            // the trim used in the test.
            if (txtBatch != null && txtBatch.Text.Trim() != "")
            {
                sWhatBatchGrp = txtBatch.Text;
            }

            // Country from the session token; the block at 131 reads it again and also sets
            // main.COUNTRY.
            string sWhatCountry = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;

            // main's CONNECTIONS and TRANSACTIONS are the ones that every data-access object and
            // calculator below is built with, so all their reads and writes share a single
            // connection.
            Lorrerex.PayrollCore.Core.PAYROLL_MAIN main = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            // Session-level options (encryption, multi-currency, currency PO, company
            // customisations) are copied onto main before anything else uses it.
            main.ISENCRYPT = EPayrollSession.IsEncrypt;
            main.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            main.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            main.RELOADBASIC = true;
            main.RECALC = false;
            main.IS_PROCESS = false;
            // CasualLabourSystem "1" gives main the CASUAL type; any other value leaves the type
            // blank.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                main.CTYPE = "CASUAL";
            }
            else
            {
                main.CTYPE = "";
            }
            main.TRIAL_RUN = trialrun;
            main.BATCH_GROUP = sWhatBatchGrp;
            main.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            main.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            main.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            main.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

            if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                sWhatCountry = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
                main.COUNTRY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                main.COUNTRY = "";
            }

            #endregion

            #region Retrieve Employee code

            // Employee record loaded by EMPCODE on main's connection; its first data row is also
            // passed whole to InitializeAll and NSP later.
            Lorrerex.PayrollCore.DataAccess._EMPLOYEE cEmployee = new Lorrerex.PayrollCore.DataAccess._EMPLOYEE(main.CONNECTIONS, main.TRANSACTIONS);
            if (cEmployee.LoadByKey(EMPCODE))
            {
                // Profile values are copied only when the employee loads and PAY_GROUP is
                // non-null. Otherwise the locals keep their defaults and the page member
                // EMPLOYER_CPF_REF keeps its previous value.
                if (cEmployee.PAY_GROUP != null)
                {
                    sEmployeePayGroup = cEmployee.PAY_GROUP.ToString();
                    sEmployeeCostCenter = cEmployee.COST_CENTRE_CODE;
                    sEmployeeDepartment = cEmployee.DEPARTMENT_CODE;
                    sEmployeeCategory = cEmployee.CATEGORY_CODE;
                    sEmployeeFCurrCode = cEmployee.FCURR_CODE;
                    dEmployeePointAmt = cEmployee.POINT_AMT;
                    dEmployeeSvsPercent = cEmployee.SVS_PERCENT;
                    sEmployeeSvsPeriod = cEmployee.SVS_PERIOD;
                    sEmployeeServiceCode = cEmployee.SERVICE_CODE;
                    dEmployeeServicePoint = cEmployee.SERVICE_POINT;
                    sEmployeeCompanyCode = cEmployee.COMPANYCODE;
                    sEmployeeClasificationCode = cEmployee.CLASSIFICATION_CODE;
                    sEmployeeRateCode = cEmployee.DAYRATE_FMLR_CODE;
                    dEmployeeDayWorkPerWeek = cEmployee.DAY_WORK_PERWEEK;
                    sEmployeeNPLRateCode = cEmployee.NPLRATE_FMLR_CODE;
                    // Trimmed and upper-cased before the test, so " t" and "T" both mark a
                    // semi-monthly employee, while sEmpSemiMthID keeps the raw string.
                    isEmpSemimonthly = (cEmployee.IS_SEMI_MTH.Trim().ToUpper() == "T") ? true : false;
                    sEmpSemiMthID = cEmployee.IS_SEMI_MTH;
                    dEmpMidMonthAmt = cEmployee.MID_MTH_AMT;
                    dEmpMidMonthPercent = cEmployee.MID_MTH_PERCENT;
                    sEmployeeFundInitial = cEmployee.FUND_INITIAL;
                    sEmployeeIsCP22A = cEmployee.IS_CP22A_OLD;
                    dEmployeeTotalServAmt = cEmployee.TOTAL_SERVAMT;
                    dateEmployeeDOB = cEmployee.DOB;
                    dateEmployeeHiredDate = cEmployee.HIRED_DATE;
                    dateEmployeeTermDate = cEmployee.TERMINATION_DATE;
                    dEmpMidMonthAmt = cEmployee.MID_MTH_AMT;
                    dEmpMidMonthPercent = cEmployee.MID_MTH_PERCENT;
                    // A page member rather than a local, so this reference reaches cBasic, cOt,
                    // cGrossPay, cFixAllw and the P_HTRX rewrite of BASIC.
                    EMPLOYER_CPF_REF = cEmployee.EMPLOYER_CPF_REF;
                    sEmployeeCategory = cEmployee.CATEGORY_CODE;
                }
            }
            #endregion

            #region Retrieve companies countries

            // The company-country row keyed by the employee's company and the session country
            // supplies the pay-parameter profile code; the code stays "" when no row matches.
            Lorrerex.PayrollCore.DataAccess._COMPANIES_COUNTRIES cComCount = new Lorrerex.PayrollCore.DataAccess._COMPANIES_COUNTRIES(main.CONNECTIONS, main.TRANSACTIONS);
            if (cComCount.LoadByKey(sEmployeeCompanyCode, sWhatCountry))
            {
                sPayParaProf = cComCount.PROFILECODE.Trim();
            }
            Lorrerex.PayrollCore.DataAccess._PPARA_OT cOtRateComp = new Lorrerex.PayrollCore.DataAccess._PPARA_OT(main.CONNECTIONS, main.TRANSACTIONS);
            // Company OT rates are loaded only for a non-blank profile code.
            if (sPayParaProf != null && sPayParaProf.Trim() != "" && cOtRateComp.LoadAll(sPayParaProf.Trim()))
            {
                dtblCompOT = cOtRateComp.GetDataSet.Tables[0];
            }

            #endregion

            #region Retrive payparam1

            // PAYPARA1 is looked up even with a blank profile code; when nothing loads, bHasScript
            // stays false and every script override below is skipped.
            Lorrerex.PayrollCore.DataAccess._PAYPARA1 cPayParam = new Lorrerex.PayrollCore.DataAccess._PAYPARA1(main.CONNECTIONS, main.TRANSACTIONS);
            if (cPayParam.LoadByKey(sPayParaProf))
            {
                dPayPara1HrsWorkPerYear = cPayParam.HRS_WRK_PERYR;
                nPayPara1ShfAverageMonth = cPayParam.SHF_AVG_MTH;
                sPayPara1Code1 = cPayParam.CODE1;

                sPayPara1OtCeilingBasic = cPayParam.OT_CEILING_BASIC;
                dPayPara1OtCeilingMax = cPayParam.OT_CEILING_MAX;
                dPayPara1OtCeilingMin = cPayParam.OT_CEILING_MIN;
                // Only an exact "T" after trimming enables script overrides of BASIC, DAILY_RATE
                // and HOURLY_RATE.
                if (cPayParam.ENABLE_SC_INJECT.Trim() == "T") bHasScript = true;
                else bHasScript = false;

                // sPayPara1DayRateAsPerformula holds IS_HIRE_TRMT_PRORATE and sPayPara1RatePerDay
                // holds HIRE_TERMINATE_PRORATE; cBasic and cComp receive them under those field
                // names.
                sPayPara1DayRateAsPerformula = cPayParam.IS_HIRE_TRMT_PRORATE;
                sPayPara1RatePerDay = cPayParam.HIRE_TERMINATE_PRORATE;
                sMultiplyMvc = cPayParam.MVC;
                sGrpCp38Code = cPayParam.CP38_CODE;
                sGrpIsFixGrp = cPayParam.IS_FIX_GRP;
                sGrpIsFixNpl = cPayParam.IS_FIX_NPL;
                sGrpIsPremiumGrp = cPayParam.IS_PREMIUM_GRP;
                sGrpProrateAllwFmlr = cPayParam.PRORATE_ALLW_FMLR;
                sGrpRestDayFund = cPayParam.RESTDAY_FUND;
                sGrpRestDayNpl = cPayParam.RESTDAY_NPL;
                sGrpRestDayOt = cPayParam.RESTDAY_OT;
                // CODE5 and CODE6 go only to cComp, while CODE1 goes to cGrossPay and cOt.
                sPayPara1Code5 = cPayParam.CODE5;
                sPayPara1Code6 = cPayParam.CODE6;
                #region New-PROD19Aug2016-New payparam flag IS_XMONTH for x month enabled
                //IS_XMONTH
                sPayPara1XMonth = System.Convert.ToBoolean(cPayParam.IS_XMONTH);
                #endregion

                #region New-PROD21Oct2016-New payparam field PRORATE_ALLW_FMLRX
                //x-day formula same as allowance o days proration
                sPayPara1OtRateBase = cPayParam.PRORATE_ALLW_FMLRX.Trim();
                #endregion
            }

            #endregion

            #region Retieve SDF

            Lorrerex.PayrollCore.DataAccess._SDF cSdf = new Lorrerex.PayrollCore.DataAccess._SDF(main.CONNECTIONS, main.TRANSACTIONS);
            // A non-numeric PERIOD makes the SDF lookup use key 1900; if that key has no row, the
            // SDF values stay 0.
            int nPeriod = 1900;
            if (cLib.isNumeric(PERIOD, System.Globalization.NumberStyles.Integer))
            {
                nPeriod = Convert.ToInt32(PERIOD);
            }
            if (cSdf.LoadByKey(nPeriod))
            {
                // Moves to the first loaded row before its columns are read.
                cSdf.Rewind();
                dSdf = cSdf.SDF;
                dSdfMax = cSdf.SDF_MAX;
                dSdfMin = cSdf.SDF_MIN;
            }
            #endregion

            // CheckTerm can be called up to three times here. For "NT", "T" or "NA" the whole
            // calculation is skipped, but the reconnect, grid refresh and audit below still run.
            if (main.CheckTerm(EMPCODE) != "NT" && main.CheckTerm(EMPCODE) != "T" && main.CheckTerm(EMPCODE) != "NA")
            {
                // Tells the catch block whether the transaction was already committed, so a
                // failure inside main.Process or ProcessBonus after the commit does not try to
                // roll it back.
                bool bCommitted = false;
                try
                {

                    // The new transaction is stored on main before the calculators below are
                    // constructed, so their writes up to the commit at 791 form one unit.
                    main.TRANSACTIONS = main.CONNECTIONS.BeginTransaction();

                    // payroll script
                    Lorrerex.PayrollScript.Core.SCRIPT_MAIN cScript = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

                    // P_HTRX reader used near the end to fetch the employee's existing BASIC/WAGES
                    // row.
                    Lorrerex.PayrollCore.DataAccess._P_HTRX cPayHistTrx = new Lorrerex.PayrollCore.DataAccess._P_HTRX(main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._EMP_ALW cEmpAllw = new Lorrerex.PayrollCore.DataAccess._EMP_ALW(main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._P_DTRXAW cPayDtrx = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(main.CONNECTIONS, main.TRANSACTIONS);
                    // The trial flag reaches the P_DTRXAW load through sWhatTrial ('T' or 'F').
                    if (trialrun)
                    {
                        cPayDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, sWhatTrial);
                    }
                    else
                    {

                        cPayDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, sWhatTrial);
                    }

                    // Marks main as an allowance-proration run and gives it the profile code
                    // before the calculators are created.
                    main.ISPRORATEALLOWANCE = true;
                    main.PROFILECODE = sPayParaProf;
                    // INITIALIZATIONS and COMPUTATIONS take cycle before period, while
                    // BASICSALARY, FIXEDALLOWANCE, GROSSRATEPAY and OVERTIME take period before
                    // cycle.
                    Lorrerex.PayrollCore.Core.INITIALIZATIONS cInit = new Lorrerex.PayrollCore.Core.INITIALIZATIONS(EMPCODE.Trim(), CYCLE, PERIOD, main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.COMPUTATIONS cComp = new Lorrerex.PayrollCore.Core.COMPUTATIONS(EMPCODE.Trim(), CYCLE, PERIOD, main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.BASICSALARY cBasic = new Lorrerex.PayrollCore.Core.BASICSALARY(EMPCODE.Trim(), PERIOD, CYCLE, main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.FIXEDALLOWANCE cFixAllw = new Lorrerex.PayrollCore.Core.FIXEDALLOWANCE(EMPCODE.Trim(), PERIOD, CYCLE, main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.GROSSRATEPAY cGrossPay = new Lorrerex.PayrollCore.Core.GROSSRATEPAY(EMPCODE.Trim(), PERIOD, CYCLE, main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.OVERTIME cOt = new Lorrerex.PayrollCore.Core.OVERTIME(EMPCODE.Trim(), PERIOD, CYCLE, main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._E_SETUP0 cSetup0 = new Lorrerex.PayrollCore.DataAccess._E_SETUP0(main.CONNECTIONS, main.TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._CATEGORY cCategory = new Lorrerex.PayrollCore.DataAccess._CATEGORY(main.CONNECTIONS, main.TRANSACTIONS);

                    //TORMENEX Customize
                    bool bIsCustomizeTORMENEX = false;
                    // Customisation is on only when setup key System/PAYROLL_CUSTOM_TORMENEX
                    // exists and its trimmed value is exactly "1".
                    if (cSetup0.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") && cSetup0.VALUE != null && cSetup0.VALUE.Trim() == "1")
                    {
                        bIsCustomizeTORMENEX = true;
                    }
                    else
                    {
                        bIsCustomizeTORMENEX = false;
                    }

                    // X-month proration applies only when the TORMENEX customization is on and the
                    // pay-parameter IS_XMONTH flag is set. Either one alone leaves it off.
                    bool boolIsXMonth;
                    if (bIsCustomizeTORMENEX && sPayPara1XMonth)
                    {
                        boolIsXMonth = true;
                    }
                    else
                    {
                        boolIsXMonth = false;
                    }

                    bool boolEmpIsXMonth;
                    // Employee-level x-month comes from the employee's active category; a missing
                    // or inactive category, or one with IS_XMONTH false, gives false.
                    if (cCategory.LoadByActiveKey(sEmployeeCategory.Trim()) && cCategory.IS_XMONTH)
                    {
                        //show employee is xmonth by using category config
                        boolEmpIsXMonth = true;
                    }
                    else
                    {
                        boolEmpIsXMonth = false;
                    }

                    // Same setup reader reused; only an exact "$WKDAY" customid sets
                    // cBasic.CUSTOMID, and otherwise CUSTOMID is left as cBasic has it.
                    if (cSetup0.LoadByKey("ePayroll", "customid") && cSetup0.VALUE != null && cSetup0.VALUE.Trim() == "$WKDAY")
                    {
                        cBasic.CUSTOMID = "$WKDAY";
                    }

                    // Released after its two lookups; nothing below reads it.
                    cSetup0 = null;

                    //============================================================================
                    // Pass TORMENEX/isXMonth customization to INITIALIZATON.CS and COMPUTATION.CS for multiple month days proration
                    //============================================================================
                    cComp.IS_XMONTH = boolIsXMonth;
                    // The same three x-month and TORMENEX flags are handed to every calculator
                    // below, so computations, initialization, basic, allowance, overtime and gross
                    // pay all prorate the same way.
                    cComp.XMONTH_EMPLOYEE = boolEmpIsXMonth;
                    cComp.TORMENEX_ENABLED = bIsCustomizeTORMENEX;

                    cInit.XMONTH_EMPLOYEE = boolEmpIsXMonth;
                    cInit.IS_XMONTH = boolIsXMonth;

                    cBasic.XMONTH_EMPLOYEE = boolEmpIsXMonth;
                    cBasic.IS_XMONTH = boolIsXMonth;

                    cFixAllw.IS_XMONTH = boolIsXMonth;
                    cFixAllw.TORMENEX_ENABLED = bIsCustomizeTORMENEX;
                    cFixAllw.XMONTH_EMPLOYEE = boolEmpIsXMonth;
                    // The PRORATE_ALLW_FMLRX value, held in sPayPara1OtRateBase, goes to the
                    // fixed-allowance and gross-pay calculators only.
                    cFixAllw.PRORATE_ALLW_FMLRX = sPayPara1OtRateBase;
                    cOt.IS_XMONTH = boolIsXMonth;
                    cOt.XMONTH_EMPLOYEE = boolEmpIsXMonth;
                    cOt.TORMENEX_ENABLED = bIsCustomizeTORMENEX;

                    cGrossPay.TORMENEX_ENABLED = bIsCustomizeTORMENEX;
                    cGrossPay.IS_XMONTH = boolIsXMonth;
                    cGrossPay.XMONTH_EMPLOYEE = boolEmpIsXMonth;
                    cGrossPay.PRORATE_ALLW_FMLRX = sPayPara1OtRateBase;
                    //End =================================================

                    cComp.CalculateCrossPeriods();
                    // These settings are assigned to cComp after CalculateCrossPeriods has run.
                    cComp.HIRE_TERMINATE_PRORATE = sPayPara1RatePerDay;
                    cComp.CODE5 = sPayPara1Code5;
                    cComp.CODE6 = sPayPara1Code6;
                    // cInit receives the shared cComp and the shared library, so initialization
                    // and the later calculators work through the same computation object.
                    cInit.Com = cComp;
                    cInit.lib = cLib;

                    cInit.PAY_GROUP = sEmployeePayGroup;

                    cInit.TERMINATION_DATE = dateEmployeeTermDate;
                    cInit.HIRED_DATE = dateEmployeeHiredDate;
                    cInit.DAYRATE_FMLR_CODE = sEmployeeRateCode;
                    cInit.NPLRATE_FMLR_CODE = sEmployeeNPLRateCode;
                    cInit.PAY_TYPE = PAY_TYPE;
                    cInit.ISSEMIMONTHLYSTAFF = isEmpSemimonthly;
                    cInit.IS_SEMI_MTH = sEmpSemiMthID;

                    cInit.DOB = dateEmployeeDOB;
                    cInit.MID_MTH_AMT = dEmpMidMonthAmt;
                    cInit.MID_MTH_PERCENT = dEmpMidMonthPercent;
                    cInit.HRS_WORK_PERYEAR = dPayPara1HrsWorkPerYear;
                    cInit.DAY_WORK_PERWEEK = dEmployeeDayWorkPerWeek;
                    cInit.FUND_INITIAL = sEmployeeFundInitial;
                    cInit.IS_CP22A_OLD = sEmployeeIsCP22A;

                    cInit.FCURR_CODE = sEmployeeFCurrCode;
                    cInit.PROFILECODE = sPayParaProf;
                    // Requires at least one loaded employee row; with none, indexing Rows[0]
                    // throws and the catch block logs the error and rolls back.
                    cInit.InitializeAll(false, cEmployee.GetDataSet.Tables[0].Rows[0]);

                    // cBasic is configured after InitializeAll, so the cInit values copied into it
                    // below are read after initialization has run.
                    cBasic.PAY_GROUP = sEmployeePayGroup;
                    cBasic.COMPANYCODE = sEmployeeCompanyCode;
                    cBasic.COMPANY = sEmployeeCompanyCode;
                    cBasic.PROFILECODE = sPayParaProf;
                    cBasic.RELOADBASIC = true;
                    cBasic.BATCH_GROUP = sWhatBatchGrp;
                    cBasic.SCRIPT_RUN = false;
                    cBasic.TRIAL_RUN = trialrun;

                    cBasic.PERIODSTARTDATE = cComp.PERIODSTARTDATE;
                    cBasic.PERIODMIDDATE = cComp.PERIODMIDDATE;
                    cBasic.PERIODENDDATE = cComp.PERIODENDDATE;
                    cBasic.DOB = dateEmployeeDOB;
                    cBasic.CATEG = sEmployeeCategory;
                    cBasic.DEPT = sEmployeeDepartment;
                    cBasic.COSTCENTER = sEmployeeCostCenter;
                    cBasic.FCURR_CODE = sEmployeeFCurrCode;
                    cBasic.HIRED_DATE = dateEmployeeHiredDate;
                    cBasic.TERMINATION_DATE = dateEmployeeTermDate;
                    cBasic.DAYRATE_FMLR_CODE = sEmployeeRateCode;
                    cBasic.HIRE_TERMINATE_PRORATE = sPayPara1RatePerDay;
                    cBasic.MVC = sMultiplyMvc;
                    cBasic.NPLRATE_FMLR_CODE = sEmployeeNPLRateCode;
                    cBasic.PAY_TYPE = PAY_TYPE;
                    cBasic.ISMONTHLYSTAFF = cInit.ISMONTHLYSTAFF;
                    cBasic.WORKDAYFHALF = cInit.WORKDAYFIRSTHALF;
                    cBasic.WORKDAYSHALF = cInit.WORKDAYSECONDHALF;
                    cBasic.HRSWORKPERDAY = cInit.HRSWORKPERDAY;
                    cBasic.HRSWORKPERYEAR = cInit.HRSWORKPERYEAR;
                    cBasic.DAYWORKPERWEEK = cInit.DAYSWORKPERWEEK;
                    cBasic.ISMONTHLYSTAFF = cInit.ISMONTHLYSTAFF;
                    cBasic.ISDAILYSTAFF = cInit.ISDAILYSTAFF;
                    cBasic.ISHOURLYSTAFF = cInit.ISHOURLYSTAFF;
                    cBasic.NMONTH = cInit.NMONTH;
                    cBasic.NYEAR = cInit.NYEAR;
                    cBasic.WORKDAYFHALF = cInit.WORKDAYFIRSTHALF;
                    cBasic.WORKDAYSHALF = cInit.WORKDAYSECONDHALF;
                    cBasic.WKDAYVALUE = cInit.WKDAYVALUE;
                    cBasic.NWKMONTH = cInit.NWKMONTH;
                    cBasic.PERIODSTARTDATE = cInit.PERIODSTARTDATE;
                    cBasic.PERIODMIDDATE = cInit.PERIODMIDDATE;
                    cBasic.PERIODENDDATE = cInit.PERIODENDDATE;
                    cBasic.IS_HIRE_TRMT_PRORATE = sPayPara1DayRateAsPerformula;
                    cBasic.LASTMTHNDAYS = cInit.LASTMTHNDAYS;
                    cBasic.IS_SEMI_MTH = sEmpSemiMthID;
                    cBasic.ISSEMIMONTHLYSTAFF = isEmpSemimonthly;
                    cBasic.MID_MTH_AMT = dEmpMidMonthAmt;
                    cBasic.MID_MTH_PERCENT = dEmpMidMonthPercent;
                    cBasic.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    cBasic.Com = cComp;
                    cBasic.Lib = cLib;

                    //Both basic salary from career
                    double dNewBasic = cBasic.GetBasicSalaryFromCareer("NEW");
                    // NEW drives the rates and the BASIC amount. OLD becomes the previous salary
                    // for cOt and cGrossPay, and L2MTH goes to cGrossPay.
                    double dOldBasic = cBasic.GetBasicSalaryFromCareer("OLD");
                    double dLastBasic = cBasic.GetBasicSalaryFromCareer("LAST");
                    double dLastBasic2Mths = cBasic.GetBasicSalaryFromCareer("L2MTH");
                    double dNewBasicMvc = cBasic.GetBasicSalaryFromCareer("NEW_MVC");
                    double dOldBasicMvc = cBasic.GetBasicSalaryFromCareer("OLD_MVC");

                    // cBasic gets the new career salary as both its base and its previous salary,
                    // unlike cOt and cGrossPay, which receive the old salary as previous.
                    double dGetBasicSalaryFromCareer = dNewBasic;
                    cBasic.BASESALARY = dGetBasicSalaryFromCareer;
                    cBasic.BASEPREVIOUSSALARY = dGetBasicSalaryFromCareer;

                    //basic salary from p-htrx
                    double dEmpBasic = cBasic.GetEmployeeBasic(false, "");
                    // Both multipliers are DAYSWORKPERMONTH: dAmtForDay scales the daily and
                    // hourly rates, and it is also passed as the day count to every UpdateWages
                    // call.
                    double dAmtForDay = cBasic.DAYSWORKPERMONTH;
                    double dAmtForHour = cBasic.DAYSWORKPERMONTH;

                    // A zero script result keeps the career salary; a non-zero result replaces
                    // both the salary written for 'S' pay types and the salary used for the day
                    // and hourly rates below.
                    if (bHasScript == true && cScript.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dGetBasicSalaryFromCareer = cScript.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                        dNewBasic = cScript.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                    }

                    //day rate formula
                    double dDayRate = cComp.GetEmployeeDailyRate(dNewBasic, cInit.HRSWORKPERDAY, cInit.WKDAYVALUE, cInit.NWKMONTH,
                        cInit.WORKDAYFIRSTHALF, cInit.WORKDAYSECONDHALF, cInit.LASTMTHNDAYS,
                        cInit.DAYSWORKPERWEEK,
                        cInit.HRSWORKPERYEAR);

                    //hourly rate formula
                    double dHourlyRate = cComp.GetEmployeeHourlyRate(dNewBasic, "BASIC", cInit.MONTHPERYEAR, cInit.HRSWORKPERYEAR, cInit.HRSWORKPERDAY, cInit.ALLOWANCESUBNPL);

                    // The day rate was already computed from the possibly script-adjusted
                    // dNewBasic; a non-zero DAILY_RATE script value replaces it outright.
                    if (bHasScript == true && cScript.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dDayRate = cScript.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE);
                    }

                    // Same rule for the hourly rate: a non-zero HOURLY_RATE script value wins over
                    // the formula result.
                    if (bHasScript == true && cScript.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dHourlyRate = cScript.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE);
                    }

                    //start 1st to 16th
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D")
                    {
                        // Daily pay type ('D' as first character): BASIC = days per month × day
                        // rate, for example 26 × 100 = 2600, written with "SGD" as both currency
                        // codes.
                        dGetBasicSalaryFromCareer = dAmtForDay * dDayRate;
                        cComp.UpdateWages(PERIOD, CYCLE,
                                        EMPCODE, "BASIC",
                                        0,
                                        dGetBasicSalaryFromCareer,
                                        0,
                                        sEmployeeDepartment,
                                        sEmployeeCostCenter,
                                        sEmployeeCategory,
                                        sEmployeeCompanyCode,
                                        "", "",
                                        "SGD", "SGD",
                                        0, 0, 0, 0, 0,
                                        "", "", 0, 0,
                                        dHourlyRate, dDayRate, 0, 0, 0, 0,
                                        dAmtForDay,
                                        trialrun,
                                        sWhatBatchGrp);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H")
                    {
                        // Hourly pay type ('H'): BASIC = DAYSWORKPERMONTH × hourly rate, for
                        // example 26 × 12.5 = 325. Department, cost centre, category and company
                        // come from cBasic, which holds the same profile values.
                        dGetBasicSalaryFromCareer = dAmtForDay * dHourlyRate;
                        cComp.UpdateWages(PERIOD, CYCLE,
                                        EMPCODE, "BASIC",
                                        0,
                                        dGetBasicSalaryFromCareer,
                                        0,
                                        cBasic.DEPT,
                                        cBasic.COSTCENTER,
                                        cBasic.CATEG,
                                        cBasic.COMPANY,
                                        "", "",
                                        "SGD", "SGD",
                                        0, 0, 0, 0, 0,
                                        "", "", 0, 0,
                                        dHourlyRate, dDayRate, 0, 0, 0, 0,
                                        dAmtForDay,
                                        trialrun,
                                        sWhatBatchGrp);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S")
                    {
                        // Salaried pay type ('S'): the career or script salary is written
                        // unchanged. Any other first character, or an empty PAY_TYPE, writes no
                        // BASIC row here.
                        cComp.UpdateWages(PERIOD, CYCLE,
                                        EMPCODE, "BASIC",
                                        0,
                                        dGetBasicSalaryFromCareer,
                                        0,
                                        cBasic.DEPT,
                                        cBasic.COSTCENTER,
                                        cBasic.CATEG,
                                        cBasic.COMPANY,
                                        "", "",
                                        "SGD", "SGD",
                                        0, 0, 0, 0, 0,
                                        "", "", 0, 0,
                                        dHourlyRate, dDayRate, 0, 0, 0, 0,
                                        dAmtForDay,
                                        trialrun,
                                        sWhatBatchGrp);
                    }
                    //end 1st to 16th

                    cBasic.DAILYRATE = dDayRate;
                    // The final rates are stored on cBasic after the BASIC row has been written.
                    cBasic.HOURLYRATE = dHourlyRate;

                    // Overtime works from the new career salary, with the old one as its previous
                    // salary.
                    cOt.BASESALARY = dNewBasic;
                    cOt.BASEPREVIOUSSALARY = dOldBasic;
                    cOt.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    cGrossPay.BASESALARY = dNewBasic;
                    cGrossPay.BASEPREVIOUSSALARY = dOldBasic;
                    cGrossPay.LAST2MTHSALARY = dLastBasic2Mths;
                    cGrossPay.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    // The script object is released after its last use in the override checks
                    // above.
                    cScript = null;

                    // Unlike cBasic, whose SCRIPT_RUN is false, the fixed-allowance calculator
                    // follows the PAYPARA1 script flag.
                    cFixAllw.BATCH_GROUP = sWhatBatchGrp;
                    cFixAllw.SCRIPT_RUN = bHasScript;
                    cFixAllw.TRIAL_RUN = trialrun;
                    cFixAllw.RELOADBASIC = true;
                    cFixAllw.COSTCENTER = sEmployeeCostCenter;
                    cFixAllw.CATEGORY = sEmployeeCategory;
                    cFixAllw.DEPARTMENT = sEmployeeDepartment;
                    cFixAllw.FCURR_CODE = sEmployeeFCurrCode;
                    cFixAllw.PROFILECODE = sPayParaProf;
                    cFixAllw.COMPANY = sEmployeeCompanyCode;
                    cFixAllw.COMPANYCODE = sEmployeeCompanyCode;
                    cFixAllw.Com = cComp;
                    cFixAllw.TERMINATION_DATE = dateEmployeeTermDate;
                    cFixAllw.PERIODSTARTDATE = cComp.PERIODSTARTDATE;
                    cFixAllw.PERIODMIDDATE = cComp.PERIODMIDDATE;
                    cFixAllw.PERIODENDDATE = cComp.PERIODENDDATE;
                    cFixAllw.POINT_AMT = dEmployeePointAmt;
                    cFixAllw.SVS_PERCENT = dEmployeeSvsPercent;
                    cFixAllw.SVS_PERIOD = sEmployeeSvsPeriod;
                    cFixAllw.SERVICE_CODE = sEmployeeServiceCode;
                    cFixAllw.SERVICE_POINT = dEmployeeServicePoint;
                    cFixAllw.PAY_GROUP = sEmployeePayGroup;
                    cFixAllw.SVS_PERIOD = sEmployeeSvsPeriod;
                    cFixAllw.POINT_AMT = dEmployeePointAmt;
                    cFixAllw.SVS_PERCENT = dEmployeeSvsPercent;
                    cFixAllw.NK_NO = sEmployeeNkNo;
                    cFixAllw.RFUND_CODE1 = sEmployeeRFundCode1;
                    cFixAllw.RFUND_CODE2 = sEmployeeRFundCode2;
                    cFixAllw.COMPANYCODE = sEmployeeCompanyCode;
                    cFixAllw.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    cFixAllw.WORKDAYFHALF = cInit.WORKDAYFIRSTHALF;
                    cFixAllw.WORKDAYSHALF = cInit.WORKDAYSECONDHALF;
                    cFixAllw.ISMONTHLYSTAFF = cInit.ISMONTHLYSTAFF;
                    cFixAllw.CP38_CODE = sGrpCp38Code;
                    cFixAllw.PRORATE_ALLW_FMLR = sGrpProrateAllwFmlr;

                    // Allowance transactions are generated using the employee's current CheckTerm
                    // status, and service points are inserted only afterwards.
                    cFixAllw.GeneratePayTransaction("", main.CheckTerm(EMPCODE));
                    cFixAllw.InsertServicePoint(false);

                    // The gross-pay calculator gets the trimmed profile, PAYPARA1, SDF and company
                    // OT values before Recalc_Allw_GRP runs.
                    cGrossPay.BATCH_GROUP = sWhatBatchGrp;
                    cGrossPay.RELOADBASIC = true;

                    cGrossPay.SCRIPT_RUN = bHasScript;
                    cGrossPay.TRIAL_RUN = trialrun;
                    cGrossPay.Com = cComp;
                    cGrossPay.lib = cLib;
                    cGrossPay.PAY_GROUP = sEmployeePayGroup.Trim();
                    cGrossPay.TERMINATION_DATE = dateEmployeeTermDate;
                    cGrossPay.HIRED_DATE = dateEmployeeHiredDate;
                    cGrossPay.IS_SEMI_MTH = sEmpSemiMthID.Trim();
                    cGrossPay.PAY_TYPE = PAY_TYPE.Trim();
                    // Trimmed but not upper-cased, so only an exact "T" makes the gross-pay
                    // calculator treat the employee as semi-monthly.
                    cGrossPay.ISSEMIMONTHLYSTAFF = ((sEmpSemiMthID.Trim() == "T") ? true : false);
                    cGrossPay.HRSWORKPERYEAR = dPayPara1HrsWorkPerYear;
                    cGrossPay.SERVICE_CODE = sEmployeeServiceCode.Trim();
                    cGrossPay.TOTAL_SERVAMT = dEmployeeTotalServAmt;
                    cGrossPay.NPLRATE_FMLR_CODE = sEmployeeNPLRateCode.Trim();
                    cGrossPay.DAYRATE_FMLR_CODE = sEmployeeRateCode.Trim();
                    cGrossPay.CLASSIFICATION_CODE = sEmployeeClasificationCode.Trim();
                    cGrossPay.SERVICE_POINT = dEmployeeServicePoint;
                    cGrossPay.POINT_AMT = dEmployeePointAmt;
                    cGrossPay.COMPANYCODE = sEmployeeCompanyCode.Trim();
                    cGrossPay.PROFILECODE = sPayParaProf.Trim();
                    cGrossPay.SHF_AVG_MTH = nPayPara1ShfAverageMonth;
                    cGrossPay.CODE1 = sPayPara1Code1.Trim();
                    cGrossPay.OT_CEILING_BASIC = sPayPara1OtCeilingBasic.Trim();
                    cGrossPay.OT_CEILING_MAX = dPayPara1OtCeilingMax;
                    cGrossPay.OT_CEILING_MIN = dPayPara1OtCeilingMin;
                    cGrossPay.SDF = dSdf;
                    cGrossPay.SDF_MAX = dSdfMax;
                    cGrossPay.SDF_MIN = dSdfMin;
                    cGrossPay.HRSWORKPERDAY = cInit.HRSWORKPERDAY;
                    cGrossPay.PERIODSTARTDATE = cComp.PERIODSTARTDATE;
                    cGrossPay.PERIODMIDDATE = cComp.PERIODMIDDATE;
                    cGrossPay.PERIODENDDATE = cComp.PERIODENDDATE;
                    cGrossPay.CATEGORY = sEmployeeCategory;
                    // Empty table when the profile code was blank or no OT rows loaded.
                    cGrossPay.COMPANYOTTABLE = dtblCompOT;
                    cGrossPay.COSTCENTER = sEmployeeCostCenter;
                    cGrossPay.CP38_CODE = sGrpCp38Code;
                    // Gross pay always gets a blank type here, whatever CTYPE main holds.
                    cGrossPay.CTYPE = "";
                    cGrossPay.DEPARTMENT = sEmployeeDepartment;
                    cGrossPay.FCURR_CODE = sEmployeeFCurrCode;
                    cGrossPay.IS_FIX_GRP = sGrpIsFixGrp;
                    cGrossPay.IS_FIX_NPL = sGrpIsFixNpl;
                    cGrossPay.IS_PREMIUM_GRP = sGrpIsPremiumGrp;
                    cGrossPay.PRORATE_ALLW_FMLR = sGrpProrateAllwFmlr;
                    cGrossPay.RESTDAY_FUND = sGrpRestDayFund;
                    cGrossPay.RESTDAY_NPL = sGrpRestDayNpl;
                    cGrossPay.RESTDAY_OT = sGrpRestDayOt;
                    cGrossPay.WKDAYVALUE = cInit.WKDAYVALUE;
                    cGrossPay.WORKDAYFHALF = cInit.WORKDAYFIRSTHALF;
                    cGrossPay.WORKDAYSHALF = cInit.WORKDAYSECONDHALF;
                    cGrossPay.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    cGrossPay.COUNTRY = sWhatCountry;
                    // Recalculates group allowances once every property above is in place.
                    cGrossPay.Recalc_Allw_GRP();

                    // NSP runs only when the employee table has a row; it gets that row and a
                    // parameter set with company, profile and cycle.
                    if (cEmployee.GetDataSet.Tables[0].Rows.Count > 0)
                    {
                        Lorrerex.PayrollCore.Core.NSP cNsp = new Lorrerex.PayrollCore.Core.NSP(cEmployee.GetDataSet.Tables[0].Rows[0], 0, "", main.CONNECTIONS, main.TRANSACTIONS);
                        Lorrerex.eSolution.ePayroll.Reports.GlobalParam cGlobParam = new Lorrerex.eSolution.ePayroll.Reports.GlobalParam();
                        cGlobParam.cCompany = sEmployeeCompanyCode;
                        cGlobParam.profilecode = sPayParaProf;
                        cGlobParam.sCompanyCode = sEmployeeCompanyCode;
                        cGlobParam.sCycle = CYCLE;
                        cNsp.gParam = cGlobParam;
                        cNsp.ProcessNSP_2022Sep();
                    }

                    cOt.COUNTRY = sWhatCountry;
                    cOt.RELOADBASIC = true;
                    cOt.SCRIPT_RUN = bHasScript;
                    cOt.TRIAL_RUN = trialrun;
                    cOt.BATCH_GROUP = sWhatBatchGrp;
                    // cComp is pointed at main's open transaction again before being shared with
                    // the overtime calculator.
                    cComp.TRANSACTIONS = main.TRANSACTIONS;
                    cOt.Com = cComp;
                    cOt.COMPANYOTTABLE = dtblCompOT;
                    cOt.lib = cLib;
                    cOt.PROFILECODE = sPayParaProf;
                    cOt.PAY_GROUP = sEmployeePayGroup;
                    cOt.TERMINATION_DATE = dateEmployeeTermDate;
                    cOt.ISSEMIMONTHLYSTAFF = isEmpSemimonthly;
                    cOt.NPLRATE_FMLR_CODE = sEmployeeNPLRateCode;
                    cOt.DAYRATE_FMLR_CODE = sEmployeeRateCode;
                    cOt.PAY_TYPE = PAY_TYPE;
                    cOt.ISSEMIMONTHLYSTAFF = isEmpSemimonthly;
                    cOt.HIRED_DATE = dateEmployeeHiredDate;
                    cOt.CLASSIFICATION_CODE = sEmployeeClasificationCode;
                    cOt.SERVICE_POINT = dEmployeeServicePoint;
                    cOt.POINT_AMT = dEmployeePointAmt;
                    cOt.COMPANYCODE = sEmployeeCompanyCode;
                    cOt.PROFILECODE = sPayParaProf;
                    cOt.DEPARTMENT = sEmployeeDepartment;
                    cOt.COSTCENTER = sEmployeeCostCenter;
                    cOt.FCURR_CODE = sEmployeeFCurrCode;
                    cOt.CATEGORY = sEmployeeCategory;
                    cOt.CS_CODE1 = sPayPara1Code1.Trim();
                    cOt.CS_OT_CEILING_MAX = dPayPara1OtCeilingMax;
                    cOt.CS_OT_CEILING_MIN = dPayPara1OtCeilingMin;
                    cOt.CS_OT_CEILING_BASIC = sPayPara1OtCeilingBasic;
                    cOt.PERIODSTARTDATE = cComp.PERIODSTARTDATE;
                    cOt.PERIODMIDDATE = cComp.PERIODMIDDATE;
                    cOt.PERIODENDDATE = cComp.PERIODENDDATE;
                    cOt.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    // Pre-OT calculation in mode "C", run after allowances, gross pay and NSP
                    // within the same transaction.
                    cOt.CalPreOT("C");

                    //Calculate WAGES
                    cPayHistTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", "WAGES", 'F'); //NORMAL
                    // For salaried employees ('S' first character) the BASIC/WAGES row is
                    // rewritten only when there is no session token or the token's SIsWageHIde is
                    // not "Y".
                    if (cEmployee != null && !String.IsNullOrEmpty(cEmployee.PAY_TYPE) && cEmployee.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        if (Session["EPayrollToken"] == null || ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde != "Y")
                        {
                            // Runs only when the non-trial ('F') BASIC/WAGES history row exists;
                            // with no row, BASIC stays as written earlier in this method.
                            if (cPayHistTrx != null && cPayHistTrx.RowCount > 0)
                            {
                                // Positions on the first matching history row before its fields
                                // are read.
                                cPayHistTrx.Rewind();

                                // Keeps the row's number, employer amount, coding, currency and
                                // rate fields but replaces the amount with dEmpBasic from
                                // GetEmployeeBasic. The trial argument is false whatever trialrun
                                // holds.
                                cComp.UpdateWages(PERIOD, CYCLE,
                                                EMPCODE, "BASIC",
                                                cPayHistTrx.NO,
                                                dEmpBasic,
                                                cPayHistTrx.AMT_ER,
                                                cPayHistTrx.DEPARTMENT,
                                                cPayHistTrx.COSTCENTER,
                                                cPayHistTrx.CATEGORY,
                                                cPayHistTrx.COMPANY,
                                                EMPLOYER_CPF_REF,
                                                cPayHistTrx.CPFTYPE,
                                                cPayHistTrx.SCURR_CODE,
                                                cPayHistTrx.FCURR_CODE,
                                                cPayHistTrx.EXCHANGE_RATE,
                                                cPayHistTrx.FAMOUNT_EE,
                                                cPayHistTrx.FAMOUNT_ER,
                                                cPayHistTrx.RATE,
                                                cPayHistTrx.FACTOR,
                                                cPayHistTrx.OT_TYPE,
                                                cPayHistTrx.DESCR,
                                                cPayHistTrx.DAY,
                                                cPayHistTrx.HOUR,
                                                cPayHistTrx.HOURLYRATE,
                                                cPayHistTrx.DAILYRATE,
                                                cPayHistTrx.DAILYAMT,
                                                cPayHistTrx.HOURLYAMT,
                                                cPayHistTrx.CV_AMT_EE,
                                                cPayHistTrx.CV_AMT_ER,
                                                dAmtForDay,
                                                false,
                                                sWhatBatchGrp);
                            }
                        }
                    }
                    else
                    {
                        // Non-salaried employees skip the wage-hide check; their row is rewritten
                        // whenever it exists.
                        if (cPayHistTrx != null && cPayHistTrx.RowCount > 0)
                        {
                            cPayHistTrx.Rewind();

                            // Same rewrite as the salaried branch: existing history fields with
                            // dEmpBasic as the amount and the trial argument false.
                            cComp.UpdateWages(PERIOD, CYCLE,
                                            EMPCODE, "BASIC",
                                            cPayHistTrx.NO,
                                            dEmpBasic,
                                            cPayHistTrx.AMT_ER,
                                            cPayHistTrx.DEPARTMENT,
                                            cPayHistTrx.COSTCENTER,
                                            cPayHistTrx.CATEGORY,
                                            cPayHistTrx.COMPANY,
                                            EMPLOYER_CPF_REF,
                                            cPayHistTrx.CPFTYPE,
                                            cPayHistTrx.SCURR_CODE,
                                            cPayHistTrx.FCURR_CODE,
                                            cPayHistTrx.EXCHANGE_RATE,
                                            cPayHistTrx.FAMOUNT_EE,
                                            cPayHistTrx.FAMOUNT_ER,
                                            cPayHistTrx.RATE,
                                            cPayHistTrx.FACTOR,
                                            cPayHistTrx.OT_TYPE,
                                            cPayHistTrx.DESCR,
                                            cPayHistTrx.DAY,
                                            cPayHistTrx.HOUR,
                                            cPayHistTrx.HOURLYRATE,
                                            cPayHistTrx.DAILYRATE,
                                            cPayHistTrx.DAILYAMT,
                                            cPayHistTrx.HOURLYAMT,
                                            cPayHistTrx.CV_AMT_EE,
                                            cPayHistTrx.CV_AMT_ER,
                                            dAmtForDay,
                                            false,
                                            sWhatBatchGrp);
                        }
                    }

                    main.TRANSACTIONS.Commit();
                    bCommitted = true;

                    main.RELOADBASIC = true;
                    main.RECALC = false;
                    main.IS_PROCESS = false;
                    if (EPayrollSession.CasualLabourSystem == "1")
                    {
                        main.CTYPE = "CASUAL";
                    }
                    else
                    {
                        main.CTYPE = "";
                    }
                    main.TRIAL_RUN = trialrun;
                    main.BATCH_GROUP = sWhatBatchGrp;
                    main.COUNTRY = sWhatCountry;
                    main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    if (CYCLE.Trim() == "B" && sWhatTrial == 'T')
                    {
                        main.CTYPE = "BONUSTRIAL";
                        main.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "B")
                    {
                        main.CTYPE = "BONUS";
                        main.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {
                        main.CTYPE = "SPECIAL";
                        main.Process(EMPCODE);
                    }
                    else
                        main.Process(EMPCODE);

                    // A second pass with the same dispatch runs only when main reports SCRIPT_RUN
                    // and the page's SCRIPT_EMP_RUN is also true.
                    if (main.SCRIPT_RUN == true && SCRIPT_EMP_RUN == true)
                    {
                        if (CYCLE.Trim() == "B" && sWhatTrial == 'T')
                        {
                            main.CTYPE = "BONUSTRIAL";
                            main.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "B")
                        {
                            main.CTYPE = "BONUS";
                            main.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "S")
                        {
                            main.CTYPE = "SPECIAL";
                            main.Process(EMPCODE);
                        }
                        else
                            main.Process(EMPCODE);
                    }
                }
                catch (Exception ex)
                {
                    // Each failure is logged through a freshly opened adapter, with source
                    // "PAYDETAIL.ASPX.CS" and action "PROCESS", and that adapter is closed again
                    // right away.
                    string message = ex.Message.ToString();
                    PayrollRunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
                    PayrollRunObj.OpenDB();

                    PayrollRunObj.LogThis(message, 0, "PAYDETAIL.ASPX.CS", PERIOD, CYCLE, "", "PROCESS");
                    PayrollRunObj.CloseDB();

                    // Rolls back only before the commit; a failure after the commit leaves the
                    // committed writes in place.
                    if (!bCommitted)
                        main.TRANSACTIONS.Rollback();

                    // Newlines are removed and "... " is appended, for example "Timeout\nexpired"
                    // becomes "Timeoutexpired... ".
                    sSaveMessage = message.Trim().Replace("\n", "") + "... ";
                }
            }
            // Reached after the try block whether it succeeded, failed or was skipped; main's
            // connection is closed before the page opens its own.
            main.CONNECTIONS.Close();

            // An existing RunObj is reused; otherwise one is created. The page connection and
            // transaction from NewConnection(true) are handed to the adapter and its DB wrapper.
            RunObj = (RunObj == null) ? new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter() : RunObj;
            NewConnection(true);
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // Only the app setting TriggerTurboProcess = "1" pushes the employee's data to P_HTRX
            // for the period; a missing setting or any other value skips it.
            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null &&
                System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true);
            }

            // The adapter's transaction is committed and the connection ended, whether or not the
            // P_HTRX push ran.
            RunObj.DB.TransCommit();
            EndConnection();

            // A second page connection serves the grid reload and the audit insert.
            NewConnection(false);
            InitializeGrid();
            Refresh();

            // One audit record per call, written on P_HTRX with the user, the current time, the
            // employee, the period and the cycle, including when processing was skipped or failed.
            auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(CONNECTIONS, TRANSACTIONS);

            auditmain.Generate("P_HTRX", "PRORATE MODIFY PAY SPECIAL", "", "", UserID, DateTime.Now,
                                EMPCODE, "PRORATE", "PRORATE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY SPECIAL",
                                PERIOD, CYCLE);

            auditmain = null;

            // Clears the row-editing flag so the redisplayed grid is out of edit mode; the
            // connection is then ended and the new-allowance button enabled again.
            Session["bRowEditing"] = false;
            RefreshDisplay();
            EndConnection();
            btnNewAllow.Enabled = true;
            main = null;
        }

        #endregion Main Process
    }
}
