/*
 * Recomputes one employee's pay record for the current PERIOD and CYCLE with prorated allowances,
 * then reruns the full pay process for that employee. The method reads trial mode and batch code
 * from the page, then loads the employee, the company-country profile code, the OT parameter
 * table, the payroll parameters and the SDF rate row. It copies those values into a set of
 * calculators (INITIALIZATIONS, COMPUTATIONS, MAL_BASICSALARY, FIXEDALLOWANCE, GROSSRATEPAY,
 * OVERTIME) that all share the MAL_MAIN connection and transaction. Inside one transaction it
 * works out the basic, daily and hourly rates and writes the BASIC wage row. It then regenerates
 * fixed allowances, recalculates gross-rate allowances and pre-OT, rewrites BASIC from the stored
 * history row, and commits. After the commit it runs MAL_MAIN's bonus or normal processing
 * according to the cycle, closes the connection and reloads the page's pay record grid.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        /// <summary>
        /// Depends on the page fields PERIOD, CYCLE, EMP_CODE, EMPLOYER_CPF_REF and the connection
        /// settings already being set. It assigns PAY_TYPE as a side effect. On a failure inside
        /// the transaction it restores the page state, closes the connection and rethrows, so the
        /// caller sees the exception.
        /// </summary>
        protected void MalaysiaRun_Prorate()
        {
            string _batchCode = "DEFAULT";
            string _paygroup = "";
            string _costcenter = "";
            string _category = "";
            string _department = "";
            string _fcurrency = "";
            double _pointAmt = 0.0;
            string _svsPeriod = "";
            double _svsPercent = 0.0;
            string _serviceCode = "";
            double _servicePoint = 0.0;
            string _companyCode = "";
            string _classification = "";
            string _dayrateFmla = "";

            // These locals start at empty or zero and keep those defaults whenever the record that
            // would fill them does not load. For example, if the PAYPARA1 lookup fails,
            // _hrsWorkPerYr stays 0 and is still handed to init and gr.
            double _dayWorksPerWeek = 0.0;
            string _nplrateFmla = "";
            bool _isSemiStaff = false;
            string _isSemiMth = "F";
            double _midMthAmt = 0.0;
            double _midMthPrc = 0.0;
            string _fundInitial = "";
            string _profileCode = "";
            double _hrsWorkPerYr = 0.0;
            int _shfAvg_Mth = 0;
            string _code1 = "";
            string _cs_otCeilingBasic = "";
            double _cs_otCeilingMax = 0.0;
            double _cs_otCeilingMin = 0.0;
            string _isCP22AOld = "";
            double _ServAmt = 0.0;
            string _nkNo = "";
            string _rfundCode1 = "";
            string _rfundCode2 = "";
            double _last2MthSalary = 0.0;
            // The 1900 dates stand in when the employee row does not load. The literal reads the
            // same whether the culture parses day-first or month-first.
            DateTime _dob = DateTime.Parse("01/01/1900");
            DateTime _hiredDate = DateTime.Parse("01/01/1900");
            DateTime _termDate = DateTime.Parse("01/01/1900");
            bool _scriptEnable = false;
            bool _isTrialRun = false;
            char _trial = 'F';
            string _code5 = "";
            string _code6 = "";
            string _isHireTrmtProrate = "";
            string _hireTerminate_prorate = "";
            string _iS_FIX_GRP = "";
            string _iS_FIX_NPL = "";
            string _iS_FIX_OT = "";
            string _iS_PREMIUM_GRP = "";
            bool _iS_XMONTH = false;
            string _isMVC = "";
            string _subjectNPL = "";
            string _cP38Code = "";
            string _proratedFmlr = "";
            string _proratedFmlrX = "";
            string _restdayFund = "";
            string _restdayNPL = "";
            string _restdayOT = "";
            double _sdf = 0.0;
            double _sdf_max = 0.0;
            double _sdf_min = 0.0;
            string _country = "";
            string _enableCFund = "";
            bool _isTORMENEXCustomEnabled = false;
            bool _isTORMENEXCustomEnabledAndAutoBdt = false;
            bool _isXMonthEmployee = false;
            DataTable Tbl_pPara_Ot = new DataTable();

            string _autoBaot = string.Empty;
            string _DeductCP = string.Empty;
            string _DeductSocso = string.Empty;

            chkIsAdjustBasicMy.Checked = false;

            // Only the first character of the selected trial-mode value counts. A value starting
            // with 'T' marks a trial run and anything else a live run. _trial mirrors the flag as
            // a char for the cycle dispatch after the commit.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (ddlTrialModeMy.SelectedValue != null)
                {
                    _isTrialRun = (ddlTrialModeMy.SelectedValue[0] == 'T');
                    if (_isTrialRun) _trial = 'T'; else _trial = 'F';
                }
            }
            else
            {
                if (ddlTrialMode.SelectedValue != null)
                {
                    _isTrialRun = (ddlTrialMode.SelectedValue[0] == 'T');
                    if (_isTrialRun) _trial = 'T'; else _trial = 'F';
                }
            }

            // The untrimmed value is kept, although the blank test is made on the trimmed text.
            if (hfBatchCode != null && hfBatchCode.Value.Trim() != "") _batchCode = hfBatchCode.Value;
            _country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;

            Lorrerex.PayrollCore.DataAccess._PPARA_OT up;
            Lorrerex.PayrollCore.Lib.Library Lib = new Lorrerex.PayrollCore.Lib.Library();

            // MAL_MAIN owns the connection and transaction objects. Every data-access object and
            // calculator below is built from mal_main.CONNECTIONS and mal_main.TRANSACTIONS, so
            // they all work on the same connection.
            Lorrerex.PayrollCore.Core.MAL_MAIN mal_main = new Lorrerex.PayrollCore.Core.MAL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

            mal_main.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
            mal_main.ReloadBasic = true;
            mal_main.ReCalc = false;
            mal_main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            mal_main.BATCH_GROUP = "DEFAULT";
            mal_main.EmployerCpfRefExisting = hfCpfReference.Value;
            mal_main.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            mal_main.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

            if (EPayrollSession.Country == "MALAYSIA")
                mal_main.IS_ADJ_BASIC = chkIsAdjustBasicMy.Checked ? "T" : "F";
            else
                mal_main.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";


            if (EPayrollSession.IsLockBasicSalary)
                mal_main.IS_ADJ_BASIC = "F";

            if (EPayrollSession.CasualLabourSystem == "1")
            {
                mal_main.cType = "CASUAL";
            }
            else
            {
                mal_main.cType = "";
            }
            mal_main.TRIAL_RUN = _isTrialRun;
            mal_main.BATCH_GROUP = _batchCode;
            mal_main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                _country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
                mal_main.Country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
                mal_main.Country = "SINGAPORE";
            Lorrerex.PayrollCore.DataAccess._EMPLOYEE emp = new Lorrerex.PayrollCore.DataAccess._EMPLOYEE(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
            if (emp.LoadByKey(EMP_CODE) && emp.PAY_GROUP != null)
            {
                _paygroup = emp.PAY_GROUP;
                _costcenter = emp.COST_CENTRE_CODE;
                _department = emp.DEPARTMENT_CODE;
                _category = emp.CATEGORY_CODE;
                _fcurrency = emp.FCURR_CODE;
                _pointAmt = emp.POINT_AMT;
                _svsPercent = emp.SVS_PERCENT;
                _svsPeriod = emp.SVS_PERIOD;
                _serviceCode = emp.SERVICE_CODE;
                _servicePoint = emp.SERVICE_POINT;
                _companyCode = emp.COMPANYCODE;
                _classification = emp.CLASSIFICATION_CODE;
                _dayrateFmla = emp.DAYRATE_FMLR_CODE;
                _dayWorksPerWeek = emp.DAY_WORK_PERWEEK;
                _nplrateFmla = emp.NPLRATE_FMLR_CODE;
                // Trimmed and upper-cased before comparing, so " t " counts as semi-monthly.
                // _isSemiMth keeps the raw text for the objects that take the string form.
                _isSemiStaff = emp.IS_SEMI_MTH.Trim().ToUpper() == "T";
                _isSemiMth = emp.IS_SEMI_MTH;
                _midMthAmt = emp.MID_MTH_AMT;
                _midMthPrc = emp.MID_MTH_PERCENT;
                _fundInitial = emp.FUND_INITIAL;
                _isCP22AOld = emp.IS_CP22A_OLD;
                _ServAmt = emp.TOTAL_SERVAMT;
                _dob = emp.DOB;
                _hiredDate = emp.HIRED_DATE;
                _termDate = emp.TERMINATION_DATE;

                _midMthAmt = emp.MID_MTH_AMT;
                _midMthPrc = emp.MID_MTH_PERCENT;
                _category = emp.CATEGORY_CODE;

                
                PAY_TYPE = emp.PAY_TYPE;
            }

            // The company code and country together give the profile code. The OT table, PAYPARA1,
            // rest-day parameters and the calculators are all keyed on that profile code.
            Lorrerex.PayrollCore.DataAccess._COMPANIES_COUNTRIES cosCountry = new Lorrerex.PayrollCore.DataAccess._COMPANIES_COUNTRIES(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
            if (cosCountry.LoadByKey(_companyCode, _country))
            {
                _profileCode = cosCountry.PROFILECODE.Trim();
            }

            up = new Lorrerex.PayrollCore.DataAccess._PPARA_OT(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);

            if (_profileCode != null && _profileCode.Trim() != "" && up.LoadAll(_profileCode.Trim()))
            {
                Tbl_pPara_Ot = up.GetDataSet.Tables[0];
            }


            Lorrerex.PayrollCore.DataAccess._PAYPARA1 para1 = new Lorrerex.PayrollCore.DataAccess._PAYPARA1(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
            // When no PAYPARA1 row exists for the profile, every parameter below keeps its
            // default, including _scriptEnable as false.
            if (para1.LoadByKey(_profileCode))
            {
                _hrsWorkPerYr = para1.HRS_WRK_PERYR;
                _shfAvg_Mth = para1.SHF_AVG_MTH;
                _code1 = para1.CODE1;
                _cs_otCeilingBasic = para1.OT_CEILING_BASIC;
                _cs_otCeilingMax = para1.OT_CEILING_MAX;
                _cs_otCeilingMin = para1.OT_CEILING_MIN;


                _scriptEnable = para1.ENABLE_SC_INJECT.Trim() == "T";
                _isHireTrmtProrate = para1.IS_HIRE_TRMT_PRORATE;
                _hireTerminate_prorate = para1.HIRE_TERMINATE_PRORATE;
                _isMVC = para1.MVC;
                _subjectNPL = para1.SUBJECT_NPL;
                _cP38Code = para1.CP38_CODE;
                _iS_FIX_GRP = para1.IS_FIX_GRP;
                _iS_FIX_NPL = para1.IS_FIX_NPL;
                _iS_FIX_OT = para1.IS_FIX_OT;
                _iS_PREMIUM_GRP = para1.IS_PREMIUM_GRP;
                _proratedFmlr = para1.PRORATE_ALLW_FMLR;
                _restdayFund = para1.RESTDAY_FUND;
                _restdayNPL = para1.RESTDAY_NPL;
                _restdayOT = para1.RESTDAY_OT;
                _code5 = para1.CODE5;
                _code6 = para1.CODE6;
                _iS_XMONTH = Convert.ToBoolean(para1.IS_XMONTH);
                _proratedFmlrX = para1.PRORATE_ALLW_FMLRX.Trim();
                _enableCFund = para1.ENABLE_CFUND != null ? para1.ENABLE_CFUND.Trim() : string.Empty;
                _autoBaot = para1.AUTO_BAOT;
                _DeductCP = para1.DEDUCT_MID_CPF;
                _DeductSocso = para1.DEDUCT_MID_SOCSO;
            }

            Lorrerex.PayrollCore.DataAccess._SDF RateTb = new Lorrerex.PayrollCore.DataAccess._SDF(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
            int iSDFYear = 1900;
            // A numeric PERIOD is used whole as the SDF year key. A non-numeric PERIOD leaves the
            // key at 1900, and a failed lookup leaves the SDF values at zero.
            if (Lib.isNumeric(PERIOD, System.Globalization.NumberStyles.Integer)) iSDFYear = Convert.ToInt32(PERIOD);
            if (RateTb.LoadByKey(iSDFYear))
            {
                // Moves to the first loaded row before its columns are read.
                RateTb.Rewind();
                _sdf = RateTb.SDF;
                _sdf_max = RateTb.SDF_MAX;
                _sdf_min = RateTb.SDF_MIN;
            }

            if (mal_main.CheckTerm(EMP_CODE) != "NT" && mal_main.CheckTerm(EMP_CODE) != "T" && mal_main.CheckTerm(EMP_CODE) != "NA")
            {
                try
                {
                    // Objects built after this line get the new transaction. The lookup objects
                    // created earlier were given mal_main.TRANSACTIONS as it stood before this
                    // assignment.
                    mal_main.TRANSACTIONS = mal_main.CONNECTIONS.BeginTransaction();


                    #region Load employee data
                    // Built on the page's own CONNECTIONS and TRANSACTIONS rather than on
                    // mal_main's, unlike every other object here.
                    Lorrerex.PayrollScript.Core.SCRIPT_MAIN scriptMain = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._P_HTRX pHTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._EMP_ALW empAlw = new Lorrerex.PayrollCore.DataAccess._EMP_ALW(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._P_DTRXAW pDtrxAw = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    // The trial flag is passed as 'T' or 'F' to match the run mode.
                    if (_isTrialRun)
                        pDtrxAw.LoadByKey(PERIOD, CYCLE, EMP_CODE, 'T');
                    else
                        pDtrxAw.LoadByKey(PERIOD, CYCLE, EMP_CODE, 'F');

                    // These are set on MAL_MAIN before the commit, so they are still in force when
                    // Process or ProcessBonus runs after it.
                    mal_main.IsProrateAllowance = true;
                    mal_main.ProfileCode = _profileCode;

                    Lorrerex.PayrollCore.Core.INITIALIZATIONS init = new Lorrerex.PayrollCore.Core.INITIALIZATIONS(EMP_CODE.Trim(), CYCLE, PERIOD, mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.COMPUTATIONS com = new Lorrerex.PayrollCore.Core.COMPUTATIONS(EMP_CODE.Trim(), CYCLE, PERIOD, mal_main.CONNECTIONS, mal_main.TRANSACTIONS);


                    Lorrerex.PayrollCore.Core.MAL_BASICSALARY basSal = new Lorrerex.PayrollCore.Core.MAL_BASICSALARY(EMP_CODE.Trim(), PERIOD, CYCLE, mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.FIXEDALLOWANCE fixAlw = new Lorrerex.PayrollCore.Core.FIXEDALLOWANCE(EMP_CODE.Trim(), PERIOD, CYCLE, mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.GROSSRATEPAY gr = new Lorrerex.PayrollCore.Core.GROSSRATEPAY(EMP_CODE.Trim(), PERIOD, CYCLE, mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    Lorrerex.PayrollCore.Core.OVERTIME ot = new Lorrerex.PayrollCore.Core.OVERTIME(EMP_CODE.Trim(), PERIOD, CYCLE, mal_main.CONNECTIONS, mal_main.TRANSACTIONS);



                    // Rest-day parameters for the profile go only to gr. If none load,
                    // gr.TablePParaRD is left as it was.
                    Lorrerex.PayrollCore.DataAccess._MY_PPARA_RD para_RD = new Lorrerex.PayrollCore.DataAccess._MY_PPARA_RD(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    if (para_RD.LoadByKeyByProflieCode(_profileCode))
                    {
                        gr.TablePParaRD = para_RD.GetDataSet.Tables[0];
                    }

                    Lorrerex.PayrollCore.DataAccess._E_SETUP0 e_setup = new Lorrerex.PayrollCore.DataAccess._E_SETUP0(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    Lorrerex.PayrollCore.DataAccess._CATEGORY category = new Lorrerex.PayrollCore.DataAccess._CATEGORY(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    // One _E_SETUP0 object is reused for two keys. The second LoadByKey replaces
                    // the first result, so the customid check must be read before it.
                    if (e_setup.LoadByKey("ePayroll", "customid") && e_setup.VALUE != null && e_setup.VALUE.Trim() == "$WKDAY")
                        basSal.CustomID = "$WKDAY";

                    if (e_setup.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") && e_setup.VALUE != null && e_setup.VALUE.Trim() == "1") _isTORMENEXCustomEnabled = true; else _isTORMENEXCustomEnabled = false;
                    // The combined flag is true only when the system custom setting is "1" and
                    // PAYPARA1's IS_XMONTH is also true. For example, a setting of "1" with
                    // IS_XMONTH false gives false.
                    if (_isTORMENEXCustomEnabled && _iS_XMONTH) _isTORMENEXCustomEnabledAndAutoBdt = true; else _isTORMENEXCustomEnabledAndAutoBdt = false;
                    // Only an active category row whose IS_XMONTH is set marks the employee. A
                    // missing or inactive category gives false.
                    if (category.LoadByActiveKey(_category.Trim()) && category.IS_XMONTH) _isXMonthEmployee = true; else _isXMonthEmployee = false;

                    e_setup = null;

                    // The same three flags are copied to com, init, basSal, fixAlw, ot and gr.
                    // This keeps every calculator on one consistent setting, and each must be set
                    // before that object runs.
                    com.IS_XMONTH = _isTORMENEXCustomEnabledAndAutoBdt;
                    com.XMONTH_EMPLOYEE = _isXMonthEmployee;

                    com.TORMENEX_ENABLED = _isTORMENEXCustomEnabled;

                    init.XMONTH_EMPLOYEE = _isXMonthEmployee;
                    init.IS_XMONTH = _isTORMENEXCustomEnabledAndAutoBdt;
                    basSal.XMONTH_EMPLOYEE = _isXMonthEmployee;
                    basSal.IS_XMONTH = _isTORMENEXCustomEnabledAndAutoBdt;
                    fixAlw.IS_XMONTH = _isTORMENEXCustomEnabledAndAutoBdt;
                    fixAlw.TORMENEX_ENABLED = _isTORMENEXCustomEnabled;
                    fixAlw.XMONTH_EMPLOYEE = _isXMonthEmployee;
                    fixAlw.PRORATE_ALLW_FMLRX = _proratedFmlrX;
                    ot.IS_XMONTH = _isTORMENEXCustomEnabledAndAutoBdt;
                    ot.XMONTH_EMPLOYEE = _isXMonthEmployee;
                    ot.TORMENEX_ENABLED = _isTORMENEXCustomEnabled;
                    gr.TORMENEX_ENABLED = _isTORMENEXCustomEnabled;
                    gr.IS_XMONTH = _isTORMENEXCustomEnabledAndAutoBdt;
                    gr.XMONTH_EMPLOYEE = _isXMonthEmployee;
                    gr.PRORATE_ALLW_FMLRX = _proratedFmlrX;

                    com.CalculateCrossPeriods();

                    com.HIRE_TERMINATE_PRORATE = _hireTerminate_prorate;
                    com.CODE5 = _code5;
                    com.CODE6 = _code6;
                    com.COUNTRY = _country;
                    init.Com = com;
                    init.lib = Lib;

                    init.PAY_GROUP = _paygroup;
                    init.TERMINATION_DATE = _termDate;
                    init.HIRED_DATE = _hiredDate;
                    init.DAYRATE_FMLR_CODE = _dayrateFmla;
                    init.NPLRATE_FMLR_CODE = _nplrateFmla;
                    init.PAY_TYPE = PAY_TYPE;
                    init.ISSEMIMONTHLYSTAFF = _isSemiStaff;
                    init.IS_SEMI_MTH = _isSemiMth;
                    init.DOB = _dob;
                    init.MID_MTH_AMT = _midMthAmt;
                    init.MID_MTH_PERCENT = _midMthPrc;
                    init.HRS_WORK_PERYEAR = _hrsWorkPerYr;
                    init.DAY_WORK_PERWEEK = _dayWorksPerWeek;
                    init.FUND_INITIAL = _fundInitial;
                    init.IS_CP22A_OLD = _isCP22AOld;
                    init.FCURR_CODE = _fcurrency;
                    init.PROFILECODE = _profileCode;
                    init.InitializeAll(false, emp.GetDataSet.Tables[0].Rows[0]);
                    
                    basSal.Pay_Group = _paygroup;
                    basSal.Company = _companyCode;
                    basSal.CompanyCode = _companyCode;
                    basSal.ProfileCode = _profileCode;
                    basSal.RELOADBASIC = true;
                    basSal.BATCH_GROUP = _batchCode;
                    basSal.SCRIPT_RUN = false;
                    basSal.TRIAL_RUN = _isTrialRun;
                    basSal.PeriodStartDate = com.PERIODSTARTDATE;
                    basSal.PeriodMidDate = com.PERIODMIDDATE;
                    basSal.PeriodEndDate = com.PERIODENDDATE;
                    basSal.DOB = _dob;
                    basSal.CategoryCode = _category;
                    basSal.DepartmentCode = _department;
                    basSal.CostCenterCode = _costcenter;
                    basSal.FCurr_Code = _fcurrency;
                    basSal.Hired_Date = _hiredDate;
                    basSal.Termination_Date = _termDate;
                    basSal.DayRate_FMLR_Code = _dayrateFmla;
                    basSal.Hire_Terminate_Prorate = _hireTerminate_prorate;
                    basSal.MVC = _isMVC;
                    basSal.NPLRate_FMLR_Code = _nplrateFmla;
                    basSal.Pay_Type = PAY_TYPE;
                    basSal.IsMonthlyStaff = init.ISMONTHLYSTAFF;
                    basSal.WorkDayFHalf = init.WORKDAYFIRSTHALF;
                    basSal.WorkDaySHalf = init.WORKDAYSECONDHALF;
                    basSal.HrsWorkPerDay = init.HRSWORKPERDAY;
                    basSal.HRSWORKPERYEAR = init.HRSWORKPERYEAR;
                    basSal.DAYWORKPERWEEK = init.DAYSWORKPERWEEK;
                    basSal.IsDailyStaff = init.ISDAILYSTAFF;
                    basSal.IsHourlyStaff = init.ISHOURLYSTAFF;
                    basSal.nMonth = init.NMONTH;
                    basSal.nYear = init.NYEAR;
                    basSal.WorkDayFHalf = init.WORKDAYFIRSTHALF;
                    basSal.WorkDaySHalf = init.WORKDAYSECONDHALF;
                    basSal.WKDayValue = init.WKDAYVALUE;
                    basSal.nWKMonth = init.NWKMONTH;
                    basSal.PeriodStartDate = init.PERIODSTARTDATE;
                    basSal.PeriodMidDate = init.PERIODMIDDATE;
                    basSal.PeriodEndDate = init.PERIODENDDATE;
                    basSal.Is_Hire_Trmt_Prorate = _isHireTrmtProrate;
                    basSal.LASTMTHNDAYS = init.LASTMTHNDAYS;
                    basSal.IS_SEMI_MTH = _isSemiMth;
                    basSal.IsSemiMonthlyStaff = _isSemiStaff;
                    basSal.Mid_Mth_Amt = _midMthAmt;
                    basSal.Mid_Mth_Percent = _midMthPrc;
                    basSal.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    basSal.ComObj = com;
                    basSal.LibObj = Lib;

                    #endregion

                    Lorrerex.PayrollCore.BusinessLogic.PAYGROUPMASTER pMaster = new Lorrerex.PayrollCore.BusinessLogic.PAYGROUPMASTER(mal_main.CONNECTIONS, mal_main.TRANSACTIONS);
                    // The pay group master is keyed by pay group and the year taken from the first
                    // four characters of PERIOD.
                    if (((Lorrerex.PayrollCore.DataAccess._PAYGROUPMASTER)pMaster).LoadByKey(_paygroup, Convert.ToInt16(PERIOD.Substring(0, 4))))
                    {
                        // Blank WorkingHours becomes 0, and the check below then replaces 0 with
                        // 8. For example, "" becomes 8 while "7.5" stays 7.5. A failed lookup also
                        // ends at 8.
                        gr.WORKINGHOURS = ((Lorrerex.PayrollCore.DataAccess._PAYGROUPMASTER)pMaster).WorkingHours.Trim() == string.Empty ? 0 : Convert.ToDouble(((Lorrerex.PayrollCore.DataAccess._PAYGROUPMASTER)pMaster).WorkingHours);
                    }
                    if (gr.WORKINGHOURS == 0) gr.WORKINGHOURS = 8;

                    #region BatchProratedBasic Checking

                    // The "NEW" and "LAST" career salaries are read first. fdBas and fdBasPrevs
                    // start as copies so the monthly values survive when fdBas is later replaced
                    // by a pay-type product.
                    double fdBasMthly = basSal.GetBasicSalaryFromCareer("NEW");
                    double fdBasPrevsMthly = basSal.GetBasicSalaryFromCareer("LAST");
                    double fdBas = fdBasMthly;
                    double fdBasPrevs = fdBasPrevsMthly;

                    basSal.BaseSalary = fdBas;
                    basSal.BasePreviousSalary = fdBasPrevs;

                    com.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    com.Is_Found_Basic = true;
                    double _foundBasic = basSal.GetEmployeeBasic(false, "");
                    double hrsWorkPerMth = basSal.dDaysWorkPerMonth;
                    double fdDaysWorkPerMonth = basSal.dDaysWorkPerMonth;

                    // A script value of zero means no override. A nonzero BASIC replaces both
                    // fdBas and fdBasMthly, so the daily and hourly rates below are derived from
                    // the script value.
                    if (_scriptEnable && scriptMain.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE) != 0) { fdBas = scriptMain.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE); fdBasMthly = scriptMain.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE); }

                    // The daily and hourly rates come from the monthly basic, not from the
                    // prorated amount. They must be worked out before the Solrevel zeroing below
                    // changes fdBasMthly.
                    double dBasSalDaily = com.GetEmployeeDailyRate(fdBasMthly, init.HRSWORKPERDAY, init.WKDAYVALUE, init.NWKMONTH, init.WORKDAYFIRSTHALF, init.WORKDAYSECONDHALF, init.LASTMTHNDAYS, init.DAYSWORKPERWEEK, init.HRSWORKPERYEAR);

                    double dBasSalHr = com.GetEmployeeHourlyRate(fdBasMthly, "BASIC", init.MONTHPERYEAR, init.HRSWORKPERYEAR, init.HRSWORKPERDAY, init.ALLOWANCESUBNPL);

                    // Under the Solrevel custom, and only when the weekly custom is off, cycles 1
                    // to 5 zero the monthly basic. The daily and hourly rates were already worked
                    // out from the earlier value, so they keep it.
                    switch (EPayrollSession.Weekly_Payroll_Custom)
                    {
                        case "1":
                            break;

                        default:
                            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
                            {
                                switch (EPayrollSession.Payroll_Custom_Solrevel)
                                {
                                    case "1":
                                        fdBasMthly = 0.0;
                                        fdBas = 0.0;
                                        break;
                                }
                            }
                            break;
                    }

                    // These script overrides apply after the rate calculation and the cycle
                    // zeroing. A nonzero script value wins over the computed rate.
                    if (_scriptEnable && scriptMain.GetValueFromFormulaCode("DAILY_RATE", EMP_CODE, PERIOD, CYCLE) != 0) { dBasSalDaily = scriptMain.GetValueFromFormulaCode("DAILY_RATE", EMP_CODE, PERIOD, CYCLE); }
                    if (_scriptEnable && scriptMain.GetValueFromFormulaCode("HOURLY_RATE", EMP_CODE, PERIOD, CYCLE) != 0) { dBasSalHr = scriptMain.GetValueFromFormulaCode("HOURLY_RATE", EMP_CODE, PERIOD, CYCLE); }

                    // Daily pay type: BASIC is days times the daily rate. For example, 22 days at
                    // 100 gives 2200 written to wages.
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D")
                    {
                        fdBas = hrsWorkPerMth * dBasSalDaily;
                        // The daily branch passes the page's own department, cost centre, category
                        // and company. The other two branches read the same values back from
                        // basSal.
                        com.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0, fdBas, 0, _department, _costcenter, _category, _companyCode, "", "", "SGD", "SGD", 0.00, 0.00, 0.00, 0.00, 0.00, "", "", 0, 0, dBasSalHr, dBasSalDaily, 0.00, 0.00, 0.00, 0.00, hrsWorkPerMth, _isTrialRun, _batchCode);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H")
                    {
                        fdBas = hrsWorkPerMth * dBasSalHr;
                        com.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0, fdBas, 0, basSal.DepartmentCode, basSal.CostCenterCode, basSal.CategoryCode, basSal.Company, "", "", "SGD", "SGD", 0.00, 0.00, 0.00, 0.00, 0.00, "", "", 0, 0, dBasSalHr, dBasSalDaily, 0.00, 0.00, 0.00, 0.00, hrsWorkPerMth, _isTrialRun, _batchCode);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S")
                    {
                        // Salaried pay type writes fdBas unchanged, which is the monthly basic or
                        // 0 after the cycle zeroing. A pay type starting with any other letter
                        // writes no BASIC row here.
                        com.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0, fdBas, 0, basSal.DepartmentCode, basSal.CostCenterCode, basSal.CategoryCode, basSal.Company, "", "", "SGD", "SGD", 0.00, 0.00, 0.00, 0.00, 0.00, "", "", 0, 0, dBasSalHr, dBasSalDaily, 0.00, 0.00, 0.00, 0.00, hrsWorkPerMth, _isTrialRun, _batchCode);
                    }

                    // basSal keeps the final rates, including any script override.
                    basSal.DailyRate = dBasSalDaily;
                    basSal.HourlyRate = dBasSalHr;

                    #endregion
                    #region InitializationAll Employee
                    // ot and gr get the monthly basic after zeroing or script override, not the
                    // pay-type product in fdBas. LASTMTHSALARY gets the "LAST" career salary.
                    ot.BASESALARY = fdBasMthly;
                    ot.BASEPREVIOUSSALARY = fdBasPrevs;
                    ot.LASTMTHSALARY = fdBasPrevsMthly;
                    ot.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    gr.BASESALARY = fdBasMthly;
                    gr.BASEPREVIOUSSALARY = fdBasPrevs;
                    gr.LAST2MTHSALARY = _last2MthSalary;
                    gr.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    #endregion

                    scriptMain = null;

                    fixAlw.BATCH_GROUP = _batchCode;
                    fixAlw.SCRIPT_RUN = _scriptEnable;
                    fixAlw.TRIAL_RUN = _isTrialRun;
                    fixAlw.RELOADBASIC = true;

                    fixAlw.COSTCENTER = _costcenter;
                    fixAlw.CATEGORY = _category;
                    fixAlw.DEPARTMENT = _department;
                    fixAlw.FCURR_CODE = _fcurrency;
                    fixAlw.PROFILECODE = _profileCode;
                    fixAlw.COMPANY = _companyCode;
                    fixAlw.COMPANYCODE = _companyCode;
                    fixAlw.Com = com;

                    fixAlw.TERMINATION_DATE = _termDate;

                    fixAlw.PERIODSTARTDATE = com.PERIODSTARTDATE;

                    fixAlw.PERIODMIDDATE = com.PERIODMIDDATE;
                    fixAlw.PERIODENDDATE = com.PERIODENDDATE;
                    fixAlw.POINT_AMT = _pointAmt;
                    fixAlw.SVS_PERCENT = _svsPercent;
                    fixAlw.SVS_PERIOD = _svsPeriod;
                    fixAlw.SERVICE_CODE = _serviceCode;
                    fixAlw.SERVICE_POINT = _servicePoint;
                    fixAlw.PAY_GROUP = _paygroup;
                    fixAlw.SVS_PERIOD = _svsPeriod;
                    fixAlw.POINT_AMT = _pointAmt;
                    fixAlw.SVS_PERCENT = _svsPercent;
                    fixAlw.NK_NO = _nkNo;
                    fixAlw.RFUND_CODE1 = _rfundCode1;
                    fixAlw.RFUND_CODE2 = _rfundCode2;
                    fixAlw.COMPANYCODE = _companyCode;
                    fixAlw.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    fixAlw.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    fixAlw.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    fixAlw.ISMONTHLYSTAFF = init.ISMONTHLYSTAFF;
                    fixAlw.CP38_CODE = _cP38Code;
                    fixAlw.PRORATE_ALLW_FMLR = _proratedFmlr;
                    // Receives the CheckTerm result. It must run after all fixAlw properties above
                    // are set, and InsertServicePoint follows it on the same object.
                    fixAlw.GeneratePayTransaction("", mal_main.CheckTerm(EMP_CODE));
                    fixAlw.InsertServicePoint(false);

                    gr.BATCH_GROUP = _batchCode;
                    gr.RELOADBASIC = true;
                    gr.SCRIPT_RUN = _scriptEnable;
                    gr.TRIAL_RUN = _isTrialRun;
                    gr.Com = com;
                    gr.lib = Lib;

                    gr.PAY_GROUP = _paygroup.Trim();
                    gr.TERMINATION_DATE = _termDate;
                    gr.HIRED_DATE = _hiredDate;
                    gr.IS_SEMI_MTH = _isSemiMth.Trim();
                    gr.PAY_TYPE = PAY_TYPE.Trim();
                    gr.ISSEMIMONTHLYSTAFF = _isSemiMth.Trim() == "T";
                    gr.HRSWORKPERYEAR = _hrsWorkPerYr;
                    gr.SERVICE_CODE = _serviceCode.Trim();
                    gr.TOTAL_SERVAMT = _ServAmt;
                    gr.NPLRATE_FMLR_CODE = _nplrateFmla.Trim();
                    gr.DAYRATE_FMLR_CODE = _dayrateFmla.Trim();
                    gr.CLASSIFICATION_CODE = _classification.Trim();
                    gr.SERVICE_POINT = _servicePoint;
                    gr.POINT_AMT = _pointAmt;
                    gr.COMPANYCODE = _companyCode.Trim();
                    gr.PROFILECODE = _profileCode.Trim();
                    gr.SHF_AVG_MTH = _shfAvg_Mth;
                    gr.CODE1 = _code1.Trim();
                    gr.OT_CEILING_BASIC = _cs_otCeilingBasic.Trim();
                    gr.OT_CEILING_MAX = _cs_otCeilingMax;
                    gr.OT_CEILING_MIN = _cs_otCeilingMin;
                    gr.SDF = _sdf;
                    gr.SDF_MAX = _sdf_max;
                    gr.SDF_MIN = _sdf_min;
                    gr.HRSWORKPERDAY = init.HRSWORKPERDAY;
                    gr.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    gr.PERIODMIDDATE = com.PERIODMIDDATE;
                    gr.PERIODENDDATE = com.PERIODENDDATE;
                    gr.CATEGORY = _category;
                    gr.COMPANYOTTABLE = Tbl_pPara_Ot;
                    gr.COSTCENTER = _costcenter;
                    gr.CP38_CODE = _cP38Code;
                    gr.CTYPE = "";
                    gr.DEPARTMENT = _department;
                    gr.FCURR_CODE = _fcurrency;
                    gr.IS_FIX_GRP = _iS_FIX_GRP;
                    gr.IS_FIX_NPL = _iS_FIX_NPL;
                    gr.IS_PREMIUM_GRP = _iS_PREMIUM_GRP;
                    gr.PRORATE_ALLW_FMLR = _proratedFmlr;
                    gr.RESTDAY_FUND = _restdayFund;
                    gr.RESTDAY_NPL = _restdayNPL;
                    gr.RESTDAY_OT = _restdayOT;
                    gr.WKDAYVALUE = init.WKDAYVALUE;
                    gr.WORKDAYFHALF = init.WORKDAYFIRSTHALF;
                    gr.WORKDAYSHALF = init.WORKDAYSECONDHALF;
                    gr.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    gr.COUNTRY = _country;
                    gr.AUTO_BAOT = _autoBaot;

                    #region ts4.0 "Grosspaytype"
                    gr.PAY_TYPE = PAY_TYPE;
                    gr.DAILYRATE = dBasSalDaily;
                    gr.HOURLYRATE = dBasSalHr;

                    #endregion

                    gr.Recalc_Allw_GRP();

                    ot.COUNTRY = _country;
                    ot.RELOADBASIC = true;
                    ot.SCRIPT_RUN = _scriptEnable;
                    ot.TRIAL_RUN = _isTrialRun;
                    ot.BATCH_GROUP = _batchCode;

                    com.TRANSACTIONS = mal_main.TRANSACTIONS;
                    ot.Com = com;
                    ot.COMPANYOTTABLE = Tbl_pPara_Ot;
                    ot.lib = Lib;
                    ot.PROFILECODE = _profileCode;
                    ot.PAY_GROUP = _paygroup;
                    ot.TERMINATION_DATE = _termDate;
                    ot.ISSEMIMONTHLYSTAFF = _isSemiStaff;
                    ot.NPLRATE_FMLR_CODE = _nplrateFmla;
                    ot.DAYRATE_FMLR_CODE = _dayrateFmla;

                    ot.PAY_TYPE = PAY_TYPE;
                    ot.ISSEMIMONTHLYSTAFF = _isSemiStaff;
                    ot.HIRED_DATE = _hiredDate;
                    ot.CLASSIFICATION_CODE = _classification;
                    ot.SERVICE_POINT = _servicePoint;
                    ot.POINT_AMT = _pointAmt;
                    ot.COMPANYCODE = _companyCode;
                    ot.PROFILECODE = _profileCode;
                    ot.DEPARTMENT = _department;
                    ot.COSTCENTER = _costcenter;
                    ot.FCURR_CODE = _fcurrency;
                    ot.CATEGORY = _category;
                    ot.CS_CODE1 = _code1.Trim();
                    ot.CS_OT_CEILING_MAX = _cs_otCeilingMax;
                    ot.CS_OT_CEILING_MIN = _cs_otCeilingMin;
                    ot.CS_OT_CEILING_BASIC = _cs_otCeilingBasic;
                    ot.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    ot.PERIODMIDDATE = com.PERIODMIDDATE;
                    ot.PERIODENDDATE = com.PERIODENDDATE;
                    ot.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    ot.AUTO_BAOT = _autoBaot;
                    ot.COUNTRY = _country;
                    ot.CalPreOT("C");

                    #region Update BASIC to WAGES
                    // The BASIC WAGES history row is loaded with 'F', whatever the trial mode.
                    pHTRX.LoadByKey(PERIOD, CYCLE, EMP_CODE, "BASIC", "WAGES", 'F');
                    // For salaried employees, a session token whose SIsWageHIde is "Y" skips the
                    // rewrite entirely. Other pay types always rewrite when the row exists.
                    if (emp != null && !string.IsNullOrEmpty(emp.PAY_TYPE) && emp.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        if (Session["EPayrollToken"] != null && ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde == "Y") { }
                        else if (!(pHTRX == null) && pHTRX.RowCount > 0)
                        {
                            pHTRX.Rewind();
                            if (EPayrollSession.Weekly_Payroll_Custom == "1" && pHTRX.AMT_EE > 0 && pHTRX.PAYCODE.Trim() == "BASIC")
                            {
                                if (pHTRX.NO == 116)
                                {
                                    _foundBasic = pHTRX.AMT_EE;
                                    hrsWorkPerMth = pHTRX.FREQUENCY;
                                }
                            }
                            // All other columns of the stored row are carried over unchanged. Only
                            // the employee amount, the quantity and the batch code come from this
                            // method, and the trial flag is passed as false.
                            com.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", pHTRX.NO, _foundBasic, pHTRX.AMT_ER, pHTRX.DEPARTMENT, pHTRX.COSTCENTER, pHTRX.CATEGORY, pHTRX.COMPANY, EMPLOYER_CPF_REF, pHTRX.CPFTYPE, pHTRX.SCURR_CODE, pHTRX.FCURR_CODE, pHTRX.EXCHANGE_RATE, pHTRX.FAMOUNT_EE, pHTRX.FAMOUNT_ER, pHTRX.RATE, pHTRX.FACTOR, pHTRX.OT_TYPE, pHTRX.DESCR, pHTRX.DAY, pHTRX.HOUR, pHTRX.HOURLYRATE, pHTRX.DAILYRATE, pHTRX.DAILYAMT, pHTRX.HOURLYAMT, pHTRX.CV_AMT_EE, pHTRX.CV_AMT_ER, hrsWorkPerMth, false, _batchCode);
                        }
                    }
                    else
                    {
                        // Same rewrite as the salaried branch, but with no wage-hide check.
                        if (!(pHTRX == null) && pHTRX.RowCount > 0)
                        {
                            pHTRX.Rewind();
                            if (EPayrollSession.Weekly_Payroll_Custom == "1" && pHTRX.AMT_EE > 0 && pHTRX.PAYCODE.Trim() == "BASIC")
                            {
                                if (pHTRX.NO == 116)
                                {
                                    _foundBasic = pHTRX.AMT_EE;
                                    hrsWorkPerMth = pHTRX.FREQUENCY;
                                }
                            }
                            com.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", pHTRX.NO, _foundBasic, pHTRX.AMT_ER, pHTRX.DEPARTMENT, pHTRX.COSTCENTER, pHTRX.CATEGORY, pHTRX.COMPANY, EMPLOYER_CPF_REF, pHTRX.CPFTYPE, pHTRX.SCURR_CODE, pHTRX.FCURR_CODE, pHTRX.EXCHANGE_RATE, pHTRX.FAMOUNT_EE, pHTRX.FAMOUNT_ER, pHTRX.RATE, pHTRX.FACTOR, pHTRX.OT_TYPE, pHTRX.DESCR, pHTRX.DAY, pHTRX.HOUR, pHTRX.HOURLYRATE, pHTRX.DAILYRATE, pHTRX.DAILYAMT, pHTRX.HOURLYAMT, pHTRX.CV_AMT_EE, pHTRX.CV_AMT_ER, hrsWorkPerMth, false, _batchCode);
                        }
                    }
                    #endregion

                    mal_main.TRANSACTIONS.Commit();

                    // These settings are reapplied before processing. The cType chosen here
                    // applies only to cycles other than "B" and "S", which set their own type
                    // below.
                    mal_main.ReloadBasic = true;
                    mal_main.ReCalc = false;
                    if (EPayrollSession.CasualLabourSystem == "1")
                    {
                        mal_main.cType = "CASUAL";
                    }
                    else
                    {
                        mal_main.cType = "";
                    }
                    mal_main.TRIAL_RUN = _isTrialRun;
                    mal_main.BATCH_GROUP = _batchCode;
                    mal_main.Country = _country;
                    mal_main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    if (CYCLE.Trim() == "B" && _trial == 'T')
                    {
                        mal_main.cType = "BONUSTRIAL";
                        mal_main.ProcessBonus(EMP_CODE);
                    }
                    else if (CYCLE.Trim() == "B")
                    {
                        mal_main.cType = "BONUS";
                        mal_main.ProcessBonus(EMP_CODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {
                        mal_main.cType = "SPECIAL";
                        mal_main.Process(EMP_CODE);
                    }
                    else
                        mal_main.Process(EMP_CODE);

                    #region
                    // SCRIPT_RUN is read from mal_main after processing. RunObj is opened and
                    // closed around the single check, which uses the hidden batch code value.
                    if (mal_main.SCRIPT_RUN)
                    {
                        #region CheckComputedEmployeeAlreadyRunScript
                        RunObj.OpenDB();
                        if (RunObj.IsFormulaRunEmployee(EMP_CODE, PERIOD, CYCLE, hfBatchCode.Value, true, false))
                            SCRIPT_EMP_RUN = true;
                        else
                            SCRIPT_EMP_RUN = false;
                        RunObj.CloseDB();
                        #endregion
                    }

                    // When both the script flag and the employee check are true, the same cycle
                    // dispatch runs a second time.
                    if (mal_main.SCRIPT_RUN && SCRIPT_EMP_RUN)
                    {
                        if (CYCLE.Trim() == "B" && _trial == 'T')
                        {
                            mal_main.cType = "BONUSTRIAL";
                            mal_main.ProcessBonus(EMP_CODE);
                        }
                        else if (CYCLE.Trim() == "B")
                        {
                            mal_main.cType = "BONUS";
                            mal_main.ProcessBonus(EMP_CODE);
                        }
                        else if (CYCLE.Trim() == "S")
                        {
                            mal_main.cType = "SPECIAL";
                            mal_main.Process(EMP_CODE);
                        }
                        else
                            mal_main.Process(EMP_CODE);
                    }
                    #endregion
                }
                catch (Exception error)
                {
                    // On failure, the page reloads the pay records and clears the hidden id,
                    // closes the connection, then rethrows the exception to the caller.
                    LoadModifyPayRecordByEmpNo();
                    hidden_input_autoId.Value = "";
                    mal_main.CONNECTIONS.Close();
                    throw error;
                }
            }
            // The normal exit path, also reached when CheckTerm matched one of its codes. The grid
            // is reloaded and the hidden id cleared in both cases.
            mal_main.CONNECTIONS.Close();
            LoadModifyPayRecordByEmpNo();
            hidden_input_autoId.Value = "";
            mal_main = null;

        }
    }
}
