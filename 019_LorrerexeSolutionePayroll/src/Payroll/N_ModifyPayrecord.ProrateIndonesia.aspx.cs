/*
 * Recomputes one employee's pay record for the current PERIOD and CYCLE under the Indonesian
 * proration rules, then reloads the page so the new figures show. Run_ProrateIndo first gathers
 * its inputs: trial mode from a drop-down, the employee master row, the company profile with its
 * OT table, and the SDF rates for the period. Unless the employee's termination status is NT, T or
 * NA, it opens a transaction on the INDO_MAIN connection and computes in this order:
 * initialisation, basic salary and rates, fixed allowances, group NPL items, overtime, then a
 * rewrite of the BASIC wage row. After the commit it runs the INDO_MAIN pass for the cycle, plus a
 * second pass when formula scripts cover the employee.
 */
using System;
using System.Data;

using System.Data.SqlClient;

using System.Web;
using System.Web.Mail;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil.DataAccess;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Reports;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        /// <summary>
        /// Every local keeps its default when a lookup finds nothing: empty string, zero, false, or
        /// 1 January 1900 for dates. Later steps then work from those defaults rather than failing.
        /// </summary>
        protected void Run_ProrateIndo()
        {
            String BATCH_GROUP = "DEFAULT";
            string sPayGroup = "";
            string sCostCentre = "";

            string sCategory = "";
            String sDepartment = "";
            String FCURR_CODE = "";

            double dPoint_Amt = 0;
            String sSvsPeriod = "";
            double dSvs_Percent = 0;
            String sService_Code = "";
            double dService_Point = 0;
            String sCompany = "";
            string strFmlrCode = "";

            string sDayRateFmlrCode = "";
            double dDayWorkPerWeek = 0;
            String NPLRATE_FMLR_CODE = "";

            // isSemiMonthlyStaff is the parsed form of the raw sIsSemiMth flag ("T" in any case,
            // once trimmed, gives true). Both forms are passed on, because INITIALIZATIONS,
            // BASICSALARY and GROSSRATEPAY take them as separate properties.
            bool isSemiMonthlyStaff = false;
            string sIsSemiMth = "F";
            double MID_MTH_AMT = 0.00;
            double MID_MTH_PERCENT = 0.00;

            string FUND_INITIAL_1 = "";
            string sProfileCode = "";
            double HRS_WRK_YR = 0;
            string SCode1 = "";
            string SOTCeilingBasic = "";
            double dOTCeilingMax = 0;
            double dOTCeilingMin = 0;

            string CP22AOld = "";

            double EMPTotalAmt = 0;
            int iMonaveSHF = 0;

            double dSDF = 0;
            double dSDFMax = 0;
            double dSDFMin = 0;

            string NKNo = "";
            string RFUND_CODE1 = "";
            string RFUND_CODE2 = "";

            // These six values hold the career basic salaries read under the keys NEW, OLD, LAST,
            // L2MTH, NEW_MVC and OLD_MVC. Their names do not all match the key they receive, so go
            // by the GetBasicSalaryFromCareer call that fills each one.
            double basicSalary = 0.0;
            double basicSalaryLast = 0.0;
            double basicSalaryLast2Mth = 0.0;
            double lastMonthBasicDayRate = 0.0;
            double lastMonthBasicHourRate = 0.0;
            double currentMonthLastDaysBasic = 0.0;

            bool EnableScriptRun = false;
            bool IsTrialMode = false;

            // chTrial is the one-character trial flag that the transaction loaders and the cycle
            // branches compare against, while IsTrialMode is the same choice as a bool for the
            // calculator objects. The two must stay in step.
            char chTrial = 'F';

            // for indonesia
            string INDO_hireprorate = "";
            string INDO_hiretrmprorate = "";
            string INDO_mvc = "";
            string INDO_subject_npl = "";
            string INDO_cp38code = "";
            string INDO_is_fix_grp = "";
            string INDO_is_fix_npl = "";
            string INDO_Is_fix_ot = "";
            string INDO_is_premium_grp = "";
            string INDO_prorate_fund = "";
            string INDO_Restdayfund = "";
            string INDO_restdaynpl = "";
            string INDO_restdayot = "";
            string INDO_Costcode1 = "";
            string INDO_deptcode = "";
            string INDO_PRORATEALLOWANCEFMLRX = "";
            string sEnableCfund = "";

            bool ENABLE_TORMENEX_IP = false;
            bool ISNYEPI = false;
            bool IS_XMONTH_EMPLOYEE = false;
            bool INDO_IS_NYEPI = false;

            // Get Trial Mode

            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Malaysian sessions read trial mode from their own drop-down, and all other
                // countries read it from ddlTrialMode. Only the first character of the selected
                // value matters: a value starting with 'T' turns trial on, and anything else
                // leaves it off.
                if (ddlTrialModeMy.SelectedValue != null)
                {
                    IsTrialMode = ddlTrialModeMy.SelectedValue[0] == 'T';
                    if (IsTrialMode) chTrial = 'T'; else chTrial = 'F';
                }
            }
            else
            {
                if (ddlTrialMode.SelectedValue != null)
                {
                    IsTrialMode = (ddlTrialMode.SelectedValue[0] == 'T');
                    if (IsTrialMode) chTrial = 'T';
                    else chTrial = 'F';
                }
            }
            Library Lib_ = new Library();

            // "01/01/1900" reads the same under day-first and month-first cultures, so these
            // defaults do not depend on the server's culture.
            DateTime sDOB = DateTime.Parse("01/01/1900");
            DateTime sHDate = DateTime.Parse("01/01/1900");
            DateTime sTerminationDate = DateTime.Parse("01/01/1900");

            System.Data.DataTable dtCompOtTable = new System.Data.DataTable();
            _PPARA_OT CompOtTable;

            // The hidden batch code overrides the "DEFAULT" batch group only when it holds
            // something other than blanks. A field holding only spaces leaves "DEFAULT" in place.
            if (hfBatchCode != null)
            {
                if (hfBatchCode.Value.Trim() != "")
                {
                    BATCH_GROUP = hfBatchCode.Value;
                }
            }

            string sCountry = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;



            // INDO_MAIN owns the connection and transaction that every data object below is built
            // from. Its flags are set here for the first call, and set again after the commit
            // before Process or ProcessBonus runs.
            INDO_MAIN Lib = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            Lib.ISENCRYPT = EPayrollSession.IsEncrypt;
            Lib.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            Lib.LOGIN_USER = EPayrollSession.sUserId;
            Lib.RELOADBASIC = true;
            Lib.RECALC = false;
            Lib.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

            // This "DEFAULT" is replaced further down by the resolved BATCH_GROUP, and that later
            // assignment is the one INDO_MAIN keeps.
            Lib.BATCH_GROUP = "DEFAULT";
            Lib.EmployerCpfRefExisting = hfCpfReference.Value;

            Lib.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

            // The adjust-basic checkbox is read from the Malaysian or the general panel, depending
            // on country. A locked basic salary in the session then forces "F", whatever the
            // checkbox says.
            if (EPayrollSession.Country == "MALAYSIA")
                Lib.IS_ADJ_BASIC = (chkIsAdjustBasicMy.Checked ? "T" : "F");
            else
                Lib.IS_ADJ_BASIC = (chkIsAdjustBasic.Checked ? "T" : "F");

            if (EPayrollSession.IsLockBasicSalary) Lib.IS_ADJ_BASIC = "F";

            if (EPayrollSession.CasualLabourSystem == "1")
            {
                Lib.CTYPE = "CASUAL";
            }
            else
            {
                Lib.CTYPE = "";
            }
            Lib.TRIAL_RUN = IsTrialMode;
            Lib.BATCH_GROUP = BATCH_GROUP;
            Lib.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

            #region Getting Employee Computation Record from EMPLOYEE.Computation by Employee No.
            // The country is taken from the session token only when the token exists and its
            // Country is neither empty nor null; otherwise INDO_MAIN falls back to "SINGAPORE".
            // Only Lib.COUNTRY gets that fallback, while sCountry keeps the value read earlier.
            if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null
                && (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != "") && (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null))
            {
                sCountry = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
                Lib.COUNTRY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else Lib.COUNTRY = "SINGAPORE";

            // The employee row is loaded by EMP_CODE. Its fields are copied out only when
            // PAY_GROUP is present, so a row without a pay group leaves every employee-derived
            // local at its default. PAY_TYPE is a page member and is overwritten here.
            _EMPLOYEE EmployeeObj = new _EMPLOYEE(Lib.CONNECTIONS, Lib.TRANSACTIONS);
            if (EmployeeObj.LoadByKey(EMP_CODE) == true)
            {
                if (EmployeeObj.PAY_GROUP != null)
                {
                    sPayGroup = EmployeeObj.PAY_GROUP;
                    sCostCentre = EmployeeObj.COST_CENTRE_CODE;
                    sDepartment = EmployeeObj.DEPARTMENT_CODE;
                    sCategory = EmployeeObj.CATEGORY_CODE;
                    FCURR_CODE = EmployeeObj.FCURR_CODE;
                    dPoint_Amt = EmployeeObj.POINT_AMT;
                    dSvs_Percent = EmployeeObj.SVS_PERCENT;
                    sSvsPeriod = EmployeeObj.SVS_PERIOD;
                    sService_Code = EmployeeObj.SERVICE_CODE;
                    dService_Point = EmployeeObj.SERVICE_POINT;
                    sCompany = EmployeeObj.COMPANYCODE;
                    strFmlrCode = EmployeeObj.CLASSIFICATION_CODE;
                    sDayRateFmlrCode = EmployeeObj.DAYRATE_FMLR_CODE;
                    dDayWorkPerWeek = EmployeeObj.DAY_WORK_PERWEEK;

                    NPLRATE_FMLR_CODE = EmployeeObj.NPLRATE_FMLR_CODE;
                    isSemiMonthlyStaff = EmployeeObj.IS_SEMI_MTH.Trim().ToUpper() == "T";
                    sIsSemiMth = EmployeeObj.IS_SEMI_MTH;
                    MID_MTH_AMT = EmployeeObj.MID_MTH_AMT;
                    MID_MTH_PERCENT = EmployeeObj.MID_MTH_PERCENT;
                    FUND_INITIAL_1 = EmployeeObj.FUND_INITIAL;
                    CP22AOld = EmployeeObj.IS_CP22A_OLD;
                    EMPTotalAmt = EmployeeObj.TOTAL_SERVAMT;

                    sDOB = EmployeeObj.DOB;
                    sHDate = EmployeeObj.HIRED_DATE;
                    sTerminationDate = EmployeeObj.TERMINATION_DATE;
                    MID_MTH_AMT = EmployeeObj.MID_MTH_AMT;
                    MID_MTH_PERCENT = EmployeeObj.MID_MTH_PERCENT;
                    sCategory = EmployeeObj.CATEGORY_CODE;

                    PAY_TYPE = EmployeeObj.PAY_TYPE;
                }
            }
            #endregion Getting Employee Computation Record from EMPLOYEE.Computation by Employee No.

            #region get ot table
            // The profile code comes from the company and country pair. If that pair is not found,
            // sProfileCode stays empty, the OT table stays an empty DataTable, and the profile
            // lookup below runs with an empty key.
            _COMPANIES_COUNTRIES objCompanies = new _COMPANIES_COUNTRIES(Lib.CONNECTIONS, Lib.TRANSACTIONS);
            if (objCompanies.LoadByKey(sCompany, sCountry))
            {
                sProfileCode = objCompanies.PROFILECODE.Trim();
            }

            CompOtTable = new _PPARA_OT(Lib.CONNECTIONS, Lib.TRANSACTIONS);
            // The company OT rows are loaded only for a non-blank profile code. GROSSRATEPAY and
            // OVERTIME later receive this same DataTable as COMPANYOTTABLE.
            if (sProfileCode != null)
                if (sProfileCode.Trim() != "" && CompOtTable.LoadAll(sProfileCode.Trim()))
                {
                    dtCompOtTable = CompOtTable.GetDataSet.Tables[0];
                }
            #endregion get ot

            #region Get Company Profile Information.
            // The company profile supplies the hours worked per year, shift averaging, OT ceiling
            // settings, and the script-injection switch. It also supplies every INDO_ setting that
            // is fed to the calculators below.
            _PAYPARA1 PayparaObj = new _PAYPARA1(Lib.CONNECTIONS, Lib.TRANSACTIONS);
            if (PayparaObj.LoadByKey(sProfileCode))
            {
                HRS_WRK_YR = PayparaObj.HRS_WRK_PERYR;
                iMonaveSHF = PayparaObj.SHF_AVG_MTH;
                SCode1 = PayparaObj.CODE1;
                SOTCeilingBasic = PayparaObj.OT_CEILING_BASIC;
                dOTCeilingMax = PayparaObj.OT_CEILING_MAX;
                dOTCeilingMin = PayparaObj.OT_CEILING_MIN;


                // Formula scripts can override BASIC, DAILY_RATE and HOURLY_RATE only when the
                // profile's ENABLE_SC_INJECT is "T" once trimmed. The same switch becomes
                // SCRIPT_RUN on the allowance, group and OT calculators.
                EnableScriptRun = (PayparaObj.ENABLE_SC_INJECT.Trim() == "T");

                // for indonesia
                INDO_hireprorate = PayparaObj.IS_HIRE_TRMT_PRORATE;
                INDO_hiretrmprorate = PayparaObj.HIRE_TERMINATE_PRORATE;
                INDO_mvc = PayparaObj.MVC;
                INDO_subject_npl = PayparaObj.SUBJECT_NPL;
                INDO_cp38code = PayparaObj.CP38_CODE;
                INDO_is_fix_grp = PayparaObj.IS_FIX_GRP;
                INDO_is_fix_npl = PayparaObj.IS_FIX_NPL;
                INDO_Is_fix_ot = PayparaObj.IS_FIX_OT;
                INDO_is_premium_grp = PayparaObj.IS_PREMIUM_GRP;
                INDO_prorate_fund = PayparaObj.PRORATE_ALLW_FMLR;
                INDO_Restdayfund = PayparaObj.RESTDAY_FUND;
                INDO_restdaynpl = PayparaObj.RESTDAY_NPL;
                INDO_restdayot = PayparaObj.RESTDAY_OT;
                INDO_Costcode1 = PayparaObj.CODE5;
                INDO_deptcode = PayparaObj.CODE6;

                INDO_IS_NYEPI = Convert.ToBoolean(PayparaObj.IS_XMONTH);

                INDO_PRORATEALLOWANCEFMLRX = PayparaObj.PRORATE_ALLW_FMLRX.Trim();

                // ENABLE_CFUND is null-checked before trimming, and an absent value becomes an
                // empty string.
                sEnableCfund = (PayparaObj.ENABLE_CFUND != null ? PayparaObj.ENABLE_CFUND.Trim() : string.Empty);
            }
            #endregion Get Company Profile Information.
            #region Get SDF by Payroll Period
            // The SDF rates are looked up by the numeric period. A PERIOD that does not parse as
            // an integer falls back to 1900. Rewind moves to the first loaded row before the three
            // rates are read, and they stay zero when no row exists.
            _SDF SDFObj = new _SDF(Lib.CONNECTIONS, Lib.TRANSACTIONS);
            int iPeriod = 1900;
            if (Lib_.isNumeric(PERIOD, System.Globalization.NumberStyles.Integer))
                iPeriod = Convert.ToInt32(PERIOD);
            if (SDFObj.LoadByKey(iPeriod))
            {
                SDFObj.Rewind();
                dSDF = SDFObj.SDF;
                dSDFMax = SDFObj.SDF_MAX;
                dSDFMin = SDFObj.SDF_MIN;
            }
            #endregion Get SDF

            #region Check Employee Status Termination
            // All payroll computation for the employee is skipped when the termination status is
            // "NT", "T" or "NA". Even in that case the connection is still closed and the page
            // reloaded further down.
            if (Lib.CheckTerm(EMP_CODE) != "NT" && Lib.CheckTerm(EMP_CODE) != "T" && Lib.CheckTerm(EMP_CODE) != "NA")
            {
                try
                {
                    #region Begin Transaction.
                    // Every data object from here on is created after the transaction starts and
                    // is handed Lib.TRANSACTIONS as it stands now. The earlier lookups were built
                    // before BeginTransaction.
                    Lib.TRANSACTIONS = Lib.CONNECTIONS.BeginTransaction();

                    Lorrerex.PayrollScript.Core.SCRIPT_MAIN objScript = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

                    _P_HTRX P_HTRX_OBJ = new _P_HTRX(Lib.CONNECTIONS, Lib.TRANSACTIONS);
                    _EMP_ALW EMP_ALW_OBJ = new _EMP_ALW(Lib.CONNECTIONS, Lib.TRANSACTIONS);

                    _P_DTRXAW P_DTRXAW_OBJ = new _P_DTRXAW(Lib.CONNECTIONS, Lib.TRANSACTIONS);

                    // P_DTRXAW_OBJ is loaded with chTrial, so trial runs read the trial copy of
                    // the employee's records.
                    if (IsTrialMode)
                        P_DTRXAW_OBJ.LoadByKey(PERIOD, CYCLE, EMP_CODE, chTrial);
                    else P_DTRXAW_OBJ.LoadByKey(PERIOD, CYCLE, EMP_CODE, chTrial);

                    // Setting ISPRORATEALLOWANCE and PROFILECODE on INDO_MAIN here means its later
                    // Process or ProcessBonus pass uses proration and this employee's profile.
                    Lib.ISPRORATEALLOWANCE = true;

                    Lib.PROFILECODE = sProfileCode;

                    #region initalize
                    // The calculators are all keyed by the trimmed EMP_CODE, PERIOD and CYCLE.
                    // INITIALIZATIONS and COMPUTATIONS take the cycle before the period, while the
                    // other four take the period first.
                    INITIALIZATIONS initialObj = new INITIALIZATIONS(EMP_CODE.Trim(), CYCLE, PERIOD, Lib.CONNECTIONS, Lib.TRANSACTIONS);
                    COMPUTATIONS ComObj = new COMPUTATIONS(EMP_CODE.Trim(), CYCLE, PERIOD, Lib.CONNECTIONS, Lib.TRANSACTIONS);
                    BASICSALARY BasicObj = new BASICSALARY(EMP_CODE.Trim(), PERIOD, CYCLE, Lib.CONNECTIONS, Lib.TRANSACTIONS);
                    FIXEDALLOWANCE FixObj = new FIXEDALLOWANCE(EMP_CODE.Trim(), PERIOD, CYCLE, Lib.CONNECTIONS, Lib.TRANSACTIONS);
                    GROSSRATEPAY GrpObj = new GROSSRATEPAY(EMP_CODE.Trim(), PERIOD, CYCLE, Lib.CONNECTIONS, Lib.TRANSACTIONS);
                    OVERTIME OTObj = new OVERTIME(EMP_CODE.Trim(), PERIOD, CYCLE, Lib.CONNECTIONS, Lib.TRANSACTIONS);

                    #region nyepi for indonesia
                    _E_SETUP0 setupObj = new _E_SETUP0(Lib.CONNECTIONS, Lib.TRANSACTIONS);
                    _CATEGORY categObj = new _CATEGORY(Lib.CONNECTIONS, Lib.TRANSACTIONS);

                    // The custom setting counts as enabled only when the
                    // System/PAYROLL_CUSTOM_TORMENEX row exists and its trimmed VALUE is exactly
                    // "1". ISNYEPI needs both that setting and the profile's IS_XMONTH flag. For
                    // example, a setting of "1" with IS_XMONTH false gives ISNYEPI false.
                    if (setupObj.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") == true && setupObj.VALUE != null && setupObj.VALUE.Trim() == "1")
                        ENABLE_TORMENEX_IP = true;
                    else ENABLE_TORMENEX_IP = false;

                    if (ENABLE_TORMENEX_IP == true && INDO_IS_NYEPI == true)
                        ISNYEPI = true;
                    else ISNYEPI = false;


                    // check is xmonthempoyee
                    if (categObj.LoadByActiveKey(sCategory.Trim()) == true && categObj.IS_XMONTH == true)
                        IS_XMONTH_EMPLOYEE = true;
                    else IS_XMONTH_EMPLOYEE = false;

                    setupObj = null;

                    // Each calculator gets the same three flags (ISNYEPI, IS_XMONTH_EMPLOYEE and
                    // the custom setting), although INITIALIZATIONS and BASICSALARY do not take
                    // the custom setting. They must be set before any compute call so that each
                    // object reads them during its calculation.
                    ComObj.IS_XMONTH = ISNYEPI;
                    ComObj.XMONTH_EMPLOYEE = IS_XMONTH_EMPLOYEE;
                    ComObj.TORMENEX_ENABLED = ENABLE_TORMENEX_IP;
                    initialObj.XMONTH_EMPLOYEE = IS_XMONTH_EMPLOYEE;
                    initialObj.IS_XMONTH = ISNYEPI;

                    BasicObj.XMONTH_EMPLOYEE = IS_XMONTH_EMPLOYEE;
                    BasicObj.IS_XMONTH = ISNYEPI;

                    FixObj.IS_XMONTH = ISNYEPI;
                    FixObj.TORMENEX_ENABLED = ENABLE_TORMENEX_IP;
                    FixObj.XMONTH_EMPLOYEE = IS_XMONTH_EMPLOYEE;

                    // set prorate allow fmlrx
                    FixObj.PRORATE_ALLW_FMLRX = INDO_PRORATEALLOWANCEFMLRX;

                    OTObj.IS_XMONTH = ISNYEPI;
                    OTObj.XMONTH_EMPLOYEE = IS_XMONTH_EMPLOYEE;
                    OTObj.TORMENEX_ENABLED = ENABLE_TORMENEX_IP;

                    GrpObj.TORMENEX_ENABLED = ENABLE_TORMENEX_IP;
                    GrpObj.IS_XMONTH = ISNYEPI;
                    GrpObj.XMONTH_EMPLOYEE = IS_XMONTH_EMPLOYEE;
                    GrpObj.PRORATE_ALLW_FMLRX = INDO_PRORATEALLOWANCEFMLRX;

                    #endregion nyepi for indonesia

                    // CalculateCrossPeriods runs before the period dates are read from ComObj.
                    // BASICSALARY, FIXEDALLOWANCE, GROSSRATEPAY and OVERTIME all copy
                    // PERIODSTARTDATE, PERIODMIDDATE and PERIODENDDATE from it.
                    ComObj.CalculateCrossPeriods();
                    ComObj.HIRE_TERMINATE_PRORATE = INDO_hiretrmprorate;

                    ComObj.CODE5 = INDO_Costcode1;
                    ComObj.CODE6 = INDO_deptcode;
                    ComObj.COUNTRY = sCountry;

                    // INITIALIZATIONS takes the shared COMPUTATIONS object and the employee
                    // attributes collected above. InitializeAll then derives the work-day, hour
                    // and month figures that BASICSALARY, FIXEDALLOWANCE and GROSSRATEPAY copy
                    // out, so it has to run before those objects are filled.
                    initialObj.Com = ComObj;
                    initialObj.lib = Lib_;
                    initialObj.PAY_GROUP = sPayGroup;
                    initialObj.TERMINATION_DATE = sTerminationDate;
                    initialObj.HIRED_DATE = sHDate;
                    initialObj.DAYRATE_FMLR_CODE = sDayRateFmlrCode;
                    initialObj.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    initialObj.PAY_TYPE = PAY_TYPE;
                    initialObj.ISSEMIMONTHLYSTAFF = (isSemiMonthlyStaff);
                    initialObj.IS_SEMI_MTH = (sIsSemiMth);
                    initialObj.DOB = sDOB;
                    initialObj.MID_MTH_AMT = (MID_MTH_AMT);
                    initialObj.MID_MTH_PERCENT = (MID_MTH_PERCENT);
                    initialObj.HRS_WORK_PERYEAR = HRS_WRK_YR;
                    initialObj.DAY_WORK_PERWEEK = dDayWorkPerWeek;
                    initialObj.FUND_INITIAL = FUND_INITIAL_1;
                    initialObj.IS_CP22A_OLD = CP22AOld;
                    initialObj.FCURR_CODE = FCURR_CODE;
                    initialObj.PROFILECODE = sProfileCode;

                    // InitializeAll reads the first row of the employee data set loaded earlier,
                    // so it depends on that EMP_CODE lookup.
                    initialObj.InitializeAll(false, EmployeeObj.GetDataSet.Tables[0].Rows[0]);

                    #endregion initalize

                    #region compute basic salary

                    BasicObj.PAY_GROUP = sPayGroup;
                    BasicObj.COMPANYCODE = sCompany;
                    BasicObj.COMPANY = sCompany;
                    BasicObj.PROFILECODE = sProfileCode;
                    BasicObj.RELOADBASIC = true;
                    BasicObj.BATCH_GROUP = BATCH_GROUP;
                    BasicObj.SCRIPT_RUN = false;
                    BasicObj.TRIAL_RUN = IsTrialMode;

                    // The period dates are first copied from ComObj and then overwritten with
                    // initialObj's values further down. The values from INITIALIZATIONS are the
                    // ones BASICSALARY keeps.
                    BasicObj.PERIODSTARTDATE = ComObj.PERIODSTARTDATE;
                    BasicObj.PERIODMIDDATE = ComObj.PERIODMIDDATE;
                    BasicObj.PERIODENDDATE = ComObj.PERIODENDDATE;
                    BasicObj.DOB = sDOB;
                    BasicObj.CATEG = sCategory;
                    BasicObj.DEPT = sDepartment;
                    BasicObj.COSTCENTER = sCostCentre;
                    BasicObj.FCURR_CODE = FCURR_CODE;
                    BasicObj.HIRED_DATE = sHDate;
                    BasicObj.TERMINATION_DATE = sTerminationDate;
                    BasicObj.DAYRATE_FMLR_CODE = sDayRateFmlrCode;
                    BasicObj.HIRE_TERMINATE_PRORATE = INDO_hiretrmprorate;
                    BasicObj.MVC = INDO_mvc;
                    BasicObj.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    BasicObj.PAY_TYPE = PAY_TYPE;


                    BasicObj.ISMONTHLYSTAFF = initialObj.ISMONTHLYSTAFF;
                    BasicObj.WORKDAYFHALF = initialObj.WORKDAYFIRSTHALF;
                    BasicObj.WORKDAYSHALF = initialObj.WORKDAYSECONDHALF;
                    BasicObj.HRSWORKPERDAY = initialObj.HRSWORKPERDAY;
                    BasicObj.HRSWORKPERYEAR = initialObj.HRSWORKPERYEAR;
                    BasicObj.DAYWORKPERWEEK = initialObj.DAYSWORKPERWEEK;
                    BasicObj.ISMONTHLYSTAFF = initialObj.ISMONTHLYSTAFF;
                    BasicObj.ISDAILYSTAFF = initialObj.ISDAILYSTAFF;
                    BasicObj.ISHOURLYSTAFF = initialObj.ISHOURLYSTAFF;
                    BasicObj.NMONTH = initialObj.NMONTH;
                    BasicObj.NYEAR = initialObj.NYEAR;
                    BasicObj.WORKDAYFHALF = initialObj.WORKDAYFIRSTHALF;
                    BasicObj.WORKDAYSHALF = initialObj.WORKDAYSECONDHALF;
                    BasicObj.WKDAYVALUE = initialObj.WKDAYVALUE;
                    BasicObj.NWKMONTH = initialObj.NWKMONTH;
                    BasicObj.PERIODSTARTDATE = initialObj.PERIODSTARTDATE;
                    BasicObj.PERIODMIDDATE = initialObj.PERIODMIDDATE;
                    BasicObj.PERIODENDDATE = initialObj.PERIODENDDATE;

                    BasicObj.IS_HIRE_TRMT_PRORATE = INDO_hireprorate;

                    BasicObj.LASTMTHNDAYS = initialObj.LASTMTHNDAYS;


                    BasicObj.IS_SEMI_MTH = sIsSemiMth;

                    BasicObj.ISSEMIMONTHLYSTAFF = isSemiMonthlyStaff;
                    BasicObj.MID_MTH_AMT = MID_MTH_AMT;
                    BasicObj.MID_MTH_PERCENT = MID_MTH_PERCENT;
                    BasicObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    BasicObj.Com = ComObj;
                    BasicObj.Lib = Lib_;

                    // The six career reads differ only in the key passed. BASESALARY and
                    // BASEPREVIOUSSALARY are both then set to the "NEW" salary, not to the "OLD"
                    // one.
                    basicSalary = BasicObj.GetBasicSalaryFromCareer("NEW");
                    basicSalaryLast = BasicObj.GetBasicSalaryFromCareer("OLD");
                    lastMonthBasicDayRate = BasicObj.GetBasicSalaryFromCareer("LAST");
                    basicSalaryLast2Mth = BasicObj.GetBasicSalaryFromCareer("L2MTH");
                    currentMonthLastDaysBasic = BasicObj.GetBasicSalaryFromCareer("NEW_MVC");
                    lastMonthBasicHourRate = BasicObj.GetBasicSalaryFromCareer("OLD_MVC");

                    // dBasicTemp can later be replaced by a script value or by the pay-type
                    // product. dBasicTemp1 keeps the career or script basic and never gets the
                    // pay-type product, and it is what OVERTIME and GROSSRATEPAY receive as
                    // BASESALARY.
                    double dBasicTemp = basicSalary;
                    double dBasicTemp1 = basicSalary;
                    BasicObj.BASESALARY = dBasicTemp;
                    BasicObj.BASEPREVIOUSSALARY = dBasicTemp;

                    // BasicAmt is computed now, before any script override or pay-type product. It
                    // is the amount written back onto the existing BASIC wage row near the end of
                    // the transaction.
                    double BasicAmt = BasicObj.GetEmployeeBasic(false, "");

                    double totDaySW = 0.0;
                    double totDaySWBasic = 0.0;

                    // totDaySW is the month's working-day count from BASICSALARY. It is the
                    // multiplier for daily and hourly pay types and the day figure stored with
                    // every BASIC wage write below.
                    totDaySW = BasicObj.DAYSWORKPERMONTH;
                    totDaySWBasic = BasicObj.DAYSWORKPERMONTH;

                    double dDaily_Rate = 0.0;
                    double dHourlyRate = 0.0;

                    // Check is the calculation done by formulae.

                    if (EnableScriptRun && objScript.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE) != 0)
                    {
                        dBasicTemp = objScript.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE);
                        dBasicTemp1 = objScript.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE);
                    }

                    // The daily and hourly rates are derived from dBasicTemp, so a script-supplied
                    // BASIC changes both rates unless their own formulas override them next.
                    dDaily_Rate = ComObj.GetEmployeeDailyRate(dBasicTemp, initialObj.HRSWORKPERDAY,
                                    initialObj.WKDAYVALUE, initialObj.NWKMONTH, initialObj.WORKDAYFIRSTHALF,
                            initialObj.WORKDAYSECONDHALF, initialObj.LASTMTHNDAYS,
                            initialObj.DAYSWORKPERWEEK, initialObj.HRSWORKPERYEAR);

                    dHourlyRate = ComObj.GetEmployeeHourlyRate(dBasicTemp, "BASIC", Convert.ToDouble(initialObj.MONTHPERYEAR), initialObj.HRSWORKPERYEAR, initialObj.HRSWORKPERDAY, initialObj.ALLOWANCESUBNPL);

                    if (EnableScriptRun && objScript.GetValueFromFormulaCode("DAILY_RATE", EMP_CODE, PERIOD, CYCLE) != 0)
                    {
                        dDaily_Rate = objScript.GetValueFromFormulaCode("DAILY_RATE", EMP_CODE, PERIOD, CYCLE);
                    }

                    if (EnableScriptRun && objScript.GetValueFromFormulaCode("HOURLY_RATE", EMP_CODE, PERIOD, CYCLE) != 0)
                    {
                        dHourlyRate = objScript.GetValueFromFormulaCode("HOURLY_RATE", EMP_CODE, PERIOD, CYCLE);
                    }

                    // Update the basic amount

                    #region Update basic amount according to pay type
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D")
                    {
                        dBasicTemp = totDaySW * dDaily_Rate;

                        // The daily branch passes the employee's own department, cost centre,
                        // category and company. The hourly and salaried branches pass the same
                        // values as read back from BASICSALARY.
                        ComObj.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0, dBasicTemp, 0, sDepartment, sCostCentre, sCategory, sCompany, "", "", "SGD", "SGD", 0, 0, 0, 0, 0,
                        "", "", 0, 0, dHourlyRate, dDaily_Rate, 0.0, 0.0, 0.0, 0.0, totDaySW, IsTrialMode, BATCH_GROUP);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H")
                    {
                        dBasicTemp = totDaySW * dHourlyRate;

                        ComObj.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0, dBasicTemp, 0, BasicObj.DEPT, BasicObj.COSTCENTER, BasicObj.CATEG, BasicObj.COMPANY, "", "", "SGD", "SGD", 0, 0, 0,
                            0, 0,
                            "", "", 0, 0, dHourlyRate, dDaily_Rate, 0.0, 0.0, 0.0, 0.0, totDaySW, IsTrialMode, BATCH_GROUP);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S")
                    {
                        ComObj.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0, dBasicTemp, 0, BasicObj.DEPT, BasicObj.COSTCENTER, BasicObj.CATEG, BasicObj.COMPANY, "", "", "SGD", "SGD", 0, 0, 0, 0,
                            0,
                            "", "", 0, 0, dHourlyRate, dDaily_Rate, 0.0, 0.0, 0.0, 0.0, totDaySW, IsTrialMode, BATCH_GROUP);
                    }
                    #endregion Update basic amount according to pay type

                    // The final rates are stored on BASICSALARY and later passed to GROSSRATEPAY.
                    // They include any script override.
                    BasicObj.DAILYRATE = dDaily_Rate;
                    BasicObj.HOURLYRATE = dHourlyRate;

                    // OVERTIME gets the "OLD" career salary as BASEPREVIOUSSALARY and the "LAST"
                    // one as LASTMTHSALARY. GROSSRATEPAY gets "OLD" and "L2MTH" in the matching
                    // properties.
                    OTObj.BASESALARY = dBasicTemp1;
                    OTObj.BASEPREVIOUSSALARY = basicSalaryLast;
                    OTObj.LASTMTHSALARY = lastMonthBasicDayRate;

                    OTObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    GrpObj.BASESALARY = dBasicTemp1;
                    GrpObj.BASEPREVIOUSSALARY = basicSalaryLast;
                    GrpObj.LAST2MTHSALARY = basicSalaryLast2Mth;
                    GrpObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    #endregion compute basic salary
                    objScript = null;

                    #region Coompute allowance

                    // FIXEDALLOWANCE is configured from the same employee and profile values as
                    // BASICSALARY. NK_NO and both RFUND codes are passed as the empty strings they
                    // were initialised to.
                    FixObj.BATCH_GROUP = BATCH_GROUP;
                    FixObj.SCRIPT_RUN = EnableScriptRun;
                    FixObj.TRIAL_RUN = IsTrialMode;
                    FixObj.RELOADBASIC = true;
                    FixObj.COSTCENTER = sCostCentre;
                    FixObj.CATEGORY = sCategory;
                    FixObj.DEPARTMENT = sDepartment;
                    FixObj.FCURR_CODE = FCURR_CODE;

                    FixObj.PROFILECODE = sProfileCode;

                    FixObj.COMPANY = sCompany;
                    FixObj.COMPANYCODE = sCompany;
                    FixObj.Com = ComObj;
                    FixObj.TERMINATION_DATE = sTerminationDate;

                    FixObj.PERIODSTARTDATE = ComObj.PERIODSTARTDATE;
                    FixObj.PERIODMIDDATE = ComObj.PERIODMIDDATE;
                    FixObj.PERIODENDDATE = ComObj.PERIODENDDATE;

                    FixObj.POINT_AMT = dPoint_Amt;
                    FixObj.SVS_PERCENT = dSvs_Percent;
                    FixObj.SVS_PERIOD = sSvsPeriod;
                    FixObj.SERVICE_CODE = sService_Code;
                    FixObj.SERVICE_POINT = dService_Point;
                    FixObj.PAY_GROUP = sPayGroup;
                    FixObj.SVS_PERIOD = sSvsPeriod;
                    FixObj.POINT_AMT = dPoint_Amt;
                    FixObj.SVS_PERCENT = dSvs_Percent;
                    FixObj.NK_NO = NKNo;
                    FixObj.RFUND_CODE1 = RFUND_CODE1;
                    FixObj.RFUND_CODE2 = RFUND_CODE2;
                    FixObj.COMPANYCODE = sCompany;
                    FixObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    FixObj.WORKDAYFHALF = initialObj.WORKDAYFIRSTHALF;
                    FixObj.WORKDAYSHALF = initialObj.WORKDAYSECONDHALF;
                    FixObj.ISMONTHLYSTAFF = initialObj.ISMONTHLYSTAFF;

                    FixObj.CP38_CODE = INDO_cp38code;

                    FixObj.PRORATE_ALLW_FMLR = INDO_prorate_fund;

                    // The allowance transactions are generated with the employee's current
                    // termination status, fetched again from INDO_MAIN. Service points are then
                    // inserted.
                    FixObj.GeneratePayTransaction("", Lib.CheckTerm(EMP_CODE));
                    FixObj.InsertServicePoint(false);

                    #endregion Compute allowance

                    #region Compute Group NPL items
                    // GROSSRATEPAY needs the daily and hourly rates settled in the basic section
                    // and the OT table loaded at the start. Recalc_Allw_GRP therefore has to run
                    // after both, and it gets an empty CTYPE whatever INDO_MAIN's type is.
                    GrpObj.BATCH_GROUP = BATCH_GROUP;
                    GrpObj.RELOADBASIC = true;
                    GrpObj.SCRIPT_RUN = EnableScriptRun;
                    GrpObj.TRIAL_RUN = IsTrialMode;
                    GrpObj.Com = ComObj;
                    GrpObj.lib = Lib_;
                    GrpObj.PAY_GROUP = sPayGroup.Trim();
                    GrpObj.TERMINATION_DATE = sTerminationDate;
                    GrpObj.HIRED_DATE = sHDate;

                    GrpObj.IS_SEMI_MTH = sIsSemiMth.Trim();
                    GrpObj.PAY_TYPE = PAY_TYPE.Trim();
                    GrpObj.ISSEMIMONTHLYSTAFF = sIsSemiMth.Trim() == "T";
                    GrpObj.HRSWORKPERYEAR = HRS_WRK_YR;
                    GrpObj.SERVICE_CODE = sService_Code.Trim();
                    GrpObj.TOTAL_SERVAMT = EMPTotalAmt;
                    GrpObj.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
                    GrpObj.DAYRATE_FMLR_CODE = sDayRateFmlrCode.Trim();
                    GrpObj.CLASSIFICATION_CODE = strFmlrCode.Trim();
                    GrpObj.SERVICE_POINT = dService_Point;
                    GrpObj.POINT_AMT = dPoint_Amt;
                    GrpObj.COMPANYCODE = sCompany.Trim();
                    GrpObj.PROFILECODE = sProfileCode.Trim();

                    GrpObj.SHF_AVG_MTH = iMonaveSHF;
                    GrpObj.CODE1 = SCode1.Trim();

                    GrpObj.OT_CEILING_BASIC = SOTCeilingBasic.Trim();
                    GrpObj.OT_CEILING_MAX = dOTCeilingMax;
                    GrpObj.OT_CEILING_MIN = dOTCeilingMin;

                    GrpObj.SDF = dSDF;
                    GrpObj.SDF_MAX = dSDFMax;
                    GrpObj.SDF_MIN = dSDFMin;

                    GrpObj.HRSWORKPERDAY = initialObj.HRSWORKPERDAY;

                    GrpObj.PERIODSTARTDATE = ComObj.PERIODSTARTDATE;
                    GrpObj.PERIODMIDDATE = ComObj.PERIODMIDDATE;
                    GrpObj.PERIODENDDATE = ComObj.PERIODENDDATE;

                    GrpObj.CATEGORY = sCategory;
                    GrpObj.COMPANYOTTABLE = dtCompOtTable;
                    GrpObj.COSTCENTER = sCostCentre;
                    GrpObj.CP38_CODE = INDO_cp38code;
                    GrpObj.CTYPE = "";
                    GrpObj.DEPARTMENT = sDepartment;
                    GrpObj.FCURR_CODE = FCURR_CODE;
                    GrpObj.IS_FIX_GRP = INDO_is_fix_grp;
                    GrpObj.IS_FIX_NPL = INDO_is_fix_npl;
                    GrpObj.IS_FIX_OT = INDO_Is_fix_ot;
                    GrpObj.IS_PREMIUM_GRP = INDO_is_premium_grp;
                    GrpObj.PRORATE_ALLW_FMLR = INDO_prorate_fund;
                    GrpObj.RESTDAY_FUND = INDO_Restdayfund;
                    GrpObj.RESTDAY_NPL = INDO_restdaynpl;
                    GrpObj.RESTDAY_OT = INDO_restdayot;
                    GrpObj.WKDAYVALUE = initialObj.WKDAYVALUE;
                    GrpObj.WORKDAYFHALF = initialObj.WORKDAYFIRSTHALF;
                    GrpObj.WORKDAYSHALF = initialObj.WORKDAYSECONDHALF;
                    GrpObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    GrpObj.COUNTRY = sCountry;
                    GrpObj.PAY_TYPE = PAY_TYPE;
                    GrpObj.DAILYRATE = dDaily_Rate;
                    GrpObj.HOURLYRATE = dHourlyRate;

                    GrpObj.Recalc_Allw_GRP();

                    #endregion Compute Group NPL items

                    #region Compute OT

                    OTObj.COUNTRY = sCountry;
                    OTObj.RELOADBASIC = true;
                    OTObj.SCRIPT_RUN = EnableScriptRun;
                    OTObj.TRIAL_RUN = IsTrialMode;
                    OTObj.BATCH_GROUP = BATCH_GROUP;
                    // COMPUTATIONS is pointed at INDO_MAIN's current transaction before OVERTIME
                    // receives it. CalPreOT("C") then computes overtime from the OT table, the
                    // ceiling settings and the basic values set earlier.
                    ComObj.TRANSACTIONS = Lib.TRANSACTIONS;
                    OTObj.Com = ComObj;
                    OTObj.COMPANYOTTABLE = dtCompOtTable;
                    OTObj.lib = Lib_;
                    OTObj.PROFILECODE = sProfileCode;
                    OTObj.PAY_GROUP = sPayGroup;
                    OTObj.TERMINATION_DATE = sTerminationDate;
                    OTObj.ISSEMIMONTHLYSTAFF = isSemiMonthlyStaff;
                    OTObj.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    OTObj.DAYRATE_FMLR_CODE = sDayRateFmlrCode;
                    OTObj.PAY_TYPE = PAY_TYPE;
                    OTObj.ISSEMIMONTHLYSTAFF = isSemiMonthlyStaff;
                    OTObj.HIRED_DATE = sHDate;
                    OTObj.CLASSIFICATION_CODE = strFmlrCode;
                    OTObj.SERVICE_POINT = dService_Point;
                    OTObj.POINT_AMT = dPoint_Amt;
                    OTObj.COMPANYCODE = sCompany;
                    OTObj.PROFILECODE = sProfileCode;
                    OTObj.DEPARTMENT = sDepartment;
                    OTObj.COSTCENTER = sCostCentre;
                    OTObj.FCURR_CODE = FCURR_CODE;
                    OTObj.CATEGORY = sCategory;

                    OTObj.CS_CODE1 = SCode1.Trim();
                    OTObj.CS_OT_CEILING_MAX = dOTCeilingMax;
                    OTObj.CS_OT_CEILING_MIN = dOTCeilingMin;
                    OTObj.CS_OT_CEILING_BASIC = SOTCeilingBasic;

                    OTObj.PERIODSTARTDATE = ComObj.PERIODSTARTDATE;
                    OTObj.PERIODMIDDATE = ComObj.PERIODMIDDATE;
                    OTObj.PERIODENDDATE = ComObj.PERIODENDDATE;

                    OTObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    OTObj.COUNTRY = sCountry;

                    OTObj.CalPreOT("C");

                    #endregion Compute OT

                    #region re-calculate 23 - Basic Pay
                    // The existing BASIC row in the WAGES group is re-read with trial flag 'F'.
                    // Rewind moves to its first row, and the row's own columns are written back
                    // with the amount replaced by BasicAmt.
                    P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMP_CODE, "BASIC", "WAGES", 'F');

                    #region PayrollMalaysia Custom WageIsHide
                    // For salaried employees (pay type starting with "S"), a session whose
                    // SIsWageHIde is "Y" skips the rewrite, so the BASIC row keeps what the
                    // pay-type branch wrote. Every other pay type, and salaried staff without that
                    // setting, get the rewrite whenever the row exists.
                    if (EmployeeObj != null && !string.IsNullOrEmpty(EmployeeObj.PAY_TYPE) && EmployeeObj.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        if (Session["EPayrollToken"] != null && ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde == "Y")
                        {
                        }
                        else
                        {
                            if (P_HTRX_OBJ != null && P_HTRX_OBJ.RowCount > 0)
                            {
                                P_HTRX_OBJ.Rewind();

                                ComObj.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", P_HTRX_OBJ.NO, BasicAmt, P_HTRX_OBJ.AMT_ER, P_HTRX_OBJ.DEPARTMENT,
                                    P_HTRX_OBJ.COSTCENTER, P_HTRX_OBJ.CATEGORY, P_HTRX_OBJ.COMPANY, EMPLOYER_CPF_REF, P_HTRX_OBJ.CPFTYPE,
                                    P_HTRX_OBJ.SCURR_CODE, P_HTRX_OBJ.FCURR_CODE, P_HTRX_OBJ.EXCHANGE_RATE, P_HTRX_OBJ.FAMOUNT_EE,
                                    P_HTRX_OBJ.FAMOUNT_ER, P_HTRX_OBJ.RATE, P_HTRX_OBJ.FACTOR, P_HTRX_OBJ.OT_TYPE, P_HTRX_OBJ.DESCR, P_HTRX_OBJ.DAY,
                                    P_HTRX_OBJ.HOUR, P_HTRX_OBJ.HOURLYRATE, P_HTRX_OBJ.DAILYRATE, P_HTRX_OBJ.DAILYAMT, P_HTRX_OBJ.HOURLYAMT,
                                    P_HTRX_OBJ.CV_AMT_EE, P_HTRX_OBJ.CV_AMT_ER, totDaySW, false, BATCH_GROUP);
                            }
                        }
                    }
                    else
                    {
                        if (P_HTRX_OBJ != null && P_HTRX_OBJ.RowCount > 0)
                        {
                            P_HTRX_OBJ.Rewind();

                            // Same write-back as the salaried branch: the existing BASIC row keeps
                            // its other columns and gets BasicAmt, with the day count totDaySW and
                            // a non-trial flag.
                            ComObj.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", P_HTRX_OBJ.NO, BasicAmt, P_HTRX_OBJ.AMT_ER, P_HTRX_OBJ.DEPARTMENT,
                                P_HTRX_OBJ.COSTCENTER, P_HTRX_OBJ.CATEGORY, P_HTRX_OBJ.COMPANY, EMPLOYER_CPF_REF, P_HTRX_OBJ.CPFTYPE,
                                P_HTRX_OBJ.SCURR_CODE, P_HTRX_OBJ.FCURR_CODE, P_HTRX_OBJ.EXCHANGE_RATE, P_HTRX_OBJ.FAMOUNT_EE,
                                P_HTRX_OBJ.FAMOUNT_ER, P_HTRX_OBJ.RATE, P_HTRX_OBJ.FACTOR, P_HTRX_OBJ.OT_TYPE, P_HTRX_OBJ.DESCR, P_HTRX_OBJ.DAY,
                                P_HTRX_OBJ.HOUR, P_HTRX_OBJ.HOURLYRATE, P_HTRX_OBJ.DAILYRATE, P_HTRX_OBJ.DAILYAMT, P_HTRX_OBJ.HOURLYAMT,
                                P_HTRX_OBJ.CV_AMT_EE, P_HTRX_OBJ.CV_AMT_ER, totDaySW, false, BATCH_GROUP);
                        }
                    }
                    #endregion PayrollMalaysia Custom WageIsHide
                    #endregion re-calculate 23 - basic
                    // commit all
                    Lib.TRANSACTIONS.Commit();
                    #endregion Begin Transaction

                    // After the commit, INDO_MAIN's flags are set again because the calls below
                    // run a separate processing pass. The "CASUAL" or empty CTYPE set here
                    // survives only when the cycle is neither "B" nor "S".
                    Lib.RELOADBASIC = true;
                    Lib.RECALC = false;

                    if (EPayrollSession.CasualLabourSystem == "1")
                    {
                        Lib.CTYPE = "CASUAL";
                    }
                    else
                    {
                        Lib.CTYPE = "";
                    }

                    Lib.TRIAL_RUN = IsTrialMode;
                    Lib.BATCH_GROUP = BATCH_GROUP;
                    Lib.COUNTRY = sCountry;
                    Lib.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    // doing prorate fr all items
                    if ((CYCLE.Trim() == "B" && chTrial == 'T'))
                    {
                        Lib.CTYPE = "BONUSTRIAL";
                        Lib.ProcessBonus(EMP_CODE);
                    }
                    else
                        if ((CYCLE.Trim() == "B") && (chTrial != 'T'))
                    {
                        Lib.CTYPE = "BONUS";
                        Lib.ProcessBonus(EMP_CODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {
                        Lib.CTYPE = "SPECIAL";
                        Lib.Process(EMP_CODE);
                    }
                    else
                        Lib.Process(EMP_CODE);

                    // When INDO_MAIN reports SCRIPT_RUN, a separate connection checks whether
                    // formulas are set up for this employee under the current batch code. EMP_CODE
                    // is re-read from the country's employee drop-down first.
                    if (Lib.SCRIPT_RUN)
                    {
                        RunObj.OpenDB();
                        EMP_CODE = (EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue);

                        if (RunObj.IsFormulaRunEmployee(EMP_CODE, PERIOD, CYCLE, hfBatchCode.Value, false, false))
                            SCRIPT_EMP_RUN = true;
                        else SCRIPT_EMP_RUN = false;

                        RunObj.CloseDB();
                    }
                    // A second pass with RECALNETTWAGE set repeats the same cycle branching. It
                    // runs only when scripts are on and the employee is covered by formulas, so
                    // formula results can feed into the net wage.
                    if (Lib.SCRIPT_RUN && SCRIPT_EMP_RUN)
                    {
                        Lib.RECALNETTWAGE = true;
                        if ((CYCLE.Trim() == "B" && chTrial == 'T'))
                        {
                            Lib.CTYPE = "BONUSTRIAL";
                            Lib.ProcessBonus(EMP_CODE);

                        }
                        else
                            if ((CYCLE.Trim() == "B" && chTrial != 'T'))
                        {
                            Lib.CTYPE = "BONUS";
                            Lib.ProcessBonus(EMP_CODE);

                        }
                        else if (CYCLE.Trim() == "S")
                        {
                            Lib.CTYPE = "SPECIAL";
                            Lib.Process(EMP_CODE);
                        }
                        else Lib.Process(EMP_CODE);
                    }
                }
                catch (Exception exp)
                {
                    // On any failure the page reloads the stored record, clears the hidden row id,
                    // closes INDO_MAIN's connection and rethrows, so the error still reaches the
                    // caller.
                    LoadModifyPayRecordByEmpNo();

                    hidden_input_autoId.Value = "";
                    Lib.CONNECTIONS.Close();
                    throw exp;
                }
            }

            #endregion Check Employee Status Termination

            // close all connections
            Lib.CONNECTIONS.Close();

            // after calculation, reload for display
            LoadModifyPayRecordByEmpNo();
            // The hidden row id is cleared after the reload on the normal path too, as in the
            // failure path.
            hidden_input_autoId.Value = "";

            Lib = null;
        }
    }
}
