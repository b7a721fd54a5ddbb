/*
 * Recalculates one employee's pay record through an INDO_MAIN proration run and then refreshes the
 * pay detail page. Employee, company-country, overtime profile, PAYPARA1 and SDF settings are read
 * first. Inside one transaction on the INDO_MAIN connection, INITIALIZATIONS, BASICSALARY,
 * FIXEDALLOWANCE, GROSSRATEPAY and OVERTIME objects are configured; they all share one
 * COMPUTATIONS instance, which writes the BASIC wage rows. Allowances, gross rate pay and
 * pre-overtime are then regenerated, and the transaction is committed before INDO_MAIN processes
 * the employee by cycle type. The order matters because later objects copy values that earlier
 * calls compute. Afterwards the page's own connection is used to push data to P_HTRX, reload the
 * grid, audit the change and redisplay.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Net.Mail;
using System.Net.Mime;

using System.Configuration;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Infragistics.WebUI.UltraWebGrid;

using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Works on the page fields PERIOD, CYCLE, EMPCODE and PAY_TYPE. Every step up to and
        /// including the commit runs on the INDO_MAIN connection and transaction. The grid reload,
        /// the audit and the display refresh afterwards use the page's CONNECTIONS and
        /// TRANSACTIONS. They run even when the employee is skipped or an exception is caught.
        /// </summary>
        protected void Run_ProrateIndo()
        {
            // Batch group for every wage write and process call. It stays "DEFAULT" unless
            // txtBatch holds non-blank text, in which case that text is used untrimmed.
            string BG = "DEFAULT";
            string owGroup = "";
            // These codes start empty and are filled only when the employee loads with a non-null
            // PAY_GROUP. Otherwise every later lookup and assignment receives the empty values.
            string categoryCode = ""; ;
            string costCenter = ""; ;
            string departmentCode = ""; ;

            string basicrateCode = "";
            double pointamt = 0;
            string svsperiod = "";
            double pcDefaultFUNDRate = 0;
            string svscode = "";
            double svspoint = 0;
            string dayrateFmlrCode = "";
            string nplrateFmlrCode = "";
            double DayWorkPerWeek = 0;
            bool isSemiMonthlyStaff = false;

            double tServeAmt = 0;
            double HoursWorkPerYear = 0;
            string PAYPARAOT_PROFILECODE = "";
            int nMonthForShiftAvg = 0;

            double CS_CEILING = 0;
            double CS_CEILING_SEC = 0;
            string CS_CODE = "";
            string CS_CODE1 = "";
            string CS_OT_CEILING_BASIC = "";
            double CS_OT_CEILING_MAX = 0;
            double CS_OT_CEILING_MIN = 0;
            string EmployeeCompanyCode = "";
            string EmployeeCountry = "";
            // Starts as "F", so an employee that fails to load is not treated as semi-monthly by
            // the gross rate pay setup, which compares against "T".
            string semimth = "F";
            double MidMonthAmt = 0;
            double MidMonthPercent = 0;

            string returnFundInitial = "";
            string returnIsCP22AOld = "";

            double cpf_sdf_min = 0;

            bool bIsEnableScpSalary = false;
            bool bTrial = false;
            char strTrial = 'F';

            string is_thresholdrate = string.Empty;
            string mmth_allw_prorate_basic = string.Empty;
            string mmthprorate = string.Empty;
            string cp38code = string.Empty;
            string is_fix_grp = string.Empty;
            string is_fix_npl = string.Empty;
            string is_premium_grp = string.Empty;
            string restday_fund = string.Empty;
            string restday_npl = string.Empty;
            string restday_ot = string.Empty;
            string code5 = string.Empty;
            string code6 = string.Empty;

            string prorate_allw_fmlrX = string.Empty;
            string prorate_allw_fmlr = string.Empty;

            bool cycle_isxmonth = false;
            bool is_xmonth = false;
            bool XMonth_EMPLOYEE = false;

            // Set later from the System PAYROLL_CUSTOM_TORMENEX setup value. It is pushed to
            // COMPUTATIONS, FIXEDALLOWANCE, OVERTIME and GROSSRATEPAY.
            bool TORMENEX_ENABLED = false;
            if (ddlTrialMode.SelectedValue != null)
            {
                // Trial mode is decided by the first character of the selected value alone. Any
                // value starting with 'T' means trial. strTrial mirrors bTrial as a char for the
                // keyed loads that take it.
                bTrial = ddlTrialMode.SelectedValue[0] == 'T';
                if (bTrial)
                {
                    strTrial = 'T';
                }
                else
                {
                    strTrial = 'F';
                }
            }

            // Placeholder dates used when the employee does not load. "01/01/1900" parses to the
            // same date whether the culture reads day or month first.
            DateTime hireddate = DateTime.Parse("01/01/1900");
            DateTime dateofbirth = DateTime.Parse("01/01/1900");
            DateTime terminateddate = DateTime.Parse("01/01/1900");

            DataTable companyottable = new DataTable();
            _PPARA_OT companyOT;
            // One Library instance is shared with the initializer, basic salary, gross rate pay
            // and overtime objects.
            Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
            if (txtBatch != null && txtBatch.Text.Trim() != "")
            {
                BG = txtBatch.Text;
            }

            // Country comes from the session token. It is read again below with null and empty
            // checks that fall back to "SINGAPORE" for the INDO_MAIN country.
            EmployeeCountry = Convert.ToString(((EPayrollToken)Context.Session["EPayrollToken"]).Country);

            INDO_MAIN prorate;
            // Every data object below is constructed with this object's CONNECTIONS and
            // TRANSACTIONS, so all payroll reads and writes in this run share its connection.
            prorate = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            prorate.ISENCRYPT = EPayrollSession.IsEncrypt;
            prorate.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            prorate.LOGIN_USER = UserID;
            // RELOADBASIC true and RECALC false are set here for the first setup and set again
            // after the commit, before processing.
            prorate.RELOADBASIC = true;
            prorate.RECALC = false;
            prorate.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            prorate.BATCH_GROUP = "DEFAULT";
            prorate.IS_ADJ_BASIC = chkIsAdjustBasic.Checked == true ? "T" : "F";
            // A CasualLabourSystem value of "1" selects the CASUAL calculation type. Anything else
            // leaves CTYPE blank until the cycle routing after the commit overrides it.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                prorate.CTYPE = "CASUAL";
            }
            else
            {
                prorate.CTYPE = "";
            }

            prorate.TRIAL_RUN = bTrial;
            prorate.BATCH_GROUP = BG;
            prorate.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            //SINGAPORE
            
            if (Context.Session["EPayrollToken"] != null && ((EPayrollToken)Context.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)Context.Session["EPayrollToken"]).Country!=null)
            {
                EmployeeCountry = Convert.ToString(((EPayrollToken)Context.Session["EPayrollToken"]).Country);
                prorate.COUNTRY = Convert.ToString(((EPayrollToken)Context.Session["EPayrollToken"]).Country);
            }
            else 
            {//SINGAPORE
                prorate.COUNTRY = "SINGAPORE"; 
            }

            _EMPLOYEE emp;
            emp = new _EMPLOYEE(prorate.CONNECTIONS, prorate.TRANSACTIONS);
            // Employee fields are copied only if the load succeeds and PAY_GROUP is non-null.
            // isSemiMonthlyStaff ignores case and padding, while semimth keeps the raw IS_SEMI_MTH
            // text.
            if (emp.LoadByKey(EMPCODE))
            {
                if (emp.PAY_GROUP != null)
                {
                    owGroup = emp.PAY_GROUP;
                    costCenter = emp.COST_CENTRE_CODE;
                    departmentCode = emp.DEPARTMENT_CODE;
                    categoryCode = emp.CATEGORY_CODE;
                    basicrateCode = emp.FCURR_CODE;
                    pointamt = emp.POINT_AMT;
                    pcDefaultFUNDRate = emp.SVS_PERCENT;
                    svsperiod = emp.SVS_PERIOD;
                    svscode = emp.SERVICE_CODE;
                    svspoint = emp.SERVICE_POINT;
                    EmployeeCompanyCode = emp.COMPANYCODE;
                    CS_CODE = emp.CLASSIFICATION_CODE;
                    dayrateFmlrCode = emp.DAYRATE_FMLR_CODE;
                    DayWorkPerWeek = emp.DAY_WORK_PERWEEK;
                    nplrateFmlrCode = emp.NPLRATE_FMLR_CODE;
                    isSemiMonthlyStaff = emp.IS_SEMI_MTH.Trim().ToUpper() == "T";
                    semimth = emp.IS_SEMI_MTH;
                    MidMonthAmt = emp.MID_MTH_AMT;
                    MidMonthPercent = emp.MID_MTH_PERCENT;
                    returnFundInitial = emp.FUND_INITIAL;
                    returnIsCP22AOld = emp.IS_CP22A_OLD;
                    tServeAmt = emp.TOTAL_SERVAMT;
                    dateofbirth = emp.DOB;
                    hireddate = emp.HIRED_DATE;
                    terminateddate = emp.TERMINATION_DATE;
                    MidMonthAmt = emp.MID_MTH_AMT;
                    MidMonthPercent = emp.MID_MTH_PERCENT;
                    this.EMPLOYER_CPF_REF = emp.EMPLOYER_CPF_REF;
                    categoryCode = emp.CATEGORY_CODE;
                }
            }

            _COMPANIES_COUNTRIES comp;
            comp = new _COMPANIES_COUNTRIES(prorate.CONNECTIONS, prorate.TRANSACTIONS);
            // The company-country row is keyed by the employee's company code and the session
            // country. Its trimmed PROFILECODE is the key for both the overtime table and
            // PAYPARA1. If no row loads, the profile code stays "".
            if (comp.LoadByKey(EmployeeCompanyCode, EmployeeCountry))
            {
                PAYPARAOT_PROFILECODE = comp.PROFILECODE.Trim();
            }

            companyOT = new _PPARA_OT(prorate.CONNECTIONS, prorate.TRANSACTIONS);
            // The overtime table is loaded only for a non-blank profile code. Otherwise
            // companyottable stays an empty DataTable and is still handed to gross rate pay and
            // overtime.
            if (PAYPARAOT_PROFILECODE != null && PAYPARAOT_PROFILECODE.Trim() != "" && companyOT.LoadAll(PAYPARAOT_PROFILECODE.Trim()))
            {
                companyottable = companyOT.GetDataSet.Tables[0];
            }

            _PAYPARA1 pay;
            pay = new _PAYPARA1(prorate.CONNECTIONS, prorate.TRANSACTIONS);
            // Profile parameters are loaded by the profile code. If the load fails, the hours,
            // shift-average months, ceilings and prorate formulas all keep their zero or empty
            // defaults.
            if (pay.LoadByKey(PAYPARAOT_PROFILECODE))
            {
                HoursWorkPerYear = pay.HRS_WRK_PERYR;
                nMonthForShiftAvg = pay.SHF_AVG_MTH;
                CS_CODE1 = pay.CODE1;
                CS_OT_CEILING_BASIC = pay.OT_CEILING_BASIC;
                CS_OT_CEILING_MAX = pay.OT_CEILING_MAX;
                CS_OT_CEILING_MIN = pay.OT_CEILING_MIN;

                // Script salary injection is on only when ENABLE_SC_INJECT trims to exactly "T".
                // It enables the script overrides of the basic, daily and hourly rates and sets
                // SCRIPT_RUN on the allowance, gross rate pay and overtime objects.
                bIsEnableScpSalary = (pay.ENABLE_SC_INJECT.Trim() == "T");
                is_thresholdrate = pay.IS_HIRE_TRMT_PRORATE;
                mmthprorate = pay.HIRE_TERMINATE_PRORATE;
                mmth_allw_prorate_basic = pay.MVC;
                string subject_npl = pay.SUBJECT_NPL;
                cp38code = pay.CP38_CODE;
                is_fix_grp = pay.IS_FIX_GRP;
                is_fix_npl = pay.IS_FIX_NPL;
                is_premium_grp = pay.IS_PREMIUM_GRP;
                prorate_allw_fmlr = pay.PRORATE_ALLW_FMLR;
                restday_fund = pay.RESTDAY_FUND;
                restday_npl = pay.RESTDAY_NPL;
                restday_ot = pay.RESTDAY_OT;
                code5 = pay.CODE5;
                code6 = pay.CODE6;
                cycle_isxmonth = Convert.ToBoolean(pay.IS_XMONTH);
                // Trimmed because this formula code is copied unchanged to both FIXEDALLOWANCE and
                // GROSSRATEPAY.
                prorate_allw_fmlrX = pay.PRORATE_ALLW_FMLRX.Trim();

                string enableCFund = string.Empty;
                enableCFund = pay.ENABLE_CFUND == null ? string.Empty : pay.ENABLE_CFUND.Trim();
            }

            _SDF sdf;
            sdf = new _SDF(prorate.CONNECTIONS, prorate.TRANSACTIONS);
            // The SDF row is keyed by PERIOD converted to an integer when it parses as one. A
            // PERIOD such as "ABC" fails isNumeric and leaves the key at 1900. When nothing loads,
            // the three ceilings stay 0 for gross rate pay.
            int checktax = 1900;
            if (lib.isNumeric(PERIOD, System.Globalization.NumberStyles.Integer))
            {
                checktax = Convert.ToInt32(PERIOD);
            }
            if (sdf.LoadByKey(checktax))
            {
                // Positions the reader on the first loaded row before its SDF, SDF_MAX and SDF_MIN
                // columns are read.
                sdf.Rewind();
                CS_CEILING = sdf.SDF;
                CS_CEILING_SEC = sdf.SDF_MAX;
                cpf_sdf_min = sdf.SDF_MIN;
            }

            // CheckTerm runs three times here. The employee is processed only when its result is
            // none of "NT", "T" and "NA". Otherwise the whole calculation is skipped, but the
            // connection cleanup and page refresh after this block still run.
            if (prorate.CheckTerm(EMPCODE) != "NT" &&
                prorate.CheckTerm(EMPCODE) != "T" && prorate.CheckTerm(EMPCODE) != "NA")
            {
                // Records that the commit has happened, so the catch block does not roll back a
                // transaction the later processing steps have already committed.
                bool bCommitted = false;
                try
                {
                    // A fresh transaction is assigned to the INDO_MAIN object before the
                    // calculators are built, so the objects constructed from here on receive it.
                    prorate.TRANSACTIONS = prorate.CONNECTIONS.BeginTransaction();

                    // Built on the page's CONNECTIONS and TRANSACTIONS rather than the INDO_MAIN
                    // pair. It is used only for the BASIC, DAILY_RATE and HOURLY_RATE formula
                    // lookups and is released after them.
                    Lorrerex.PayrollScript.Core.SCRIPT_MAIN objmain_SCP = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

                    _P_HTRX oWages = new _P_HTRX(prorate.CONNECTIONS, prorate.TRANSACTIONS);


                    _EMP_ALW empa = new _EMP_ALW(prorate.CONNECTIONS, prorate.TRANSACTIONS);


                    _P_DTRXAW dtrx = new _P_DTRXAW(prorate.CONNECTIONS, prorate.TRANSACTIONS);

                    if (bTrial)
                    {
                        // Loads the employee's allowance detail rows for this period and cycle,
                        // with strTrial as the last key part. Both branches pass the same
                        // arguments.
                        dtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, strTrial);
                    }
                    else
                    {
                        dtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, strTrial);
                    }

                    prorate.ISPRORATEALLOWANCE = true;

                    prorate.PROFILECODE = PAYPARAOT_PROFILECODE;
                    INITIALIZATIONS init;
                    // INITIALIZATIONS and COMPUTATIONS take the cycle before the period. The
                    // calculators built below take the period first, so the argument order must be
                    // kept per constructor.
                    init = new INITIALIZATIONS(EMPCODE.Trim(), CYCLE, PERIOD, prorate.CONNECTIONS, prorate.TRANSACTIONS);
                    COMPUTATIONS com;
                    com = new COMPUTATIONS(EMPCODE.Trim(), CYCLE, PERIOD, prorate.CONNECTIONS, prorate.TRANSACTIONS);
                    BASICSALARY basic;
                    basic = new BASICSALARY(EMPCODE.Trim(), PERIOD, CYCLE, prorate.CONNECTIONS, prorate.TRANSACTIONS);
                    FIXEDALLOWANCE fixedallowance;
                    fixedallowance = new FIXEDALLOWANCE(EMPCODE.Trim(), PERIOD, CYCLE, prorate.CONNECTIONS, prorate.TRANSACTIONS);
                    GROSSRATEPAY grpay;
                    grpay = new GROSSRATEPAY(EMPCODE.Trim(), PERIOD, CYCLE, prorate.CONNECTIONS, prorate.TRANSACTIONS);
                    OVERTIME ot;
                    ot = new OVERTIME(EMPCODE.Trim(), PERIOD, CYCLE, prorate.CONNECTIONS, prorate.TRANSACTIONS);

                    _E_SETUP0 setupE;
                    setupE = new _E_SETUP0(prorate.CONNECTIONS, prorate.TRANSACTIONS);

                    _CATEGORY cat;
                    cat = new _CATEGORY(prorate.CONNECTIONS, prorate.TRANSACTIONS);

                    // The TORMENEX setting is "on" only when the value is exactly "1" after
                    // trimming. The x-month handling applies only when that setting and the
                    // profile's IS_XMONTH flag are both on.
                    if (setupE.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") && setupE.VALUE != null && setupE.VALUE.Trim() == "1")
                    {
                        TORMENEX_ENABLED = true;
                    }
                    else
                    {
                        TORMENEX_ENABLED = false;
                    }

                    // The x-month handling applies only when the TORMENEX setting and the
                    // profile's IS_XMONTH are both on.
                    if (TORMENEX_ENABLED && cycle_isxmonth)
                    {
                        is_xmonth = true;
                    }
                    else
                    {
                        is_xmonth = false;
                    }

                    // The employee counts as x-month only if the category loads as active and its
                    // IS_XMONTH is true. A blank category code is looked up as an empty key.
                    if (cat.LoadByActiveKey(categoryCode.Trim()) && cat.IS_XMONTH == true)
                    {
                        XMonth_EMPLOYEE = true;
                    }
                    else
                    {
                        XMonth_EMPLOYEE = false;
                    }


                    setupE = null;

                    // The three x-month flags are pushed to every calculator before any
                    // computation runs, so each one sees the same mode.
                    com.IS_XMONTH = is_xmonth;
                    com.XMONTH_EMPLOYEE = XMonth_EMPLOYEE;
                    com.TORMENEX_ENABLED = TORMENEX_ENABLED;

                    init.XMONTH_EMPLOYEE = XMonth_EMPLOYEE;
                    init.IS_XMONTH = is_xmonth;

                    basic.XMONTH_EMPLOYEE = XMonth_EMPLOYEE;
                    basic.IS_XMONTH = is_xmonth;

                    fixedallowance.IS_XMONTH = is_xmonth;
                    fixedallowance.TORMENEX_ENABLED = TORMENEX_ENABLED;
                    fixedallowance.XMONTH_EMPLOYEE = XMonth_EMPLOYEE;
                    fixedallowance.PRORATE_ALLW_FMLRX = prorate_allw_fmlrX;

                    ot.IS_XMONTH = is_xmonth;
                    ot.XMONTH_EMPLOYEE = XMonth_EMPLOYEE;
                    ot.TORMENEX_ENABLED = TORMENEX_ENABLED;

                    grpay.TORMENEX_ENABLED = TORMENEX_ENABLED;
                    grpay.IS_XMONTH = is_xmonth;
                    grpay.XMONTH_EMPLOYEE = XMonth_EMPLOYEE;
                    grpay.PRORATE_ALLW_FMLRX = prorate_allw_fmlrX;


                    // Runs before any PERIODSTARTDATE, PERIODMIDDATE or PERIODENDDATE is copied
                    // from COMPUTATIONS into the other calculators.
                    com.CalculateCrossPeriods();


                    com.HIRE_TERMINATE_PRORATE = mmthprorate;
                    com.CODE5 = code5;
                    com.CODE6 = code6;
                    com.COUNTRY = EmployeeCountry;
                    //================================= Calibration of Profile Parameter ========================
                    init.Com = com;
                    init.lib = lib;
                    init.PAY_GROUP = owGroup;
                    init.TERMINATION_DATE = terminateddate;
                    init.HIRED_DATE = hireddate;
                    init.DAYRATE_FMLR_CODE = dayrateFmlrCode;
                    init.NPLRATE_FMLR_CODE = nplrateFmlrCode;
                    init.PAY_TYPE = PAY_TYPE;
                    init.ISSEMIMONTHLYSTAFF = isSemiMonthlyStaff;
                    init.IS_SEMI_MTH = semimth;
                    init.DOB = dateofbirth;
                    init.MID_MTH_AMT = MidMonthAmt;
                    init.MID_MTH_PERCENT = MidMonthPercent;
                    init.HRS_WORK_PERYEAR = HoursWorkPerYear;
                    init.DAY_WORK_PERWEEK = DayWorkPerWeek;
                    init.FUND_INITIAL = returnFundInitial;
                    init.IS_CP22A_OLD = returnIsCP22AOld;

                    init.FCURR_CODE = basicrateCode;

                    init.PROFILECODE = PAYPARAOT_PROFILECODE;

                    // Uses the first row of the loaded employee table. If the employee did not
                    // load and that table has no row, the indexing throws, and the catch block
                    // logs the error and rolls back. This call must come before the basic salary
                    // setup, which copies the values it derives.
                    init.InitializeAll(false, emp.GetDataSet.Tables[0].Rows[0]);

                    basic.PAY_GROUP = owGroup;
                    basic.COMPANYCODE = EmployeeCompanyCode;
                    basic.COMPANY = EmployeeCompanyCode;
                    basic.PROFILECODE = PAYPARAOT_PROFILECODE;
                    basic.RELOADBASIC = true;
                    basic.BATCH_GROUP = BG;
                    basic.SCRIPT_RUN = false;
                    basic.TRIAL_RUN = bTrial;
                    basic.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    basic.PERIODMIDDATE = com.PERIODMIDDATE;
                    basic.PERIODENDDATE = com.PERIODENDDATE;
                    basic.DOB = dateofbirth;
                    basic.CATEG = categoryCode;
                    basic.DEPT = departmentCode;
                    basic.COSTCENTER = costCenter;
                    basic.FCURR_CODE = basicrateCode;
                    basic.HIRED_DATE = hireddate;
                    basic.TERMINATION_DATE = terminateddate;
                    basic.DAYRATE_FMLR_CODE = dayrateFmlrCode;
                    basic.HIRE_TERMINATE_PRORATE = mmthprorate;
                    basic.MVC = mmth_allw_prorate_basic;
                    basic.NPLRATE_FMLR_CODE = nplrateFmlrCode;
                    basic.PAY_TYPE = PAY_TYPE;
                    // The work-day, hours, staff-type and month values are copied from the
                    // initializer. Its period dates, assigned after the COMPUTATIONS ones, are the
                    // ones that remain on the basic salary object.
                    basic.ISMONTHLYSTAFF = init.ISMONTHLYSTAFF;
                    basic.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    basic.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    basic.HRSWORKPERDAY = init.HRSWORKPERDAY;
                    basic.HRSWORKPERYEAR = init.HRSWORKPERYEAR;
                    basic.DAYWORKPERWEEK = init.DAYSWORKPERWEEK;
                    basic.ISMONTHLYSTAFF = init.ISMONTHLYSTAFF;
                    basic.ISDAILYSTAFF = init.ISDAILYSTAFF;
                    basic.ISHOURLYSTAFF = init.ISHOURLYSTAFF;
                    basic.NMONTH = init.NMONTH;
                    basic.NYEAR = init.NYEAR;
                    basic.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    basic.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    basic.WKDAYVALUE = init.WKDAYVALUE;
                    basic.NWKMONTH = init.NWKMONTH;
                    basic.PERIODSTARTDATE = init.PERIODSTARTDATE;
                    basic.PERIODMIDDATE = init.PERIODMIDDATE;
                    basic.PERIODENDDATE = init.PERIODENDDATE;
                    basic.IS_HIRE_TRMT_PRORATE = is_thresholdrate;
                    basic.LASTMTHNDAYS = init.LASTMTHNDAYS;
                    basic.IS_SEMI_MTH = semimth;
                    basic.ISSEMIMONTHLYSTAFF = isSemiMonthlyStaff;
                    basic.MID_MTH_AMT = MidMonthAmt;
                    basic.MID_MTH_PERCENT = MidMonthPercent;
                    basic.EMPLOYER_CPF_REF = this.EMPLOYER_CPF_REF;

                    basic.Com = com;
                    basic.Lib = lib;

                    // Career salary lookups by key. NEW becomes the base salary and feeds the
                    // daily and hourly rates. OLD becomes the previous salary for overtime and
                    // gross rate pay. L2MTH is the gross rate pay's last-two-month salary.
                    double dNewbasicrate = basic.GetBasicSalaryFromCareer("NEW");
                    double doldbasicrate = basic.GetBasicSalaryFromCareer("OLD");
                    double dlastbasicrate = basic.GetBasicSalaryFromCareer("LAST");
                    double dLast2Mthbasicrate = basic.GetBasicSalaryFromCareer("L2MTH");
                    double dMVCnew = basic.GetBasicSalaryFromCareer("NEW_MVC");
                    double dMVCold = basic.GetBasicSalaryFromCareer("OLD_MVC");

                    // Both the current and the previous base salary on the basic object are set to
                    // the new career rate. The old rate is given only to overtime and gross rate
                    // pay.
                    double dBasicPay = dNewbasicrate;
                    basic.BASESALARY = dBasicPay;
                    basic.BASEPREVIOUSSALARY = dBasicPay;


                    // The result of GetEmployeeBasic is kept as the amount written back into the
                    // stored BASIC wage row after overtime. DAYSWORKPERMONTH is read after this
                    // call.
                    double tHourwage = basic.GetEmployeeBasic(false, "");
                    double dBasicwage = basic.DAYSWORKPERMONTH;
                    double dDaysWorkedPerMonth = basic.DAYSWORKPERMONTH;

                    // The script value replaces the basic pay and new rate only when injection is
                    // enabled and the script returns nonzero. A zero result keeps the career rate.
                    // The override comes before the rate calculation below, so the daily and
                    // hourly rates follow the script value.
                    if (bIsEnableScpSalary == true && objmain_SCP.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dBasicPay = objmain_SCP.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                        dNewbasicrate = objmain_SCP.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                    }
                   
                    // Both rates are derived from the new basic rate together with the
                    // initializer's work pattern. The script overrides just after may replace
                    // either one independently.
                    double dDailyRate = com.GetEmployeeDailyRate(dNewbasicrate, init.HRSWORKPERDAY, init.WKDAYVALUE, init.NWKMONTH, init.WORKDAYFIRSTHALF, init.WORKDAYSECONDHALF, init.LASTMTHNDAYS, init.DAYSWORKPERWEEK, init.HRSWORKPERYEAR);
                    double dHourlyRate = com.GetEmployeeHourlyRate(dNewbasicrate, "BASIC", (double)init.MONTHPERYEAR, init.HRSWORKPERYEAR, init.HRSWORKPERDAY, init.ALLOWANCESUBNPL);

                    if (bIsEnableScpSalary == true && objmain_SCP.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dDailyRate = objmain_SCP.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE);
                    }
                    if (bIsEnableScpSalary == true && objmain_SCP.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
                    {
                        dHourlyRate = objmain_SCP.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE);
                    }

                    // The basic pay written depends on the first PAY_TYPE character. For D it is
                    // days worked times the daily rate: 22 days at 100 gives 2200. H multiplies
                    // the same days by the hourly rate. S writes the basic pay unchanged. Any
                    // other type writes no BASIC row here. Both currency codes are passed as
                    // "SGD".
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D")
                    {
                        dBasicPay = dDaysWorkedPerMonth * dDailyRate;
                        com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0,
                                             dBasicPay, 0, departmentCode, costCenter, categoryCode,
                                             EmployeeCompanyCode, "", "", "SGD", "SGD", 0,
                            0, 0, 0, 0, "", "", 0, 0, dHourlyRate, dDailyRate, 0, 0, 0, 0, dDaysWorkedPerMonth,
                            bTrial, BG);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H")
                    {
                        dBasicPay = dDaysWorkedPerMonth * dHourlyRate;
                        // The hourly branch takes department, cost centre, category and company
                        // from the basic salary object, where the daily branch uses the employee's
                        // values directly. Both sets come from the same loaded employee.
                        com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0,
                                             dBasicPay, 0, basic.DEPT, basic.COSTCENTER,
                                             basic.CATEG, basic.COMPANY, "", "", "SGD", "SGD",
                            0, 0, 0, 0, 0,
                            "", "", 0, 0, dHourlyRate, dDailyRate,
                            0, 0, 0, 0, dDaysWorkedPerMonth, bTrial, BG);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S")
                    {
                        com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0,
                                             dBasicPay, 0, basic.DEPT, basic.COSTCENTER,
                            basic.CATEG, basic.COMPANY, "", "", "SGD", "SGD", 0, 0, 0, 0,
                            0, "", "", 0, 0, dHourlyRate, dDailyRate, 0, 0, 0, 0, dDaysWorkedPerMonth,
                            bTrial, BG);
                    }

                    // The final rates, including any script override, are stored on the basic
                    // object after the BASIC wage row is written.
                    basic.DAILYRATE = dDailyRate;
                    basic.HOURLYRATE = dHourlyRate;

                    ot.BASESALARY = dNewbasicrate;
                    ot.BASEPREVIOUSSALARY = doldbasicrate;

                    ot.EMPLOYER_CPF_REF = this.EMPLOYER_CPF_REF;

                    //Grader Pay
                    grpay.BASESALARY = dNewbasicrate;
                    grpay.BASEPREVIOUSSALARY = doldbasicrate;
                    grpay.LAST2MTHSALARY = dLast2Mthbasicrate;
                    grpay.EMPLOYER_CPF_REF = this.EMPLOYER_CPF_REF;
                    // Released after the last formula lookup. No script value is read after this
                    // point.
                    objmain_SCP = null;
                    //Fixed Allowance
                    fixedallowance.BATCH_GROUP = BG;
                    // Script mode for allowances follows the profile's injection setting, not a
                    // page flag.
                    fixedallowance.SCRIPT_RUN = bIsEnableScpSalary;
                    fixedallowance.TRIAL_RUN = bTrial;
                    fixedallowance.RELOADBASIC = true;
                    fixedallowance.COSTCENTER = costCenter;
                    fixedallowance.CATEGORY = categoryCode;
                    fixedallowance.DEPARTMENT = departmentCode;
                    fixedallowance.FCURR_CODE = basicrateCode;
                    fixedallowance.PROFILECODE = PAYPARAOT_PROFILECODE;
                    fixedallowance.COMPANY = EmployeeCompanyCode;
                    fixedallowance.COMPANYCODE = EmployeeCompanyCode;
                    fixedallowance.Com = com;
                    fixedallowance.TERMINATION_DATE = terminateddate;
                    fixedallowance.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    fixedallowance.PERIODMIDDATE = com.PERIODMIDDATE;
                    fixedallowance.PERIODENDDATE = com.PERIODENDDATE;
                    fixedallowance.POINT_AMT = pointamt;
                    fixedallowance.SVS_PERCENT = pcDefaultFUNDRate;
                    fixedallowance.SVS_PERIOD = svsperiod;
                    fixedallowance.SERVICE_CODE = svscode;
                    fixedallowance.SERVICE_POINT = svspoint;
                    fixedallowance.PAY_GROUP = owGroup;
                    fixedallowance.SVS_PERIOD = svsperiod;
                    fixedallowance.POINT_AMT = pointamt;
                    fixedallowance.SVS_PERCENT = pcDefaultFUNDRate;
                    fixedallowance.NK_NO = "";
                    fixedallowance.RFUND_CODE1 = "";
                    fixedallowance.RFUND_CODE2 = "";
                    fixedallowance.COMPANYCODE = EmployeeCompanyCode;
                    fixedallowance.EMPLOYER_CPF_REF = this.EMPLOYER_CPF_REF;

                    // Work-day halves and monthly-staff status come from the initializer, so this
                    // setup depends on InitializeAll having run.
                    fixedallowance.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    fixedallowance.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    fixedallowance.ISMONTHLYSTAFF = init.ISMONTHLYSTAFF;
                    fixedallowance.CP38_CODE = cp38code;
                    fixedallowance.PRORATE_ALLW_FMLR = prorate_allw_fmlr;
                    // Regenerates the fixed allowance pay transactions, passing a fresh CheckTerm
                    // result, and then inserts the service point record.
                    fixedallowance.GeneratePayTransaction("", prorate.CheckTerm(EMPCODE));

                    fixedallowance.InsertServicePoint(false);

                    //Gross Rate Pay
                    grpay.BATCH_GROUP = BG;
                    grpay.RELOADBASIC = true;
                    grpay.SCRIPT_RUN = bIsEnableScpSalary;
                    grpay.TRIAL_RUN = bTrial;
                    grpay.Com = com;
                    grpay.lib = lib;
                    grpay.PAY_GROUP = owGroup.Trim();
                    grpay.TERMINATION_DATE = terminateddate;
                    grpay.HIRED_DATE = hireddate;
                    grpay.IS_SEMI_MTH = semimth.Trim();
                    grpay.PAY_TYPE = PAY_TYPE.Trim();
                    grpay.ISSEMIMONTHLYSTAFF = semimth.Trim() == "T";
                    grpay.HRSWORKPERYEAR = HoursWorkPerYear;
                    grpay.SERVICE_CODE = svscode.Trim();
                    grpay.TOTAL_SERVAMT = tServeAmt;
                    grpay.NPLRATE_FMLR_CODE = nplrateFmlrCode.Trim();
                    grpay.DAYRATE_FMLR_CODE = dayrateFmlrCode.Trim();
                    grpay.CLASSIFICATION_CODE = CS_CODE.Trim();
                    grpay.SERVICE_POINT = svspoint;
                    grpay.POINT_AMT = pointamt;
                    grpay.COMPANYCODE = EmployeeCompanyCode.Trim();
                    grpay.PROFILECODE = PAYPARAOT_PROFILECODE.Trim();
                    grpay.SHF_AVG_MTH = nMonthForShiftAvg;
                    grpay.CODE1 = CS_CODE1.Trim();
                    grpay.OT_CEILING_BASIC = CS_OT_CEILING_BASIC.Trim();
                    grpay.OT_CEILING_MAX = CS_OT_CEILING_MAX;
                    grpay.OT_CEILING_MIN = CS_OT_CEILING_MIN;
                    //Begin CPF Enhancemangt Allowance Ceiling
                    grpay.SDF = CS_CEILING;
                    grpay.SDF_MAX = CS_CEILING_SEC;
                    grpay.SDF_MIN = cpf_sdf_min;
                    //End CPF Enhancemangt Allowance Ceiling
                    grpay.HRSWORKPERDAY = init.HRSWORKPERDAY;
                    grpay.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    grpay.PERIODMIDDATE = com.PERIODMIDDATE;
                    grpay.PERIODENDDATE = com.PERIODENDDATE;
                    grpay.CATEGORY = categoryCode;
                    grpay.COMPANYOTTABLE = companyottable;
                    grpay.COSTCENTER = costCenter;
                    grpay.CP38_CODE = cp38code;
                    
                    // Gross rate pay always gets a blank calculation type, whatever CTYPE the
                    // INDO_MAIN object holds.
                    grpay.CTYPE = "";
                    grpay.DEPARTMENT = departmentCode;
                    grpay.FCURR_CODE = basicrateCode;
                    grpay.IS_FIX_GRP = is_fix_grp;
                    grpay.IS_FIX_NPL = is_fix_npl;
                    grpay.IS_PREMIUM_GRP = is_premium_grp;
                    grpay.PRORATE_ALLW_FMLR = prorate_allw_fmlr;
                    grpay.RESTDAY_FUND = restday_fund;
                    grpay.RESTDAY_NPL = restday_npl;
                    grpay.RESTDAY_OT = restday_ot;
                    grpay.WKDAYVALUE = init.WKDAYVALUE;
                    grpay.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    grpay.WORKDAYSHALF = init.WORKDAYSECONDHALF;

                    grpay.EMPLOYER_CPF_REF = this.EMPLOYER_CPF_REF;
                    grpay.COUNTRY = EmployeeCountry;
                    // Recalculates gross rate pay allowances only after every property above is
                    // set, including the overtime table and the initializer's work-day values.
                    grpay.Recalc_Allw_GRP();

                    //OVERTIME
                    ot.COUNTRY = EmployeeCountry;
                    ot.RELOADBASIC = true;
                    ot.SCRIPT_RUN = bIsEnableScpSalary;
                    ot.TRIAL_RUN = bTrial;
                    ot.BATCH_GROUP = BG;
                    // The shared COMPUTATIONS object is pointed at the INDO_MAIN transaction again
                    // before overtime uses it.
                    com.TRANSACTIONS = prorate.TRANSACTIONS;
                    ot.Com = com;
                    ot.COMPANYOTTABLE = companyottable;
                    ot.lib = lib;
                    ot.PROFILECODE = PAYPARAOT_PROFILECODE;
                    ot.PAY_GROUP = owGroup;
                    ot.TERMINATION_DATE = terminateddate;
                    ot.ISSEMIMONTHLYSTAFF = isSemiMonthlyStaff;
                    ot.NPLRATE_FMLR_CODE = nplrateFmlrCode;
                    ot.DAYRATE_FMLR_CODE = dayrateFmlrCode;
                    ot.PAY_TYPE = PAY_TYPE;
                    ot.ISSEMIMONTHLYSTAFF = isSemiMonthlyStaff;
                    ot.HIRED_DATE = hireddate;
                    ot.CLASSIFICATION_CODE = CS_CODE;
                    ot.SERVICE_POINT = svspoint;
                    ot.POINT_AMT = pointamt;
                    ot.COMPANYCODE = EmployeeCompanyCode;
                    ot.PROFILECODE = PAYPARAOT_PROFILECODE;
                    ot.DEPARTMENT = departmentCode;
                    ot.COSTCENTER = costCenter;
                    ot.FCURR_CODE = basicrateCode;
                    ot.CATEGORY = categoryCode;
                    ot.CS_CODE1 = CS_CODE1.Trim();
                    ot.CS_OT_CEILING_MAX = CS_OT_CEILING_MAX;
                    ot.CS_OT_CEILING_MIN = CS_OT_CEILING_MIN;
                    ot.CS_OT_CEILING_BASIC = CS_OT_CEILING_BASIC;
                    ot.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    ot.PERIODMIDDATE = com.PERIODMIDDATE ;
                    ot.PERIODENDDATE = com.PERIODENDDATE;
                    ot.EMPLOYER_CPF_REF = this.EMPLOYER_CPF_REF;
                    
                    // Pre-overtime calculation with mode "C", run after gross rate pay and before
                    // the BASIC row is reloaded.
                    ot.CalPreOT("C");

                    // Reloads the stored BASIC wage row with the trial flag fixed at 'F', whatever
                    // bTrial is, so the rewrite below targets the non-trial row.
                    oWages.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC",
                        "WAGES", 'F');



                    // For an employee whose PAY_TYPE starts with S, the BASIC row is rewritten
                    // only when there is no session token or its SIsWageHIde is not "Y". For every
                    // other pay type it is rewritten whenever the row exists.
                    if (emp != null && !string.IsNullOrEmpty(emp.PAY_TYPE) && emp.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        if (Context.Session["EPayrollToken"] == null || ((EPayrollToken)Context.Session["EPayrollToken"]).SIsWageHIde != "Y")
                        {

                            if (oWages != null && oWages.RowCount > 0)
                            {
                                
                                oWages.Rewind();
                                // Rewrites the first reloaded row with its own stored fields, but
                                // the amount becomes the GetEmployeeBasic result, together with
                                // this page's employer CPF reference and the days worked. The
                                // trial flag is passed as false.
                                com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", oWages.NO,
                                    tHourwage, oWages.AMT_ER,
                                    oWages.DEPARTMENT, oWages.COSTCENTER, oWages.CATEGORY, oWages.COMPANY,
                                    this.EMPLOYER_CPF_REF, oWages.CPFTYPE, oWages.SCURR_CODE, oWages.FCURR_CODE,
                                    oWages.EXCHANGE_RATE, oWages.FAMOUNT_EE,
                                    oWages.FAMOUNT_ER, oWages.RATE, oWages.FACTOR, oWages.OT_TYPE,
                                    oWages.DESCR, oWages.DAY, oWages.HOUR, oWages.HOURLYRATE, oWages.DAILYRATE, oWages.DAILYAMT, oWages.HOURLYAMT, oWages.CV_AMT_EE,
                        oWages.CV_AMT_ER, dDaysWorkedPerMonth, false,
                                    BG);
                            }
                        }

                    }
                    else
                    {

                        if (oWages != null && oWages.RowCount > 0)
                        {
                            
                            oWages.Rewind();
                            com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", oWages.NO,
                                tHourwage, oWages.AMT_ER,
                                oWages.DEPARTMENT, oWages.COSTCENTER, oWages.CATEGORY, oWages.COMPANY,
                                this.EMPLOYER_CPF_REF, oWages.CPFTYPE, oWages.SCURR_CODE, oWages.FCURR_CODE, oWages.EXCHANGE_RATE, oWages.FAMOUNT_EE,
                                oWages.FAMOUNT_ER, oWages.RATE, oWages.FACTOR, oWages.OT_TYPE,
                                oWages.DESCR, oWages.DAY, oWages.HOUR, oWages.HOURLYRATE, oWages.DAILYRATE, oWages.DAILYAMT, oWages.HOURLYAMT, oWages.CV_AMT_EE,
                    oWages.CV_AMT_ER, dDaysWorkedPerMonth, false,
                                BG);
                        }
                    }

                    // Commits all writes above before processing, so a failure during processing
                    // no longer undoes them.
                    prorate.TRANSACTIONS.Commit();
                    bCommitted = true;

                    // Reapplies the run settings before processing. IS_PROCESS is set false and
                    // the country is the employee's session country.
                    prorate.RELOADBASIC = true;
                    prorate.RECALC = false;
                    prorate.IS_PROCESS = false;
                    if (EPayrollSession.CasualLabourSystem == "1")
                    {
                        prorate.CTYPE = "CASUAL";
                    }
                    else
                    {
                        prorate.CTYPE = "";
                    }
                    prorate.TRIAL_RUN = bTrial;
                    prorate.BATCH_GROUP = BG;
                    prorate.COUNTRY = EmployeeCountry;
                    prorate.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    // Routing by cycle: B in trial uses BONUSTRIAL through ProcessBonus, and B
                    // otherwise uses BONUS. S uses SPECIAL through Process. Any other cycle calls
                    // Process with the CTYPE set just above.
                    if (CYCLE.Trim() == "B" && strTrial == 'T')
                    {
                        prorate.CTYPE = "BONUSTRIAL";
                        prorate.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "B")
                    {
                        prorate.CTYPE = "BONUS";
                        prorate.ProcessBonus(EMPCODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {

                        prorate.CTYPE = "SPECIAL";
                        prorate.Process(EMPCODE);
                    }
                    else
                    {
                        prorate.Process(EMPCODE);
                    }

                    // A second pass with the same cycle routing runs only when both the INDO_MAIN
                    // SCRIPT_RUN and the page's SCRIPT_EMP_RUN are true.
                    if (prorate.SCRIPT_RUN && SCRIPT_EMP_RUN)
                    {
                        if (CYCLE.Trim() == "B" && strTrial == 'T')
                        {
                            prorate.CTYPE = "BONUSTRIAL";
                            prorate.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "B")
                        {
                            prorate.CTYPE = "BONUS";
                            prorate.ProcessBonus(EMPCODE);
                        }
                        else if (CYCLE.Trim() == "S")
                        {

                            prorate.CTYPE = "SPECIAL";
                            prorate.Process(EMPCODE);

                        }
                        else
                        {
                            prorate.Process(EMPCODE);
                        }
                    }
                   
                }
                catch (Exception ex)
                {
                    // The message is logged through a new PayrollRunAdapter that opens and closes
                    // its own database connection.
                    string strr = ex.Message.ToString();
                    
                 
                    PayrollRunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
                    PayrollRunObj.OpenDB();
                    PayrollRunObj.LogThis(strr, 0, "PAYDETAIL.ASPX.CS", PERIOD, CYCLE, "", "PROCESS");
                    PayrollRunObj.CloseDB();

                    // The rollback comes after logging, which uses its own adapter connection.
                    // That way the log entry is not undone along with the payroll writes. It is
                    // skipped once the prorate writes have been committed.
                    if (!bCommitted)
                        prorate.TRANSACTIONS.Rollback();
                    // The message shown to the user has line feeds removed and "... " appended.
                    // "Timeout\nexpired" becomes "Timeoutexpired... ".
                    sSaveMessage = strr.Trim().Replace("\n", "") + "... ";
                }
            }

            
            // Runs whether or not the employee was processed. The INDO_MAIN connection is closed,
            // and the remaining steps use a page connection opened with NewConnection(true).
            prorate.CONNECTIONS.Close();
            // An existing RunObj is reused. Only a null one is replaced, and either way it is
            // pointed at the page's connection and transaction.
            RunObj = (RunObj == null) ? new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter() : RunObj;
            NewConnection(true);
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // The P_HTRX push happens only when the TriggerTurboProcess app setting is exactly
            // "1". The commit after it runs either way.
            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null
                           && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_Htrx(EMPCODE, PERIOD,true);
            }
            RunObj.DB.TransCommit();
            EndConnection();
            // Reopened with false for the grid reload, refresh and audit. EndConnection closes it
            // again after RefreshDisplay.
            NewConnection(false);
            InitializeGrid();
            Refresh();

            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
            // Records the proration against P_HTRX with the acting user, the employee code, the
            // period and the cycle, even when the calculation was skipped or failed.
            auditmain.Generate("P_HTRX", "PRORATE MODIFY PAY RECORD", "", "", UserID, DateTime.Now, EMPCODE, "PRORATE", "PRORATE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY RECORD", PERIOD, CYCLE);
            auditmain = null;
            // Clears the row-editing flag in session, and the new-allowance button is enabled
            // again once the display has been refreshed.
            Context.Session["bRowEditing"] = false;

            RefreshDisplay();
            EndConnection();
            btnNewAllow.Enabled = true;
            prorate = null;
        }
    }
}
