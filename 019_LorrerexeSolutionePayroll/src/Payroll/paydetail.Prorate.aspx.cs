/*
 * Recomputes one employee's pay for the page's PERIOD and CYCLE as a prorate run, then reloads the
 * page. Run_Prorate first reads the employee record, the company-country profile, that profile's
 * OT table and pay parameters, and the SDF row for the period, and copies them into locals. Unless
 * CheckTerm returns NT, T or NA, it opens a transaction. It passes those values to the
 * INITIALIZATIONS, COMPUTATIONS, BASICSALARY, FIXEDALLOWANCE, GROSSRATEPAY, OVERTIME and NSP
 * objects, which write BASIC, allowance and overtime rows, then commits and hands over to
 * PAYROLL_MAIN.Process or ProcessBonus. Afterwards it may sync P_HTRX, then rebuilds the grid and
 * writes an audit record.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Globalization;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollScript.Core;
using Lorrerex.Web.Misc;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Reports;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage
    {
        /// <summary>
        /// Relies on the page's EMPCODE, PERIOD, CYCLE and PAY_TYPE being set. Errors inside the
        /// guarded block are not rethrown; they are reported through sSaveMessage and the run log.
        /// </summary>
        protected void Run_Prorate()
        {
            // When a record below is not found, these locals keep their initial values, and those
            // values are what the calculators then receive.
            string sBatchCode = "DEFAULT", sPayGrp = "", sCostCentre = "", sCategory = "", sDept = "", sFCurr = "";
            double dPayPoint = 0;
            string sSVSPeriod = "", sServ = "";
            double dSVSPercent = 0;
            string sCompanyCode = "";
            double iOTCeiling = 0;
            string sCountry = "", sProfileCode = "";
            DataTable dtCompanyOT = new DataTable();
            string sClassification = "", sDayRate = "", sMth2880RateCode = "";
            double dManDayWk = 0;
            string sPHRateCode = "";
            bool bIsSemi = false;
            string sSemi = "F";
            double dMidAmt = 0, dMidPer = 0;
            string sFundInitial = "";
            string sCP22A = "";
            double dTotServAmt = 0;
            int iShfAvgMth = 0;
            string sMina = "", sMD = "", sWKHALF = "";
            double dMaxCalc = 0, dMina = 0, dMIWAH = 0;
            double dSDF = 0, dSDFMax = 0, dSDFMin = 0;
            string sPRORATE_CHRS = "", sPRATE_ALLW_FMLR = "";
            string sINFOCD = "", sFundMbrship = "", sFundNonMbr = "";
            // dCPFWWs holds the current career basic, dCPFWLs the last one, and dTotCPFW the
            // amount written as BASIC. dLast2MthSalary is not assigned in this method and reaches
            // GROSSRATEPAY as 0.
            double dCPFWWs = 0, dCPFWLs = 0, dLast2MthSalary = 0, dTotCPFW = 0, dTotCPFWWeekly = 0;
            double iIFDayWKS = 0, iDailyRateWKS = 0, iHourlyRateWKS = 0;

            // The trial flag as a char. It is passed to the P_DTRXAW lookup and compared with 'T'
            // when the bonus mode is chosen after the commit.
            char iCP22 = 'F';
            string sPRORATE_ALLW_FMLR = "", sPRORATE_ALLW_FMLRX = "";
            string sCP38_CODE = "", sIS_FIX_GRP = "", sIS_FIX_NPL = "", sIS_PREMIUM_GRP = "", sRESTDAY_FUND = "", sRESTDAY_NPL = "",
                sRESTDAY_OT = "", sCODE5 = "", sCODE6 = "";

            // Taken from the profile. When it is true, a non-zero BASIC formula value replaces the
            // career basic, and FIXEDALLOWANCE, GROSSRATEPAY and OVERTIME run with SCRIPT_RUN on.
            bool bEnableSCInject = false;

            // bHasTORMENEX comes from a system setting, bXMonth from the profile, bIsXMonth is set
            // when both hold, and bIsXMonthStaffCateg comes from the employee's category.
            // IS_XMONTH is the trial-mode flag from the dropdown and is kept separate from these.
            bool bHasTORMENEX = false;
            bool bIsXMonth = false;
            bool bIsXMonthStaffCateg = false;
            bool bXMonth = false;
            bool IS_XMONTH = false;

            // Only the first character of the selected trial-mode value matters. A value starting
            // with T makes this a trial run, and anything else a live one.
            if (this.ddlTrialMode.SelectedValue != null)
            {
                IS_XMONTH = ddlTrialMode.SelectedValue[0] == 'T';
                if (IS_XMONTH)
                {
                    iCP22 = 'T';
                }
                else
                {
                    iCP22 = 'F';
                }
            }
            // Fixed placeholder dates, kept when the employee record is not found.
            System.DateTime dDOB = System.DateTime.Parse("01/01/1900");
            System.DateTime dSTDate = System.DateTime.Parse("01/01/1900");
            System.DateTime dHDate = System.DateTime.Parse("01/01/1900");

            // A blank or whitespace-only batch keeps DEFAULT. A non-blank batch is stored
            // untrimmed.
            if (this.txtBatch != null && this.txtBatch.Text.Trim() != "")
                sBatchCode = this.txtBatch.Text;

            // The country is read from the session token here. The block further down reads it
            // again with null checks before giving it to PAYROLL_MAIN.
            sCountry = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country;

            // PAYROLL_MAIN supplies the connection that every data object below shares through
            // p.CONNECTIONS and p.TRANSACTIONS. It is also the object that runs Process or
            // ProcessBonus after the prorate steps commit.
            PAYROLL_MAIN p = new PAYROLL_MAIN(this.PERIOD, this.CYCLE, this._sDBName, this._sUser, this._sUserId, this._sServer);
            p.ISENCRYPT = EPayrollSession.IsEncrypt;
            p.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;            
            p.IsCurrencyPO = EPayrollSession.IsCurrencyPO;

            // The same run settings are applied to p again after the commit, just before Process
            // or ProcessBonus runs.
            p.RELOADBASIC = true;
            p.RECALC = false;
            p.IS_PROCESS = false;
           
            // A CasualLabourSystem value of 1 tags the run as CASUAL. The bonus and special cycle
            // branches later overwrite CTYPE.
            if (EPayrollSession.CasualLabourSystem == "1")
                p.CTYPE = "CASUAL";
            else
                p.CTYPE = "";
            p.TRIAL_RUN = IS_XMONTH;            
            p.BATCH_GROUP = sBatchCode;

            p.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            p.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            p.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            p.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            p.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

            // COUNTRY falls back to an empty string when the token is absent or its country is
            // blank or null.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != "" && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != null)
            {
                sCountry = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country;
                p.COUNTRY = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country;
            }
            else
            {
                p.COUNTRY = "";
            }
            p.LoginCompany = LoginSession.Company;
            p.DeptMapField = LoginSession.DeptMapField;

            // If the employee row is not found or PAY_GROUP is null, every employee local keeps
            // its initial value and the steps below run with those values.
            _EMPLOYEE e = new _EMPLOYEE(p.CONNECTIONS, p.TRANSACTIONS);
            if (e.LoadByKey(this.EMPCODE))
            {
                if (e.PAY_GROUP == null)
                {
                }
                else
                {
                    sPayGrp = e.PAY_GROUP;
                    sCostCentre = e.COST_CENTRE_CODE;
                    sDept = e.DEPARTMENT_CODE;
                    sCategory = e.CATEGORY_CODE;
                    sFCurr = e.FCURR_CODE;
                    dPayPoint = e.POINT_AMT;
                    dSVSPercent = e.SVS_PERCENT;
                    sSVSPeriod = e.SVS_PERIOD;
                    sServ = e.SERVICE_CODE;
                    iOTCeiling = e.SERVICE_POINT;
                    sCompanyCode = e.COMPANYCODE;
                    sClassification = e.CLASSIFICATION_CODE;
                    sDayRate = e.DAYRATE_FMLR_CODE;
                    dManDayWk = e.DAY_WORK_PERWEEK;
                    sPHRateCode = e.NPLRATE_FMLR_CODE;
                    // bIsSemi is true only for T after trimming and upper-casing, so t and " T "
                    // also count. sSemi keeps the raw value for the objects that take the string
                    // form.
                    bIsSemi = e.IS_SEMI_MTH.Trim().ToUpper() == "T";
                    sSemi = e.IS_SEMI_MTH;
                    dMidAmt = e.MID_MTH_AMT;
                    dMidPer = e.MID_MTH_PERCENT;
                    sFundInitial = e.FUND_INITIAL;
                    sCP22A = e.IS_CP22A_OLD;
                    dTotServAmt = e.TOTAL_SERVAMT;
                    dDOB = e.DOB;
                    dHDate = e.HIRED_DATE;
                    dSTDate = e.TERMINATION_DATE;
                    dMidAmt = e.MID_MTH_AMT;
                    dMidPer = e.MID_MTH_PERCENT;
                    // EMPLOYER_CPF_REF is a page member, not a local, so this employee's value
                    // stays available to the later setters and UpdateWages calls.
                    EMPLOYER_CPF_REF = e.EMPLOYER_CPF_REF;
                    sCategory = e.CATEGORY_CODE;
                }
            }

            // Company code plus country picks the profile code, and every profile-keyed lookup
            // below uses it. An unmatched pair leaves the code empty.
            _COMPANIES_COUNTRIES C = new _COMPANIES_COUNTRIES(p.CONNECTIONS, p.TRANSACTIONS);

            if (C.LoadByKey(sCompanyCode, sCountry))
            {
                sProfileCode = C.PROFILECODE.Trim();
            }

            // The company OT table stays an empty DataTable when there is no profile or no OT
            // rows, and GROSSRATEPAY and OVERTIME receive it that way.
            _PPARA_OT ot = new _PPARA_OT(p.CONNECTIONS, p.TRANSACTIONS);
            if (sProfileCode != null && sProfileCode.Trim() != "")
            {
                if (ot.LoadAll(sProfileCode.Trim()))
                {
                    dtCompanyOT = ot.GetDataSet.Tables[0];
                }
            }

            Library lib = new Library();
            _PAYPARA1 par = new _PAYPARA1(p.CONNECTIONS, p.TRANSACTIONS);

            // Unlike the OT lookup, this one is tried even with an empty profile code. A miss
            // leaves all of these parameter locals at their initial values.
            if (par.LoadByKey(sProfileCode))
            {
                dMaxCalc = par.HRS_WRK_PERYR;
                iShfAvgMth = par.SHF_AVG_MTH;
                sMth2880RateCode = par.CODE1;
                sMina = par.OT_CEILING_BASIC;
                dMina = par.OT_CEILING_MAX;
                dMIWAH = par.OT_CEILING_MIN;
                // Script injection is turned on only when ENABLE_SC_INJECT is exactly T after
                // trimming. A lower-case t does not count here, unlike the semi-month check above.
                bEnableSCInject = par.ENABLE_SC_INJECT.Trim() == "T";
                sPRORATE_CHRS = par.IS_HIRE_TRMT_PRORATE;
                sPRATE_ALLW_FMLR = par.HIRE_TERMINATE_PRORATE;
                sWKHALF = par.MVC;
                sMD = par.SUBJECT_NPL;
                sCP38_CODE = par.CP38_CODE;
                sIS_FIX_GRP = par.IS_FIX_GRP;
                sIS_FIX_NPL = par.IS_FIX_NPL;
                sIS_PREMIUM_GRP = par.IS_PREMIUM_GRP;
                sPRORATE_ALLW_FMLR = par.PRORATE_ALLW_FMLR;
                sRESTDAY_FUND = par.RESTDAY_FUND;
                sRESTDAY_NPL = par.RESTDAY_NPL;
                sRESTDAY_OT = par.RESTDAY_OT;
                sCODE5 = par.CODE5;
                sCODE6 = par.CODE6;
                bXMonth = Convert.ToBoolean(par.IS_XMONTH);
                sPRORATE_ALLW_FMLRX = par.PRORATE_ALLW_FMLRX.Trim();
                if (par.ENABLE_CFUND == null)
                {
                }
                else
                {
                    par.ENABLE_CFUND.Trim();
                }
            }


            // The SDF row is keyed by the numeric period. A non-numeric PERIOD leaves iPeriod at
            // 1900, and the lookup then uses that key.
            _SDF sdf = new _SDF(p.CONNECTIONS, p.TRANSACTIONS);
            int iPeriod = 1900;

            if (lib.isNumeric(this.PERIOD, NumberStyles.Integer))
            {
                iPeriod = Convert.ToInt32(this.PERIOD);
            }

            // Rewind moves to the first loaded row before SDF, SDF_MAX and SDF_MIN are read.
            // Without a match, all three stay 0.
            if (sdf.LoadByKey(iPeriod))
            {
                sdf.Rewind();
                dSDF = sdf.SDF;
                dSDFMax = sdf.SDF_MAX;
                dSDFMin = sdf.SDF_MIN;
            }

            // CheckTerm may be called up to three times with the same code. The prorate runs only
            // when the result is none of NT, T or NA; otherwise the method goes straight to
            // closing p's connection and refreshing the page.
            if (p.CheckTerm(this.EMPCODE) != "NT" && p.CheckTerm(this.EMPCODE) != "T" && p.CheckTerm(this.EMPCODE) != "NA")
            {
                // bCommitted separates failures before the commit, which roll back, from failures
                // in Process or ProcessBonus after it. In the second case the transaction has
                // already been committed, so the catch skips the rollback.
                bool bCommitted = false;
                try
                {
                    // Objects built from here on receive this new transaction. The employee,
                    // profile, OT, parameter and SDF objects above were built before it.
                    p.TRANSACTIONS = p.CONNECTIONS.BeginTransaction();

                    // SCRIPT_MAIN gets the page's own CONNECTIONS and TRANSACTIONS rather than
                    // p's, so its formula lookups read through that pair.
                    SCRIPT_MAIN s = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

                    _P_HTRX ph = new _P_HTRX(p.CONNECTIONS, p.TRANSACTIONS);
                    _EMP_ALW ea = new _EMP_ALW(p.CONNECTIONS, p.TRANSACTIONS);
                    _P_DTRXAW pa = new _P_DTRXAW(p.CONNECTIONS, p.TRANSACTIONS);

                    if (IS_XMONTH)
                    {
                        pa.LoadByKey(PERIOD, CYCLE, EMPCODE, iCP22);
                    }
                    else
                    {
                        pa.LoadByKey(PERIOD, CYCLE, EMPCODE, iCP22);
                    }

                    p.ISPRORATEALLOWANCE = true;
                    p.PROFILECODE = sProfileCode;

                    // All six calculators share p.CONNECTIONS and p.TRANSACTIONS, so their writes
                    // commit or roll back together. BASICSALARY and the constructors after it take
                    // PERIOD before CYCLE, the reverse of INITIALIZATIONS and COMPUTATIONS.
                    INITIALIZATIONS ini = new INITIALIZATIONS(this.EMPCODE.Trim(), this.CYCLE, this.PERIOD, p.CONNECTIONS, p.TRANSACTIONS);

                    COMPUTATIONS com = new COMPUTATIONS(this.EMPCODE.Trim(), this.CYCLE, this.PERIOD, p.CONNECTIONS, p.TRANSACTIONS);

                    BASICSALARY datab = new BASICSALARY(this.EMPCODE.Trim(), this.PERIOD, this.CYCLE, p.CONNECTIONS, p.TRANSACTIONS);
                    FIXEDALLOWANCE fa = new FIXEDALLOWANCE(this.EMPCODE.Trim(), this.PERIOD, this.CYCLE, p.CONNECTIONS, p.TRANSACTIONS);
                    GROSSRATEPAY gada = new GROSSRATEPAY(this.EMPCODE.Trim(), this.PERIOD, this.CYCLE, p.CONNECTIONS, p.TRANSACTIONS);
                    OVERTIME over = new OVERTIME(this.EMPCODE.Trim(), this.PERIOD, this.CYCLE, p.CONNECTIONS, p.TRANSACTIONS);
                    _E_SETUP0 AP = new _E_SETUP0(p.CONNECTIONS, p.TRANSACTIONS);
                    _CATEGORY c = new _CATEGORY(p.CONNECTIONS, p.TRANSACTIONS);

                    // The first setting counts only when its trimmed value is exactly 1. An absent
                    // row, a null value or any other value turns it off.
                    if (AP.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") && AP.VALUE != null && AP.VALUE.Trim().ToString() == "1")
                    {
                        bHasTORMENEX = true;
                    }
                    else
                    {
                        bHasTORMENEX = false;
                    }

                    // X-month handling needs both the system setting and the profile's IS_XMONTH
                    // flag. Either one alone leaves bIsXMonth false.
                    if (bHasTORMENEX && bXMonth)
                    {
                        bIsXMonth = true;
                    }
                    else
                    {
                        bIsXMonth = false;
                    }

                    // The employee's category must load as active and have IS_XMONTH set. If
                    // LoadByActiveKey fails, the flag stays false.
                    if (c.LoadByActiveKey(sCategory.Trim()) && c.IS_XMONTH)
                    {
                        bIsXMonthStaffCateg = true;
                    }
                    else
                    {
                        bIsXMonthStaffCateg = false;
                    }

                    // AP is reused for a second setting. Only a customid of exactly $WKDAY after
                    // trimming sets CUSTOMID on BASICSALARY; otherwise CUSTOMID is left as it was.
                    if (AP.LoadByKey("ePayroll", "customid") && AP.VALUE != null && AP.VALUE.Trim() == "$WKDAY")
                    {
                        datab.CUSTOMID = "$WKDAY";
                    }
                    AP = null;

                    // The X-month flags are given to each calculator before any of them computes.
                    // Only FIXEDALLOWANCE and GROSSRATEPAY also receive PRORATE_ALLW_FMLRX.
                    com.IS_XMONTH = bIsXMonth;
                    com.XMONTH_EMPLOYEE = bIsXMonthStaffCateg;
                    com.TORMENEX_ENABLED = bHasTORMENEX;

                    ini.XMONTH_EMPLOYEE = bIsXMonthStaffCateg;
                    ini.IS_XMONTH = bIsXMonth;

                    datab.XMONTH_EMPLOYEE = bIsXMonthStaffCateg;
                    datab.IS_XMONTH = bIsXMonth;

                    fa.IS_XMONTH = bIsXMonth;
                    fa.TORMENEX_ENABLED = bHasTORMENEX;
                    fa.XMONTH_EMPLOYEE = bIsXMonthStaffCateg;
                    fa.PRORATE_ALLW_FMLRX = sPRORATE_ALLW_FMLRX;

                    over.IS_XMONTH = bIsXMonth;
                    over.XMONTH_EMPLOYEE = bIsXMonthStaffCateg;
                    over.TORMENEX_ENABLED = bHasTORMENEX;

                    gada.TORMENEX_ENABLED = bHasTORMENEX;
                    gada.IS_XMONTH = bIsXMonth;
                    gada.XMONTH_EMPLOYEE = bIsXMonthStaffCateg;
                    gada.PRORATE_ALLW_FMLRX = sPRORATE_ALLW_FMLRX;

                    // CalculateCrossPeriods is called before com is handed to ini and before com's
                    // period start, middle and end dates are read by the calculators below.
                    com.CalculateCrossPeriods();
                    com.HIRE_TERMINATE_PRORATE = sPRATE_ALLW_FMLR;
                    com.CODE5 = sCODE5;
                    com.CODE6 = sCODE6;
                    ini.Com = com;
                    ini.lib = lib;
                    ini.PAY_GROUP = sPayGrp;
                    ini.TERMINATION_DATE = dSTDate;
                    ini.HIRED_DATE = dHDate;
                    ini.DAYRATE_FMLR_CODE = sDayRate;
                    ini.NPLRATE_FMLR_CODE = sPHRateCode;
                    ini.PAY_TYPE = PAY_TYPE;
                    ini.ISSEMIMONTHLYSTAFF = bIsSemi;
                    ini.IS_SEMI_MTH = sSemi;
                    ini.DOB = dDOB;
                    ini.MID_MTH_AMT = dMidAmt;
                    ini.MID_MTH_PERCENT = dMidPer;
                    ini.HRS_WORK_PERYEAR = dMaxCalc;
                    ini.DAY_WORK_PERWEEK = dManDayWk;
                    ini.FUND_INITIAL = sFundInitial;
                    ini.IS_CP22A_OLD = sCP22A;
                    ini.FCURR_CODE = sFCurr;
                    ini.PROFILECODE = sProfileCode;
                    // InitializeAll reads the first employee row. It must run before the
                    // BASICSALARY block, which copies the staff type, work-day halves, hours per
                    // day and year, NMONTH, NYEAR, WKDAYVALUE, NWKMONTH and LASTMTHNDAYS out of
                    // ini.
                    ini.InitializeAll(false, e.GetDataSet.Tables[0].Rows[0]);
                    datab.PAY_GROUP = sPayGrp;
                    datab.COMPANYCODE = sCompanyCode;
                    datab.COMPANY = sCompanyCode;
                    datab.PROFILECODE = sProfileCode;
                    datab.RELOADBASIC = true;
                    datab.BATCH_GROUP = sBatchCode;
                    datab.SCRIPT_RUN = false;
                    datab.TRIAL_RUN = IS_XMONTH;
                    // These period dates come from com and are overwritten from ini further down,
                    // so BASICSALARY keeps the ini values.
                    datab.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    datab.PERIODMIDDATE = com.PERIODMIDDATE;
                    datab.PERIODENDDATE = com.PERIODENDDATE;
                    datab.DOB = dDOB;
                    datab.CATEG = sCategory;
                    datab.DEPT = sDept;
                    datab.COSTCENTER = sCostCentre;
                    datab.FCURR_CODE = sFCurr;
                    datab.HIRED_DATE = dHDate;
                    datab.TERMINATION_DATE = dSTDate;
                    datab.DAYRATE_FMLR_CODE = sDayRate;
                    datab.HIRE_TERMINATE_PRORATE = sPRATE_ALLW_FMLR;
                    datab.MVC = sWKHALF;
                    datab.NPLRATE_FMLR_CODE = sPHRateCode;
                    datab.PAY_TYPE = PAY_TYPE;
                    datab.ISMONTHLYSTAFF = ini.ISMONTHLYSTAFF;
                    datab.WORKDAYFHALF = ini.WORKDAYFIRSTHALF;
                    datab.WORKDAYSHALF = ini.WORKDAYSECONDHALF;
                    datab.HRSWORKPERDAY = ini.HRSWORKPERDAY;
                    datab.HRSWORKPERYEAR = ini.HRSWORKPERYEAR;
                    datab.DAYWORKPERWEEK = ini.DAYSWORKPERWEEK;
                    datab.ISMONTHLYSTAFF = ini.ISMONTHLYSTAFF;
                    datab.ISDAILYSTAFF = ini.ISDAILYSTAFF;
                    datab.ISHOURLYSTAFF = ini.ISHOURLYSTAFF;
                    datab.NMONTH = ini.NMONTH;
                    datab.NYEAR = ini.NYEAR;
                    datab.WORKDAYFHALF = ini.WORKDAYFIRSTHALF;
                    datab.WORKDAYSHALF = ini.WORKDAYSECONDHALF;
                    datab.WKDAYVALUE = ini.WKDAYVALUE;
                    datab.NWKMONTH = ini.NWKMONTH;
                    datab.PERIODSTARTDATE = ini.PERIODSTARTDATE;
                    datab.PERIODMIDDATE = ini.PERIODMIDDATE;
                    datab.PERIODENDDATE = ini.PERIODENDDATE;
                    datab.IS_HIRE_TRMT_PRORATE = sPRORATE_CHRS;
                    datab.LASTMTHNDAYS = ini.LASTMTHNDAYS;
                    datab.IS_SEMI_MTH = sSemi;
                    datab.ISSEMIMONTHLYSTAFF = bIsSemi;
                    datab.MID_MTH_AMT = dMidAmt;
                    datab.MID_MTH_PERCENT = dMidPer;
                    datab.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    datab.Com = com;
                    datab.Lib = lib;
                    // Two career lookups: NEW gives the current basic and LAST the previous one.
                    // Only NEW becomes both BASESALARY and BASEPREVIOUSSALARY on BASICSALARY,
                    // while OVERTIME and GROSSRATEPAY later receive NEW and LAST separately.
                    dCPFWWs = datab.GetBasicSalaryFromCareer("NEW");
                    dCPFWLs = datab.GetBasicSalaryFromCareer("LAST");
                    dTotCPFW = dCPFWWs;
                    datab.BASESALARY = dTotCPFW;
                    datab.BASEPREVIOUSSALARY = dTotCPFW;
                    datab.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    datab.Is_Found_Basic = true;
                    datab.Is_Found_Basic_Now = true;
                    com.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    com.Is_Found_Basic = true;
                    // The result of GetEmployeeBasic is held for the BASIC rewrite from P_HTRX
                    // further down. DAYSWORKPERMONTH is read after it and is the day count used in
                    // the daily and hourly totals.
                    dTotCPFWWeekly = datab.GetEmployeeBasic(false, "");
                    iIFDayWKS = datab.DAYSWORKPERMONTH;
                    double iIFDayWKS1 = datab.DAYSWORKPERMONTH;

                    // With injection on, a non-zero BASIC formula value replaces both the total
                    // and the current basic, so the rates below are derived from it. A zero result
                    // keeps the career basic.
                    if (bEnableSCInject == true && s.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    {
                        dTotCPFW = s.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                        dCPFWWs = s.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                    }

                    // Daily and hourly rates are derived from dCPFWWs and the work pattern in ini.
                    // A non-zero DAILY_RATE or HOURLY_RATE formula value further down replaces
                    // them.
                    iDailyRateWKS = com.GetEmployeeDailyRate(dCPFWWs, ini.HRSWORKPERDAY, ini.WKDAYVALUE, ini.NWKMONTH,
                        ini.WORKDAYFIRSTHALF, ini.WORKDAYSECONDHALF, ini.LASTMTHNDAYS,
                        ini.DAYSWORKPERWEEK, ini.HRSWORKPERYEAR);


                    iHourlyRateWKS = com.GetEmployeeHourlyRate(dCPFWWs, "BASIC", ini.MONTHPERYEAR, ini.HRSWORKPERYEAR,
                        ini.HRSWORKPERDAY, ini.ALLOWANCESUBNPL);

                    // With the weekly custom off and Payroll_Custom_Solrevel set to 1, cycles 1 to
                    // 5 zero the basic amounts after the rates were already taken from them. The
                    // rates are kept, but the S-type BASIC line and the OVERTIME and GROSSRATEPAY
                    // bases receive 0.
                    if (EPayrollSession.Weekly_Payroll_Custom != "1")
                    {
                        if (this.CYCLE == "1" || this.CYCLE == "2" || this.CYCLE == "3" || this.CYCLE == "4" || this.CYCLE == "5")
                        {
                            if (EPayrollSession.Payroll_Custom_Solrevel == "1")
                            {
                                dCPFWWs = 0;
                                dTotCPFW = 0;
                            }
                        }
                    }

                    if (s.GetValueFromFormulaCode("DAILY_RATE", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        iDailyRateWKS = s.GetValueFromFormulaCode("DAILY_RATE", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if (s.GetValueFromFormulaCode("HOURLY_RATE", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        iHourlyRateWKS = s.GetValueFromFormulaCode("HOURLY_RATE", this.EMPCODE, this.PERIOD, this.CYCLE);

                    // The first letter of PAY_TYPE chooses how BASIC is written when the weekly
                    // custom is off. D multiplies days by the daily rate: 22 days at 80.00 gives
                    // 1,760.00. H multiplies the same days by the hourly rate: 22 at 10.00 gives
                    // 220.00. S writes dTotCPFW as it stands. Any other letter, or an empty
                    // PAY_TYPE, writes nothing here.
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D" && EPayrollSession.Weekly_Payroll_Custom != "1")
                    {
                        dTotCPFW = iIFDayWKS * iDailyRateWKS;
                        // Writes the BASIC row with number 0, the computed amount, both rates, the
                        // day count and SGD for both currency arguments. This branch passes the
                        // local department, cost centre, category and company; the other branches
                        // pass datab's copies of the same values.
                        com.UpdateWages(this.PERIOD, this.CYCLE, this.EMPCODE, "BASIC", 0, //amt
                                             dTotCPFW, 0, sDept, sCostCentre, sCategory, sCompanyCode,
                                             "", "", "SGD", "SGD", 0, 0,
                                             //new paramaters
                                             0, 0, 0, "", "", 0,
                                            0, iHourlyRateWKS, iDailyRateWKS, 0, 0,
                                             0, 0, iIFDayWKS, IS_XMONTH, sBatchCode);

                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H" && EPayrollSession.Weekly_Payroll_Custom != "1")
                    {
                        dTotCPFW = iIFDayWKS * iHourlyRateWKS;
                        com.UpdateWages(this.PERIOD, this.CYCLE, this.EMPCODE, "BASIC", 0, //amt
                                             dTotCPFW, 0, datab.DEPT, datab.COSTCENTER, datab.CATEG,
                                             datab.COMPANY,
                                             "", "", "SGD", "SGD", 0, 0,
                                             //new paramaters
                                             0, 0, 0, "", "", 0,
                                            0, iHourlyRateWKS, iDailyRateWKS, 0, 0,
                                             0, 0, iIFDayWKS, IS_XMONTH, sBatchCode);

                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S" && EPayrollSession.Weekly_Payroll_Custom != "1")
                    {
                        com.UpdateWages(this.PERIOD, this.CYCLE, this.EMPCODE, "BASIC", 0, //amt
                                           dTotCPFW, 0, datab.DEPT, datab.COSTCENTER, datab.CATEG,
                                           datab.COMPANY,
                                           "", "", "SGD", "SGD", 0, 0,
                                           //new paramaters
                                           0, 0, 0, "", "", 0,
                                          0, iHourlyRateWKS, iDailyRateWKS, 0, 0,
                                           0, 0, iIFDayWKS, IS_XMONTH, sBatchCode);
                    }

                    // The final rates, after any formula overrides, go to BASICSALARY. OVERTIME
                    // and GROSSRATEPAY receive the current and last career basics, and the current
                    // one may have been replaced by the BASIC formula or zeroed above.
                    datab.DAILYRATE = iDailyRateWKS;
                    datab.HOURLYRATE = iHourlyRateWKS;

                    over.BASESALARY = dCPFWWs;
                    over.BASEPREVIOUSSALARY = dCPFWLs;
                    over.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    gada.BASESALARY = dCPFWWs;
                    gada.BASEPREVIOUSSALARY = dCPFWLs;
                    gada.LAST2MTHSALARY = dLast2MthSalary;
                    gada.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                    s = null;

                    // Unlike BASICSALARY, which got SCRIPT_RUN false, FIXEDALLOWANCE gets the
                    // inject flag. sINFOCD, sFundMbrship and sFundNonMbr are not assigned in this
                    // method and reach it as empty strings.
                    fa.BATCH_GROUP = sBatchCode;
                    fa.SCRIPT_RUN = bEnableSCInject;
                    fa.TRIAL_RUN = IS_XMONTH;
                    fa.RELOADBASIC = true;
                    fa.COSTCENTER = sCostCentre;
                    fa.CATEGORY = sCategory;
                    fa.DEPARTMENT = sDept;
                    fa.FCURR_CODE = sFCurr;
                    fa.PROFILECODE = sProfileCode;
                    fa.COMPANY = sCompanyCode;
                    fa.COMPANYCODE = sCompanyCode;
                    fa.Com = com;
                    fa.TERMINATION_DATE = dSTDate;
                    fa.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    fa.PERIODMIDDATE = com.PERIODMIDDATE;
                    fa.PERIODENDDATE = com.PERIODENDDATE;
                    fa.POINT_AMT = dPayPoint;
                    fa.SVS_PERCENT = dSVSPercent;
                    fa.SVS_PERIOD = sSVSPeriod;
                    fa.SERVICE_CODE = sServ;
                    fa.SERVICE_POINT = iOTCeiling;
                    fa.PAY_GROUP = sPayGrp;
                    fa.SVS_PERIOD = sSVSPeriod;
                    fa.POINT_AMT = dPayPoint;
                    fa.SVS_PERCENT = dSVSPercent;
                    fa.NK_NO = sINFOCD;
                    fa.RFUND_CODE1 = sFundMbrship;
                    fa.RFUND_CODE2 = sFundNonMbr;
                    fa.COMPANYCODE = sCompanyCode;
                    fa.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    fa.WORKDAYFHALF = ini.WORKDAYFIRSTHALF;
                    fa.WORKDAYSHALF = ini.WORKDAYSECONDHALF;
                    fa.ISMONTHLYSTAFF = ini.ISMONTHLYSTAFF;
                    fa.CP38_CODE = sCP38_CODE;
                    fa.PRORATE_ALLW_FMLR = sPRORATE_ALLW_FMLR;
                    fa.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    fa.Is_Found_Basic = true;
                    // GeneratePayTransaction receives the CheckTerm result again, then
                    // InsertServicePoint runs with false. Both calls write inside the open
                    // transaction.
                    fa.GeneratePayTransaction("", p.CheckTerm(this.EMPCODE));
                    fa.InsertServicePoint(false);

                    // GROSSRATEPAY gets trimmed copies of the string settings, plus the profile's
                    // OT ceilings, shift averaging and SDF bounds, before Recalc_Allw_GRP runs.
                    gada.BATCH_GROUP = sBatchCode;
                    gada.RELOADBASIC = true;
                    gada.SCRIPT_RUN = bEnableSCInject;
                    gada.TRIAL_RUN = IS_XMONTH;
                    gada.Com = com;
                    gada.lib = lib;
                    gada.PAY_GROUP = sPayGrp.Trim();
                    gada.TERMINATION_DATE = dSTDate;
                    gada.HIRED_DATE = dHDate;
                    gada.IS_SEMI_MTH = sSemi.Trim();
                    gada.PAY_TYPE = PAY_TYPE.Trim();
                    // This compares the trimmed value with upper-case T only. A lower-case t
                    // therefore counts as semi-monthly for INITIALIZATIONS, BASICSALARY and
                    // OVERTIME, which get bIsSemi, but not here.
                    gada.ISSEMIMONTHLYSTAFF = sSemi.Trim() == "T";
                    gada.HRSWORKPERYEAR = dMaxCalc;
                    gada.SERVICE_CODE = sServ.Trim();
                    gada.TOTAL_SERVAMT = dTotServAmt;
                    gada.NPLRATE_FMLR_CODE = sPHRateCode.Trim();
                    gada.DAYRATE_FMLR_CODE = sDayRate.Trim();
                    gada.CLASSIFICATION_CODE = sClassification.Trim();
                    gada.SERVICE_POINT = iOTCeiling;
                    gada.POINT_AMT = dPayPoint;
                    gada.COMPANYCODE = sCompanyCode.Trim();
                    gada.PROFILECODE = sProfileCode.Trim();
                    gada.SHF_AVG_MTH = iShfAvgMth;
                    gada.CODE1 = sMth2880RateCode.Trim();
                    gada.OT_CEILING_BASIC = sMina.Trim();
                    gada.OT_CEILING_MAX = dMina;
                    gada.OT_CEILING_MIN = dMIWAH;
                    gada.SDF = dSDF;
                    gada.SDF_MAX = dSDFMax;
                    gada.SDF_MIN = dSDFMin;
                    gada.HRSWORKPERDAY = ini.HRSWORKPERDAY;
                    gada.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    gada.PERIODMIDDATE = com.PERIODMIDDATE;
                    gada.PERIODENDDATE = com.PERIODENDDATE;
                    gada.CATEGORY = sCategory;
                    gada.COMPANYOTTABLE = dtCompanyOT;
                    gada.COSTCENTER = sCostCentre;
                    gada.CP38_CODE = sCP38_CODE;
                    // CTYPE is passed as empty here, even when p.CTYPE was set to CASUAL.
                    gada.CTYPE = "";
                    gada.DEPARTMENT = sDept;
                    gada.FCURR_CODE = sFCurr;
                    gada.IS_FIX_GRP = sIS_FIX_GRP;
                    gada.IS_FIX_NPL = sIS_FIX_NPL;
                    gada.IS_PREMIUM_GRP = sIS_PREMIUM_GRP;
                    gada.PRORATE_ALLW_FMLR = sPRORATE_ALLW_FMLR;
                    gada.RESTDAY_FUND = sRESTDAY_FUND;
                    gada.RESTDAY_NPL = sRESTDAY_NPL;
                    gada.RESTDAY_OT = sRESTDAY_OT;
                    gada.WKDAYVALUE = ini.WKDAYVALUE;
                    gada.WORKDAYFHALF = ini.WORKDAYFIRSTHALF;
                    gada.WORKDAYSHALF = ini.WORKDAYSECONDHALF;
                    gada.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    gada.Recalc_Allw_GRP();

                    // NSP runs only when the employee table has a row. It is built from that row,
                    // a zero, an empty string and the shared transaction, and its GlobalParam
                    // carries the company, profile and cycle.
                    if (e.GetDataSet.Tables[0].Rows.Count > 0)
                    {
                        NSP nsp = new NSP(e.GetDataSet.Tables[0].Rows[0], 0, "", p.CONNECTIONS, p.TRANSACTIONS);
                        GlobalParam gp = new GlobalParam();
                        gp.cCompany = sCompanyCode;
                        gp.profilecode = sProfileCode;
                        gp.sCompanyCode = sCompanyCode;
                        gp.sCycle = this.CYCLE;
                        nsp.gParam = gp;
                        nsp.ProcessNSP_2022Sep();
                    }

                    // com.TRANSACTIONS is set to p's transaction before OVERTIME receives com. The
                    // OT ceilings reach OVERTIME under the CS_ names, and CalPreOT then runs with
                    // C.
                    over.RELOADBASIC = true;
                    over.SCRIPT_RUN = bEnableSCInject;
                    over.TRIAL_RUN = IS_XMONTH;
                    over.BATCH_GROUP = sBatchCode;
                    com.TRANSACTIONS = p.TRANSACTIONS;
                    over.Com = com;
                    over.COMPANYOTTABLE = dtCompanyOT;
                    over.lib = lib;
                    over.PROFILECODE = sProfileCode;
                    over.PAY_GROUP = sPayGrp;
                    over.TERMINATION_DATE = dSTDate;
                    over.ISSEMIMONTHLYSTAFF = bIsSemi;
                    over.NPLRATE_FMLR_CODE = sPHRateCode;
                    over.DAYRATE_FMLR_CODE = sDayRate;
                    over.PAY_TYPE = PAY_TYPE;
                    over.ISSEMIMONTHLYSTAFF = bIsSemi;
                    over.HIRED_DATE = dHDate;
                    over.CLASSIFICATION_CODE = sClassification;
                    over.SERVICE_POINT = iOTCeiling;
                    over.POINT_AMT = dPayPoint;
                    over.COMPANYCODE = sCompanyCode;
                    over.PROFILECODE = sProfileCode;
                    over.DEPARTMENT = sDept;
                    over.COSTCENTER = sCostCentre;
                    over.FCURR_CODE = sFCurr;
                    over.CATEGORY = sCategory;
                    over.CS_CODE1 = sMth2880RateCode.Trim();
                    over.CS_OT_CEILING_MAX = dMina;
                    over.CS_OT_CEILING_MIN = dMIWAH;
                    over.CS_OT_CEILING_BASIC = sMina;
                    over.PERIODSTARTDATE = com.PERIODSTARTDATE;
                    over.PERIODMIDDATE = com.PERIODMIDDATE;
                    over.PERIODENDDATE = com.PERIODENDDATE;
                    over.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                    over.CalPreOT("C");

                    // Reads back the existing P_HTRX BASIC WAGES row with flag F so BASIC can be
                    // rewritten. The amount is either the GetEmployeeBasic amount or, under the
                    // weekly custom, that row's own amount.
                    ph.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, "BASIC", "WAGES", 'F');
                    // S-type employees are rewritten only when there is no token or its
                    // SIsWageHIde is not Y. Every other pay type is rewritten whenever the row
                    // exists.
                    if (e != null && !string.IsNullOrEmpty(e.PAY_TYPE) && e.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        if ((this.Session["EPayrollToken"] == null || ((EPayrollToken)this.Session["EPayrollToken"]).SIsWageHIde != "Y") && ph != null && ph.RowCount > 0)
                        {
                            ph.Rewind();

                            // Under the weekly custom, a positive BASIC row keeps its own amount
                            // and frequency only when its NO is 116. Any other NO clears
                            // p.Is_Found_Basic, and the GetEmployeeBasic amount and
                            // DAYSWORKPERMONTH count are written instead.
                            if (EPayrollSession.Weekly_Payroll_Custom == "1" && ph.AMT_EE > 0 && ph.PAYCODE.Trim() == "BASIC")
                            {
                                if (ph.NO != 116)
                                {
                                    p.Is_Found_Basic = false;
                                }
                                else
                                {
                                    p.Is_Found_Basic = true;
                                    dTotCPFWWeekly = ph.AMT_EE;
                                    iIFDayWKS = ph.FREQUENCY;
                                }
                            }
                            // The row's own fields are passed back except the amount and the day
                            // count. EMPLOYER_CPF_REF replaces the row's reference, and false is
                            // passed as the trial flag even on a trial run.
                            com.UpdateWages(this.PERIOD, this.CYCLE, this.EMPCODE, "BASIC", ph.NO, //amt
                                                dTotCPFWWeekly, ph.AMT_ER, ph.DEPARTMENT, ph.COSTCENTER, ph.CATEGORY, ph.COMPANY,
                                                EMPLOYER_CPF_REF, ph.CPFTYPE, ph.SCURR_CODE, ph.FCURR_CODE, ph.EXCHANGE_RATE, ph.FAMOUNT_EE, ph.FAMOUNT_ER, ph.RATE, ph.FACTOR,
                                                ph.OT_TYPE, ph.DESCR, ph.DAY, ph.HOUR, ph.HOURLYRATE, ph.DAILYRATE, ph.DAILYAMT, ph.HOURLYAMT, ph.CV_AMT_EE, ph.CV_AMT_ER, iIFDayWKS, false, sBatchCode);
                        }
                    }
                    else if (ph != null && ph.RowCount > 0)
                    {
                        ph.Rewind();
                        if (EPayrollSession.Weekly_Payroll_Custom == "1" && ph.AMT_EE > 0 && ph.PAYCODE.Trim() == "BASIC")
                        {
                            if (ph.NO != 116)
                            {
                                p.Is_Found_Basic = false;
                            }
                            else
                            {
                                p.Is_Found_Basic = true;
                                dTotCPFWWeekly = ph.AMT_EE;
                                iIFDayWKS = ph.FREQUENCY;
                            }
                        }
                        com.UpdateWages(this.PERIOD, this.CYCLE, this.EMPCODE, "BASIC", ph.NO, //amt
                                            dTotCPFWWeekly, ph.AMT_ER, ph.DEPARTMENT, ph.COSTCENTER, ph.CATEGORY, ph.COMPANY,
                                            EMPLOYER_CPF_REF, ph.CPFTYPE, ph.SCURR_CODE, ph.FCURR_CODE, ph.EXCHANGE_RATE, ph.FAMOUNT_EE, ph.FAMOUNT_ER, ph.RATE, ph.FACTOR,
                                            ph.OT_TYPE, ph.DESCR, ph.DAY, ph.HOUR, ph.HOURLYRATE, ph.DAILYRATE, ph.DAILYAMT, ph.HOURLYAMT, ph.CV_AMT_EE, ph.CV_AMT_ER, iIFDayWKS, false, sBatchCode);
                    }


                    // Everything written so far is committed before Process or ProcessBonus runs.
                    // Setting bCommitted right after keeps the catch from rolling back a
                    // transaction that has already been committed.
                    p.TRANSACTIONS.Commit();
                    bCommitted = true;

                    // PAYROLL_MAIN settings are applied again before processing. COUNTRY now comes
                    // from sCountry, the token value read at the start, even where the earlier
                    // block set p.COUNTRY to empty.
                    p.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    p.RELOADBASIC = true;
                    p.RECALC = false;
                    p.IS_PROCESS = false;

                    if (EPayrollSession.CasualLabourSystem == "1")
                        p.CTYPE = "CASUAL";
                    else
                        p.CTYPE = "";
                    p.TRIAL_RUN = IS_XMONTH;
                    p.BATCH_GROUP = sBatchCode;

                    p.COUNTRY = sCountry;
                    p.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
                    p.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
                    p.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    p.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    // Cycle B with the trial flag runs ProcessBonus as BONUSTRIAL, and plain B
                    // runs it as BONUS. Cycle S runs Process as SPECIAL, and any other cycle runs
                    // Process with the CTYPE set above.
                    if (CYCLE.Trim() == "B" && iCP22 == 'T')
                    {
                        p.CTYPE = "BONUSTRIAL";
                        p.ProcessBonus(this.EMPCODE);
                    }
                    else if (CYCLE.Trim() == "B")
                    {
                        p.CTYPE = "BONUS";
                        p.ProcessBonus(this.EMPCODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {
                        p.CTYPE = "SPECIAL";
                        p.Process(this.EMPCODE);
                    }
                    else
                    {
                        p.Process(this.EMPCODE);
                    }

                    // When both p.SCRIPT_RUN and the page's SCRIPT_EMP_RUN are true, the same
                    // cycle dispatch runs a second time, with CTYPE set the same way.
                    if (p.SCRIPT_RUN && SCRIPT_EMP_RUN)
                    {
                        if (CYCLE.Trim() == "B" && iCP22 == 'T')
                        {
                            p.CTYPE = "BONUSTRIAL";
                            p.ProcessBonus(this.EMPCODE);
                        }
                        else if (CYCLE.Trim() == "B")
                        {
                            p.CTYPE = "BONUS";
                            p.ProcessBonus(this.EMPCODE);
                        }
                        else if (CYCLE.Trim() == "S")
                        {
                            p.CTYPE = "SPECIAL";
                            p.Process(this.EMPCODE);
                        } 
                        else
                        {
                            p.Process(this.EMPCODE);
                        }
                    }

                }//end try
                catch (Exception lex)
                {
                    // The message is logged through a separate PayrollRunAdapter that opens and
                    // closes its own DB around the call, not through p's transaction.
                    String strErr = lex.Message.ToString();

                    PayrollRunObj = new PayrollRunAdapter();
                    PayrollRunObj.OpenDB();
                    PayrollRunObj.LogThis(strErr, 0, "PAYDETAIL.ASPX.CS", PERIOD, CYCLE, "", "PROCESS");
                    PayrollRunObj.CloseDB();


                    // Before the commit, the rollback covers everything written since
                    // BeginTransaction. The trimmed message, with newlines removed, is kept for display.
                    if (!bCommitted)
                        p.TRANSACTIONS.Rollback();

                    sSaveMessage = strErr.Trim().Replace("\n", "") + "... ";
                }
            }//eof is NT OR T

            // p's connection is closed on every path through the block above: after processing,
            // after the catch, or when CheckTerm skipped the run.
            p.CONNECTIONS.Close();

            //' update p_htrx info
            RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
            // RunObj is reused if it already exists. The page's new connection and transaction are
            // wired into both the adapter and its DB wrapper, and TransCommit runs whether or not
            // SetDataToP_Htrx was called.
            NewConnection(true);
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // SetDataToP_Htrx runs for this employee and period only when the TriggerTurboProcess
            // app setting is exactly 1.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null &&
                ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                RunObj.SetDataToP_Htrx(this.EMPCODE, this.PERIOD, true);

            RunObj.DB.TransCommit();
            EndConnection();

            // A second connection, opened with false, is used for the grid rebuild, the refresh
            // and the audit record. It is closed after RefreshDisplay.
            NewConnection(false);
            InitializeGrid();
            Refresh();

            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
            // The audit row records the user, the current time, the employee, the period and the
            // cycle against P_HTRX. It is written whether the prorate ran, failed or was skipped.
            auditmain.Generate("P_HTRX", "PRORATE MODIFY PAY RECORD", "", "", UserID, DateTime.Now, EMPCODE, "PRORATE",
                               "PRORATE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY RECORD", PERIOD, CYCLE);
            auditmain = null;
            // Row-edit mode is cleared before the display refresh, and the new-allowance button is
            // enabled again afterwards.
            this.Session["bRowEditing"] = false;
            RefreshDisplay();
            EndConnection();
            btnNewAllow.Enabled = true;
            p = null;
        }

    }
}
