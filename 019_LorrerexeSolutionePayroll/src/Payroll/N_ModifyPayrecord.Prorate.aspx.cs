/*
 * Recomputes one employee's pay for the current PERIOD and CYCLE from the modify-pay-record page.
 * It reads the trial mode and batch code from page controls, then loads the employee record, the
 * company-country profile, the payroll parameters and the SDF rates. Unless CheckTerm returns
 * "NT", "T" or "NA", it runs the basic-salary, fixed-allowance, gross-rate, NSP and overtime
 * calculators inside one database transaction. Those calculators share a single COMPUTATIONS
 * instance, the Library and the same connection, and they copy period dates and work-day values
 * out of INITIALIZATIONS, so the order of setup calls matters. After the commit,
 * PAYROLL_MAIN.Process or ProcessBonus runs, and runs a second time when script formulas apply.
 * Any bank-tally message is handed back through the ref parameter.
 */
#region Using namespaces

using System;
using System.Globalization;

using System.Data;


using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Payroll;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.Solution.Shared.LanguageResource;
using System.Web.Services;
using Lorrerex.PayrollScript.Core;
#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
public partial class N_ModifyPayrecord : EPayrollBasePage
{
    /// <summary>
    /// Runs the full recalculation for the page's EMP_CODE. BankNotTallyMessage is overwritten only
    /// when the processing block finishes, so callers keep their own value for skipped employees.
    /// Exceptions inside the transaction block are rethrown after the page view is reloaded.
    /// </summary>
    protected void Run_Prorate(ref string BankNotTallyMessage)
    {
        // Used when the hidden batch-code field is blank. It is passed to every calculator and
        // wage write as the batch group.
        string BatchCode = "DEFAULT";

        // These locals hold copies of the employee and profile settings. They keep these empty or
        // zero defaults when the employee or profile record does not load, and the defaults are
        // passed on to the calculators unchanged.
        string EMP_PAY_GROUP = "";
        string strCostCenter = "";
        string strCategory = "";
        string strDepartment = "";
        string FCURR_CODE = "";
        string PROFILECODE = "";

        double POINT_AMT = 0;
        string SVS_PERIOD = "";
        double SVS_PERCENT = 0;
        double SERVICE_POINT = 0;
        string SERVICE_CODE = "";
        string COMPANYCODE = "";
        string CLASSIFICATION_CODE = "";
        string DAYRATE_FMLR_CODE = "";
        string NPLRATE_FMLR_CODE = "";
        bool ISSEMIMONTHLYSTAFF = false;
        string IS_SEMI_MTH = "F";
        double MID_MTH_AMT = 0;
        double MID_MTH_PERCENT = 0;

        double HRS_WRK_PERYR = 0;
        string FUND_INITIAL = "";
        double DAY_WORK_PERWEEK = 0;
        string IS_CP22A_OLD = "";


        double TOTAL_SERVAMT = 0;

        // "01/01/1900" reads the same in day-first and month-first cultures, so these defaults do
        // not depend on the server culture. They remain when the employee record is not loaded.
        DateTime DOB = DateTime.Parse("01/01/1900");
        DateTime HIRED_DATE = DateTime.Parse("01/01/1900");
        DateTime TERMINATION_DATE = DateTime.Parse("01/01/1900");


        string COUNTRY = "";

        int SHF_AVG_MTH = 0;
        string CODE1 = "";
        string OT_CEILING_BASIC = "";
        double OT_CEILING_MAX = 0;
        double OT_CEILING_MIN = 0;

        double SDF = 0d;
        double SDF_MAX = 0d;
        double SDF_MIN = 0d;

        // A1 ends up holding the BASIC amount that is rewritten onto the existing wage row near
        // the end of the transaction.
        double A1 = 0d;
        string NK_NO = "";
        string RFUND_CODE1 = "";
        string RFUND_CODE2 = "";

        double BASIC = 0d;
        double BASEPREVIOUSSALARY = 0d;
        double LBASIC = 0d;
        double LAST2MTHSALARY = 0d;
        double BASESALARY = 0d;
        double HRSWORKPERMONTH = 0d;
        double DLY_RATE = 0d;
        double DR = 0d;
        double HR = 0d;


        string IS_HIRE_TRMT_PRORATE = "";
        string HIRE_TERMINATE_PRORATE = "";
        string MVC = "";
        string SUBJECT_NPL = "";
        string CP38_CODE = "";
        string IS_FIX_GRP = "";
        string IS_FIX_NPL = "";
        string IS_FIX_OT = "";
        string IS_PREMIUM_GRP = "";
        string PRORATE_ALLW_FMLR = "";
        string RESTDAY_FUND = "";
        string RESTDAY_NPL = "";
        string RESTDAY_OT = "";
        string CODE5 = "";
        string CODE6 = "";
        string PRORATE_ALLW_FMLRX = "";
        string ENABLE_CFUND = "";

        // SCRIPT_RUN comes from the profile's ENABLE_SC_INJECT flag and controls the script
        // override of BASIC and the SCRIPT_RUN passed to oFix, oGrp and oOT. The later formula
        // rerun checks oDLL.SCRIPT_RUN instead.
        bool SCRIPT_RUN = false;
        bool TRIAL_RUN = false;

        bool bTORMENEX_ENABLED = false;
        bool bIS_XMONTH = false;
        bool bXMONTH_EMPLOYEE = false;
        bool IS_XMONTH_COMPANY = false;

        string EMPLOYMENT_TYPE = string.Empty;
        string AUTO_BAOT = string.Empty;
        string MIDMONTH_SDF = string.Empty;

        // Character form of TRIAL_RUN ('T' or 'F'), used for the trial key of payment-status
        // lookups and for choosing BONUSTRIAL processing.
        char isTrial = 'F';

        // Malaysia uses its own trial-mode dropdown. In both cases only the first character of the
        // selected value is checked, so any value starting with 'T' turns trial mode on.
        if (EPayrollSession.Country == "MALAYSIA")
        {
            if (ddlTrialModeMy.SelectedValue != null)
            {
                TRIAL_RUN = ddlTrialModeMy.SelectedValue[0] == 'T' ? true : false;
                isTrial = TRIAL_RUN == true ? 'T' : 'F';
            }
        }
        else
        {
            if (ddlTrialMode.SelectedValue != null)
            {
                TRIAL_RUN = ddlTrialMode.SelectedValue[0] == 'T' ? true : false;
                isTrial = TRIAL_RUN == true ? 'T' : 'F';
            }
        }

        // Stays an empty table unless a profile code is found and its OT rows load. It is later
        // given to oGrp and oOT as COMPANYOTTABLE.
        DataTable PerformanceTable = new DataTable();
        _PPARA_OT PerformanceData;

        Library oLib = new Library();

        // A whitespace-only hidden value is ignored and "DEFAULT" is kept. A non-blank value is
        // used as-is, without trimming.
        if (hfBatchCode.Value != null && hfBatchCode.Value.Trim() != "")
            BatchCode = hfBatchCode.Value;

        COUNTRY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
        // oDLL supplies the connection, and later the transaction, that every data object and
        // calculator in this method is built on. At the end it also performs the main payroll
        // processing.
        PAYROLL_MAIN oDLL = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
        // These flags are set here for the lookups that use oDLL. They are set again after the
        // commit, before Process or ProcessBonus runs.
        oDLL.KEEP_USER_NPL = true;
        oDLL.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
        oDLL.ISENCRYPT = EPayrollSession.IsEncrypt;
        oDLL.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
        oDLL.IsCurrencyPO = EPayrollSession.IsCurrencyPO;

        oDLL.RELOADBASIC = true;
        oDLL.RECALC = false;

        //CPF Employer Reference
        oDLL.EmployerCpfRefExisting = hfCpfReference.Value;


        // In the casual labour system, CTYPE is "CASUAL", and FULL_CASUAL_PAYROLL is set only for
        // a full casual run. Otherwise CTYPE is blank. The bonus and special branches later
        // replace CTYPE.
        if (EPayrollSession.CasualLabourSystem == "1")
        {
            oDLL.CTYPE = "CASUAL";
            if (isFullCasualPayroll)
            {
                oDLL.FULL_CASUAL_PAYROLL = true;
            }
        }
        else
        {
            oDLL.CTYPE = "";
        }
        oDLL.TRIAL_RUN = TRIAL_RUN;
        oDLL.BATCH_GROUP = BatchCode;

        oDLL.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
        oDLL.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
        oDLL.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
        oDLL.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

        // oDLL.COUNTRY receives the token's country only when the token exists and its country is
        // non-empty. Otherwise oDLL gets "", while the local COUNTRY keeps the value read just
        // above.
        if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != string.Empty && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null)
        {
            COUNTRY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
            oDLL.COUNTRY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
        }
        else
            oDLL.COUNTRY = "";

        oDLL.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
        oDLL.LoginCompany = Lorrerex.WebUtil.LoginSession.Company;
        oDLL.DeptMapField = Lorrerex.WebUtil.LoginSession.DeptMapField;

        // Created on oDLL's connection before any transaction is begun.
        _EMPLOYEE oEmp = new _EMPLOYEE(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);


        // EMP SETUP
        if (oEmp.LoadByKey(EMP_CODE) && oEmp.PAY_GROUP != null)
        {
            // All employee settings are copied only when the employee loads and has a pay group.
            // PAY_TYPE is a page member, so if the record is missing it keeps whatever value it
            // already had.
            EMP_PAY_GROUP = oEmp.PAY_GROUP;

            strCostCenter = oEmp.COST_CENTRE_CODE;
            strDepartment = oEmp.DEPARTMENT_CODE;
            strCategory = oEmp.CATEGORY_CODE;
            FCURR_CODE = oEmp.FCURR_CODE;

            POINT_AMT = oEmp.POINT_AMT;
            SVS_PERCENT = oEmp.SVS_PERCENT;
            SVS_PERIOD = oEmp.SVS_PERIOD;
            SERVICE_CODE = oEmp.SERVICE_CODE;
            SERVICE_POINT = oEmp.SERVICE_POINT;

            COMPANYCODE = oEmp.COMPANYCODE;

            CLASSIFICATION_CODE = oEmp.CLASSIFICATION_CODE;
            DAYRATE_FMLR_CODE = oEmp.DAYRATE_FMLR_CODE;

            DAY_WORK_PERWEEK = oEmp.DAY_WORK_PERWEEK;

            NPLRATE_FMLR_CODE = oEmp.NPLRATE_FMLR_CODE;

            // Trimmed and upper-cased, so " t" also counts as semi-monthly here. IS_SEMI_MTH keeps
            // the raw stored value.
            ISSEMIMONTHLYSTAFF = (oEmp.IS_SEMI_MTH.Trim().ToUpper() == "T");
            IS_SEMI_MTH = oEmp.IS_SEMI_MTH;
            MID_MTH_AMT = oEmp.MID_MTH_AMT;
            MID_MTH_PERCENT = oEmp.MID_MTH_PERCENT;

            FUND_INITIAL = oEmp.FUND_INITIAL;
            IS_CP22A_OLD = oEmp.IS_CP22A_OLD;
            TOTAL_SERVAMT = oEmp.TOTAL_SERVAMT;
            DOB = oEmp.DOB;
            HIRED_DATE = oEmp.HIRED_DATE;
            TERMINATION_DATE = oEmp.TERMINATION_DATE;
            MID_MTH_AMT = oEmp.MID_MTH_AMT;
            MID_MTH_PERCENT = oEmp.MID_MTH_PERCENT;
            strCategory = oEmp.CATEGORY_CODE;

            PAY_TYPE = oEmp.PAY_TYPE;
        }

        //Get Profile Code Of Employee...
        _COMPANIES_COUNTRIES countries = new _COMPANIES_COUNTRIES(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);

        // The profile code comes from the company-country row for the employee's company and the
        // session country. PROFILECODE stays "" when there is no such row, and every profile-based
        // lookup below then uses that blank key.
        if (countries.LoadByKey(COMPANYCODE, COUNTRY))
        {
            PROFILECODE = countries.PROFILECODE.Trim();
        }


        PerformanceData = new _PPARA_OT(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);

        // OT parameter rows are loaded only for a non-blank profile code. The first table of the
        // loaded dataset becomes the company OT table.
        if (PROFILECODE != null && PROFILECODE.Trim() != "")
        {
            if (PerformanceData.LoadAll(PROFILECODE.Trim()))
                PerformanceTable = PerformanceData.GetDataSet.Tables[0];
        }

        _PAYPARA1 _PPARA1 = new _PAYPARA1(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
        // When this profile row is missing, every payroll parameter below keeps its empty or zero
        // default and SCRIPT_RUN stays false.
        if (_PPARA1.LoadByKey(PROFILECODE))
        {
            HRS_WRK_PERYR = _PPARA1.HRS_WRK_PERYR;

            SHF_AVG_MTH = _PPARA1.SHF_AVG_MTH;
            CODE1 = _PPARA1.CODE1;
            OT_CEILING_BASIC = _PPARA1.OT_CEILING_BASIC;
            OT_CEILING_MAX = _PPARA1.OT_CEILING_MAX;
            OT_CEILING_MIN = _PPARA1.OT_CEILING_MIN;
            // Script injection is on only when ENABLE_SC_INJECT trimmed equals "T" exactly, so a
            // lowercase "t" leaves it off.
            SCRIPT_RUN = _PPARA1.ENABLE_SC_INJECT.Trim() == "T";
            IS_HIRE_TRMT_PRORATE = _PPARA1.IS_HIRE_TRMT_PRORATE;
            HIRE_TERMINATE_PRORATE = _PPARA1.HIRE_TERMINATE_PRORATE;
            MVC = _PPARA1.MVC;
            SUBJECT_NPL = _PPARA1.SUBJECT_NPL;
            CP38_CODE = _PPARA1.CP38_CODE;
            IS_FIX_GRP = _PPARA1.IS_FIX_GRP;
            IS_FIX_NPL = _PPARA1.IS_FIX_NPL;
            IS_FIX_OT = _PPARA1.IS_FIX_OT;
            IS_PREMIUM_GRP = _PPARA1.IS_PREMIUM_GRP;
            PRORATE_ALLW_FMLR = _PPARA1.PRORATE_ALLW_FMLR;
            RESTDAY_FUND = _PPARA1.RESTDAY_FUND;
            RESTDAY_NPL = _PPARA1.RESTDAY_NPL;
            RESTDAY_OT = _PPARA1.RESTDAY_OT;
            CODE5 = _PPARA1.CODE5;
            CODE6 = _PPARA1.CODE6;
            IS_XMONTH_COMPANY = Convert.ToBoolean(_PPARA1.IS_XMONTH);
            PRORATE_ALLW_FMLRX = _PPARA1.PRORATE_ALLW_FMLRX.Trim();
            // A null ENABLE_CFUND becomes an empty string rather than being trimmed.
            ENABLE_CFUND = _PPARA1.ENABLE_CFUND != null ? _PPARA1.ENABLE_CFUND.Trim() : string.Empty;
            AUTO_BAOT = _PPARA1.AUTO_BAOT;
            // The mid-month SDF setting is read from the profile's CODE19 column.
            MIDMONTH_SDF = _PPARA1.CODE19.Trim();
        }

        // Copied to oDLL even when the profile did not load, in which case both values are empty
        // strings.
        oDLL.Auto_BAOT = AUTO_BAOT;

        oDLL.MIDMONTH_SDF = MIDMONTH_SDF;

        _SDF oSDF = new _SDF(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
        // The SDF row is looked up by the whole PERIOD parsed as an integer when PERIOD is
        // numeric. Otherwise it falls back to the key 1900. When no row loads, SDF, SDF_MAX and
        // SDF_MIN stay 0.
        int iSDFYear = 1900;

        if (oLib.isNumeric(PERIOD, NumberStyles.Integer))
            iSDFYear = Convert.ToInt32(PERIOD);

        if (oSDF.LoadByKey(iSDFYear))
        {
            // The data object is rewound to its first row before the SDF values are read.
            oSDF.Rewind();
            SDF = oSDF.SDF;
            SDF_MAX = oSDF.SDF_MAX;
            SDF_MIN = oSDF.SDF_MIN;
        }

        // The recalculation runs only when CheckTerm gives a result other than "NT", "T" or "NA".
        // For those results, the method only reloads the page view.
        if (oDLL.CheckTerm(EMP_CODE) != "NT" && oDLL.CheckTerm(EMP_CODE) != "T"
            && oDLL.CheckTerm(EMP_CODE) != "NA")
        {
            try
            {
                // Every data object and calculator created after this point is built on this
                // transaction. It is committed once, after the overtime and wage rewrites and
                // before oDLL.Process runs.
                oDLL.TRANSACTIONS = oDLL.CONNECTIONS.BeginTransaction();

                SCRIPT_MAIN scriptMain = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
                _P_HTRX hyUpdate = new _P_HTRX(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                _EMP_ALW alwUpdate = new _EMP_ALW(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                _P_DTRXAW currPaymentstatus = new _P_DTRXAW(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                if (TRIAL_RUN)
                    currPaymentstatus.LoadByKey(PERIOD, CYCLE, EMP_CODE, isTrial);
                else
                    currPaymentstatus.LoadByKey(PERIOD, CYCLE, EMP_CODE, isTrial);

                // Marks this PAYROLL_MAIN run as an allowance proration. It also hands over the
                // profile code resolved above.
                oDLL.ISPRORATEALLOWANCE = true;
                oDLL.PROFILECODE = PROFILECODE;

                // INITIALIZATIONS takes CYCLE before PERIOD. The other calculators below take
                // PERIOD before CYCLE.
                INITIALIZATIONS oIn = new INITIALIZATIONS(EMP_CODE.Trim(), CYCLE, PERIOD, oDLL.CONNECTIONS, oDLL.TRANSACTIONS);

                COMPUTATIONS oCom = new COMPUTATIONS(EMP_CODE.Trim(), CYCLE, PERIOD, oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                BASICSALARY oBasic = new BASICSALARY(EMP_CODE.Trim(), PERIOD, CYCLE, oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                FIXEDALLOWANCE oFix = new FIXEDALLOWANCE(EMP_CODE.Trim(), PERIOD, CYCLE, oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                GROSSRATEPAY oGrp = new GROSSRATEPAY(EMP_CODE.Trim(), PERIOD, CYCLE, oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                OVERTIME oOT = new OVERTIME(EMP_CODE.Trim(), PERIOD, CYCLE, oDLL.CONNECTIONS, oDLL.TRANSACTIONS);

                _E_SETUP0 eSetup = new _E_SETUP0(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);
                _CATEGORY oCategory = new _CATEGORY(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);

                // The same _E_SETUP0 object is reused for four lookups, and it is cleared before
                // each one so a row from a previous key cannot be read as the next setting.
                if (eSetup != null && eSetup.RowCount > 0)
                    eSetup.ClearDataSet();

                // TORMENEX customisation is enabled only when the System setting
                // PAYROLL_CUSTOM_TORMENEX trimmed equals "1". A missing row or a null value turns
                // it off.
                if (eSetup.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX") && eSetup.VALUE != null && eSetup.VALUE.Trim() == "1")
                    bTORMENEX_ENABLED = true;
                else
                    bTORMENEX_ENABLED = false;

                // The X-month handling is on only when both the TORMENEX setting and the company
                // flag are set. The employee flag comes separately from the active category.
                if (bTORMENEX_ENABLED && IS_XMONTH_COMPANY)
                    bIS_XMONTH = true;
                else
                    bIS_XMONTH = false;

                // The employee is treated as an X-month employee only when an active category with
                // this code exists and has IS_XMONTH set.
                if (oCategory.LoadByActiveKey(strCategory.Trim()) && oCategory.IS_XMONTH)
                    bXMONTH_EMPLOYEE = true;
                else
                    bXMONTH_EMPLOYEE = false;


                if (eSetup != null && eSetup.RowCount > 0)
                    eSetup.ClearDataSet();

                // When the customid setting is "$WKDAY", oBasic gets that CUSTOMID. Otherwise
                // CUSTOMID stays unset until the proration placeholder is applied before
                // GetEmployeeBasic.
                if (eSetup.LoadByKey("ePayroll", "customid") && eSetup.VALUE != null && eSetup.VALUE.Trim() == "$WKDAY")
                    oBasic.CUSTOMID = "$WKDAY";

                if (eSetup != null && eSetup.RowCount > 0)
                    eSetup.ClearDataSet();

                // When transfer_claim is "1", cycles "1" and "2" skip both the basic-salary
                // calculation and the final BASIC wage rewrite.
                if (eSetup.LoadByKey("ePayroll", "transfer_claim") && eSetup.VALUE != null && eSetup.VALUE.Trim() == "1")
                    oDLL.TransferClaim = "1";

                if (eSetup != null && eSetup.RowCount > 0)
                    eSetup.ClearDataSet();

                // Sets the OT-formula customisation flag, which is passed to oGrp below.
                if (eSetup.LoadByKey("ePayroll", "apply_ot_formula") && eSetup.VALUE != null && eSetup.VALUE.Trim() == "1")
                    oDLL.IsOtFormulaCustomize = "1";

                eSetup = null;

                // The X-month and TORMENEX flags are pushed into every calculator before any
                // calculation runs, so they all see the same combination.
                oCom.IS_XMONTH = bIS_XMONTH;
                oCom.XMONTH_EMPLOYEE = bXMONTH_EMPLOYEE;
                oCom.TORMENEX_ENABLED = bTORMENEX_ENABLED;

                oIn.XMONTH_EMPLOYEE = bXMONTH_EMPLOYEE;
                oIn.IS_XMONTH = bIS_XMONTH;

                oBasic.XMONTH_EMPLOYEE = bXMONTH_EMPLOYEE;
                oBasic.IS_XMONTH = bIS_XMONTH;

                oFix.IS_XMONTH = bIS_XMONTH;
                oFix.TORMENEX_ENABLED = bTORMENEX_ENABLED;
                oFix.XMONTH_EMPLOYEE = bXMONTH_EMPLOYEE;
                oFix.PRORATE_ALLW_FMLRX = PRORATE_ALLW_FMLRX;

                oOT.IS_XMONTH = bIS_XMONTH;
                oOT.XMONTH_EMPLOYEE = bXMONTH_EMPLOYEE;
                oOT.TORMENEX_ENABLED = bTORMENEX_ENABLED;

                oGrp.TORMENEX_ENABLED = bTORMENEX_ENABLED;
                oGrp.IS_XMONTH = bIS_XMONTH;
                oGrp.XMONTH_EMPLOYEE = bXMONTH_EMPLOYEE;
                oGrp.PRORATE_ALLW_FMLRX = PRORATE_ALLW_FMLRX;
                oGrp.IsOtFormulaCustomize = oDLL.IsOtFormulaCustomize;
                oGrp.CustomizationCompany = EPayrollSession.Customize_Company;

                // Runs before any PERIODSTARTDATE, PERIODMIDDATE or PERIODENDDATE is read from
                // oCom below. It also runs before oCom is handed to the other calculators.
                oCom.CalculateCrossPeriods();

                oCom.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;
                oCom.CODE5 = CODE5;
                oCom.CODE6 = CODE6;

                oOT.AUTO_BAOT = oDLL.Auto_BAOT;
                oGrp.AUTO_BAOT = oDLL.Auto_BAOT;

                // oIn receives the shared oCom and Library together with the employee settings.
                // InitializeAll then reads the first row of the loaded employee dataset.
                oIn.Com = oCom;
                oIn.lib = oLib;
                oIn.PAY_GROUP = EMP_PAY_GROUP;
                oIn.TERMINATION_DATE = TERMINATION_DATE;
                oIn.HIRED_DATE = HIRED_DATE;
                oIn.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                oIn.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                oIn.PAY_TYPE = PAY_TYPE;
                oIn.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                oIn.IS_SEMI_MTH = IS_SEMI_MTH;
                oIn.DOB = DOB;
                oIn.MID_MTH_AMT = MID_MTH_AMT;
                oIn.MID_MTH_PERCENT = MID_MTH_PERCENT;
                oIn.HRS_WORK_PERYEAR = HRS_WRK_PERYR;
                oIn.DAY_WORK_PERWEEK = DAY_WORK_PERWEEK;
                oIn.FUND_INITIAL = FUND_INITIAL;
                oIn.IS_CP22A_OLD = IS_CP22A_OLD;
                oIn.FCURR_CODE = FCURR_CODE;
                oIn.PROFILECODE = PROFILECODE;
                // The work-day, hours, staff-type and month values read from oIn below are only
                // available after this call. That is why oBasic, oFix and oGrp are configured
                // afterwards.
                oIn.InitializeAll(false, oEmp.GetDataSet.Tables[0].Rows[0]);

                oBasic.PAY_GROUP = EMP_PAY_GROUP;
                oBasic.COMPANYCODE = COMPANYCODE;
                oBasic.COMPANY = COMPANYCODE;
                oBasic.PROFILECODE = PROFILECODE;
                oBasic.RELOADBASIC = true;
                oBasic.BATCH_GROUP = BatchCode;
                oBasic.SCRIPT_RUN = false;
                oBasic.TRIAL_RUN = TRIAL_RUN;

                oBasic.PERIODSTARTDATE = oCom.PERIODSTARTDATE;
                oBasic.PERIODMIDDATE = oCom.PERIODMIDDATE;
                oBasic.PERIODENDDATE = oCom.PERIODENDDATE;

                oBasic.DOB = DOB;
                oBasic.CATEG = strCategory;
                oBasic.DEPT = strDepartment;
                oBasic.COSTCENTER = strCostCenter;
                oBasic.FCURR_CODE = FCURR_CODE;
                oBasic.HIRED_DATE = HIRED_DATE;
                oBasic.TERMINATION_DATE = TERMINATION_DATE;
                oBasic.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                oBasic.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;
                oBasic.MVC = MVC;
                oBasic.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                oBasic.PAY_TYPE = PAY_TYPE;
                // EMPLOYMENT_TYPE is never assigned in this method, so oBasic receives
                // string.Empty.
                oBasic.EMPLOYMENT_TYPE = EMPLOYMENT_TYPE;

                oBasic.ISMONTHLYSTAFF = oIn.ISMONTHLYSTAFF;
                oBasic.WORKDAYFHALF = oIn.WORKDAYFIRSTHALF;
                oBasic.WORKDAYSHALF = oIn.WORKDAYSECONDHALF;
                oBasic.HRSWORKPERDAY = oIn.HRSWORKPERDAY;
                oBasic.HRSWORKPERYEAR = oIn.HRSWORKPERYEAR;
                oBasic.DAYWORKPERWEEK = oIn.DAYSWORKPERWEEK;
                oBasic.ISMONTHLYSTAFF = oIn.ISMONTHLYSTAFF;
                oBasic.ISDAILYSTAFF = oIn.ISDAILYSTAFF;
                oBasic.ISHOURLYSTAFF = oIn.ISHOURLYSTAFF;
                oBasic.NMONTH = oIn.NMONTH;
                oBasic.NYEAR = oIn.NYEAR;
                oBasic.WORKDAYFHALF = oIn.WORKDAYFIRSTHALF;
                oBasic.WORKDAYSHALF = oIn.WORKDAYSECONDHALF;
                oBasic.WKDAYVALUE = oIn.WKDAYVALUE;
                oBasic.NWKMONTH = oIn.NWKMONTH;
                // These overwrite the period dates copied from oCom a few lines above, so the
                // dates from oIn are the ones that remain.
                oBasic.PERIODSTARTDATE = oIn.PERIODSTARTDATE;
                oBasic.PERIODMIDDATE = oIn.PERIODMIDDATE;
                oBasic.PERIODENDDATE = oIn.PERIODENDDATE;
                oBasic.IS_HIRE_TRMT_PRORATE = IS_HIRE_TRMT_PRORATE;
                oBasic.LASTMTHNDAYS = oIn.LASTMTHNDAYS;

                oBasic.IS_SEMI_MTH = IS_SEMI_MTH;
                oBasic.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                oBasic.MID_MTH_AMT = MID_MTH_AMT;
                oBasic.MID_MTH_PERCENT = MID_MTH_PERCENT;

                // EMPLOYER_CPF_REF is a page member. The same value is given to oBasic, oFix, oGrp
                // and oOT.
                oBasic.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                oBasic.Com = oCom;
                oBasic.Lib = oLib;
                oBasic.TransferClaim = oDLL.TransferClaim;

                _PAYGROUPMASTER oPaygrpMstr = new PAYGROUPMASTER(oDLL.CONNECTIONS, oDLL.TRANSACTIONS);

                // The pay-group master is looked up by pay group and by the first four characters
                // of PERIOD as a year. A blank WorkingHours becomes 0, and other text is parsed as
                // a double.
                if (oPaygrpMstr.LoadByKey(EMP_PAY_GROUP, Convert.ToInt16(PERIOD.Substring(0, 4))))
                {
                    oGrp.WORKINGHOURS = oPaygrpMstr.WorkingHours.Trim() == string.Empty ? 0 : Convert.ToDouble(oPaygrpMstr.WorkingHours);
                }

                // Zero working hours, whether stored as zero, blank or missing, falls back to 8.
                // For example, a blank value gives 0 here and then 8, while "7.5" stays 7.5.
                if (oGrp.WORKINGHOURS == 0)
                    oGrp.WORKINGHOURS = 8;


                // For transfer-claim cycles "1" and "2", nothing in this branch runs. BASIC,
                // LBASIC, DR and HR then stay 0 and are passed on as 0 to oBasic, oOT and oGrp.
                if ((CYCLE == "1" || CYCLE == "2") && oDLL.TransferClaim == "1") // Trx claims
                {
                }
                else
                {
                    //Basic Salary and Daily Rate
                    BASIC = oBasic.GetBasicSalaryFromCareer("NEW");
                    // The "NEW" and "LAST" career salaries become the base and previous salary.
                    // LBASIC is later also given to oOT as last month's salary.
                    LBASIC = oBasic.GetBasicSalaryFromCareer("LAST");

                    BASESALARY = BASIC;
                    BASEPREVIOUSSALARY = LBASIC;


                    oBasic.BASESALARY = BASESALARY;
                    oBasic.BASEPREVIOUSSALARY = BASEPREVIOUSSALARY;

                    oBasic.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom; // Weekly Payroll Enable

                    // Basic is flagged as found on oBasic and oCom, so the later steps treat a
                    // basic salary as present.
                    oBasic.Is_Found_Basic = true;
                    oBasic.Is_Found_Basic_Now = true;
                    oCom.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom; // Weekly Payroll Enable
                    oCom.Is_Found_Basic = true;

                    // If no custom id was set from the customid setting, the "TRIGGERFROMPRORATE"
                    // marker is set before GetEmployeeBasic runs.
                    if (oBasic.CUSTOMID == null || oBasic.CUSTOMID.Trim() == string.Empty)
                        oBasic.CUSTOMID = "TRIGGERFROMPRORATE";

                    // A1 holds the employee basic from oBasic. It becomes the amount rewritten
                    // onto the existing BASIC wage row after the overtime step.
                    A1 = oBasic.GetEmployeeBasic(false, "");

                    if (oBasic.CUSTOMID == null || oBasic.CUSTOMID.Trim() == string.Empty)
                        oBasic.CUSTOMID = "";

                    // The value read from DAYSWORKPERMONTH is the quantity that later multiplies
                    // the daily or hourly rate, and it is passed as the last quantity argument of
                    // UpdateWages.
                    HRSWORKPERMONTH = oBasic.DAYSWORKPERMONTH;

                    DLY_RATE = oBasic.DAYSWORKPERMONTH;

                    // With script injection on, a non-zero BASIC formula result replaces both
                    // BASIC and BASESALARY. A zero result keeps the career salary.
                    if (SCRIPT_RUN)
                    {
                        if (scriptMain.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE) != 0)
                        {
                            BASESALARY = scriptMain.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE);
                            BASIC = scriptMain.GetValueFromFormulaCode("BASIC", EMP_CODE, PERIOD, CYCLE);
                        }
                    }

                    // The daily and hourly rates are derived from BASIC after the script override
                    // but before the Solrevel zeroing below. Zeroing BASIC therefore does not
                    // change DR or HR.
                    DR = oCom.GetEmployeeDailyRate(BASIC, oIn.HRSWORKPERDAY, oIn.WKDAYVALUE, oIn.NWKMONTH, oIn.WORKDAYFIRSTHALF, oIn.WORKDAYSECONDHALF, oIn.LASTMTHNDAYS, oIn.DAYSWORKPERWEEK, oIn.HRSWORKPERYEAR);


                    HR = oCom.GetEmployeeHourlyRate(BASIC, "BASIC", oIn.MONTHPERYEAR, oIn.HRSWORKPERYEAR, oIn.HRSWORKPERDAY, oIn.ALLOWANCESUBNPL);


                    // The weekly payroll customisation leaves BASIC untouched. Otherwise, for
                    // cycles "1" to "5" with the Solrevel customisation, BASIC and BASESALARY
                    // become 0, and those zeros are what oOT and oGrp receive.
                    if (EPayrollSession.Weekly_Payroll_Custom == "1")
                    {
                    }
                    else if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
                    {
                        if (EPayrollSession.Payroll_Custom_Solrevel == "1")
                        {
                            BASIC = 0;
                            BASESALARY = 0;
                        }

                    }


                    // Non-zero DAILY_RATE and HOURLY_RATE formula results replace the computed
                    // rates whether or not script injection is enabled. A zero result keeps the
                    // computed value.
                    if (scriptMain.GetValueFromFormulaCode("DAILY_RATE", EMP_CODE, PERIOD, CYCLE) != 0)
                    {
                        DR = scriptMain.GetValueFromFormulaCode("DAILY_RATE", EMP_CODE, PERIOD, CYCLE);
                    }

                    if (scriptMain.GetValueFromFormulaCode("HOURLY_RATE", EMP_CODE, PERIOD, CYCLE) != 0)
                    {
                        HR = scriptMain.GetValueFromFormulaCode("HOURLY_RATE", EMP_CODE, PERIOD, CYCLE);
                    }

                    // Daily-paid staff, with PAY_TYPE starting with "D", get the BASIC wage
                    // written as quantity times daily rate. For example, 26 × 100 gives 2600.
                    // Currency codes are written as "SGD", and the trial flag follows TRIAL_RUN.
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "D" && EPayrollSession.Weekly_Payroll_Custom != "1")
                    {
                        BASESALARY = HRSWORKPERMONTH * DR;
                        oCom.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0,
                                    BASESALARY, 0, strDepartment, strCostCenter, strCategory, COMPANYCODE,
                                     "", "", "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0, HR, DR, // add dailyrate and hourlyrate
                                     0, 0, 0, 0, HRSWORKPERMONTH, TRIAL_RUN, BatchCode);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "H" && EPayrollSession.Weekly_Payroll_Custom != "1")
                    {
                        // Hourly-paid staff, with PAY_TYPE starting with "H", get quantity times
                        // hourly rate. For example, 20 × 12.5 gives 250. The organisation fields
                        // come from oBasic, which was set from the same locals.
                        BASESALARY = HRSWORKPERMONTH * HR;
                        oCom.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0,
                                    BASESALARY, 0, oBasic.DEPT, oBasic.COSTCENTER, oBasic.CATEG, oBasic.COMPANY,
                                    "", "", "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0, HR, DR, // add dailyrate and hourlyrate
                                     0, 0, 0, 0, HRSWORKPERMONTH, TRIAL_RUN, BatchCode);
                    }
                    else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1).Trim() == "S" && EPayrollSession.Weekly_Payroll_Custom != "1")
                    {
                        // Salaried staff, with PAY_TYPE starting with "S", get BASESALARY written
                        // as it stands. Any other first letter, or the weekly customisation,
                        // writes nothing here.
                        oCom.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", 0,
                                   BASESALARY, 0, oBasic.DEPT, oBasic.COSTCENTER, oBasic.CATEG, oBasic.COMPANY,
                                   "", "", "SGD", "SGD", 0, 0, 0, 0, 0, "", "", 0, 0, HR, DR, // add dailyrate and hourlyrate
                                    0, 0, 0, 0, HRSWORKPERMONTH, TRIAL_RUN,BatchCode);
                    }
                }

                // Set outside the branch above, so oBasic receives rates of 0 in the
                // transfer-claim case.
                oBasic.DAILYRATE = DR;
                oBasic.HOURLYRATE = HR;

                // oOT and oGrp receive BASIC, which is the career or script salary, not the
                // BASESALARY recomputed for daily and hourly staff.
                oOT.BASESALARY = BASIC;
                oOT.BASEPREVIOUSSALARY = BASEPREVIOUSSALARY;
                oOT.LASTMTHSALARY = LBASIC;
                oOT.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;// added on 20.11.2017 for cpf contribution rate 76 above

                oGrp.BASESALARY = BASIC;
                oGrp.BASEPREVIOUSSALARY = BASEPREVIOUSSALARY;
                // LAST2MTHSALARY is never assigned in this method, so oGrp receives 0.
                oGrp.LAST2MTHSALARY = LAST2MTHSALARY;
                oGrp.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;

                scriptMain = null;

                oFix.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                oFix.BATCH_GROUP = BatchCode;
                oFix.SCRIPT_RUN = SCRIPT_RUN;
                oFix.TRIAL_RUN = TRIAL_RUN;
                oFix.RELOADBASIC = true;

                oFix.COSTCENTER = strCostCenter;
                oFix.CATEGORY = strCategory;
                oFix.DEPARTMENT = strDepartment;
                oFix.FCURR_CODE = FCURR_CODE;
                oFix.PROFILECODE = PROFILECODE;
                oFix.COMPANY = COMPANYCODE;
                oFix.COMPANYCODE = COMPANYCODE;
                oFix.Com = oCom;
                oFix.TERMINATION_DATE = TERMINATION_DATE;

                oFix.PERIODSTARTDATE = oCom.PERIODSTARTDATE;
                oFix.PERIODMIDDATE = oCom.PERIODMIDDATE;
                oFix.PERIODENDDATE = oCom.PERIODENDDATE;

                oFix.POINT_AMT = POINT_AMT;
                oFix.SVS_PERCENT = SVS_PERCENT;
                oFix.SVS_PERIOD = SVS_PERIOD;
                oFix.SERVICE_CODE = SERVICE_CODE;
                oFix.SERVICE_POINT = SERVICE_POINT;

                oFix.PAY_GROUP = EMP_PAY_GROUP;

                oFix.SVS_PERIOD = SVS_PERIOD;
                oFix.POINT_AMT = POINT_AMT;
                oFix.SVS_PERCENT = SVS_PERCENT;

                oFix.NK_NO = NK_NO;
                oFix.RFUND_CODE1 = RFUND_CODE1;
                oFix.RFUND_CODE2 = RFUND_CODE2;
                oFix.COMPANYCODE = COMPANYCODE;
                oFix.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                oFix.WORKDAYFHALF = oIn.WORKDAYFIRSTHALF;
                oFix.WORKDAYSHALF = oIn.WORKDAYSECONDHALF;
                oFix.ISMONTHLYSTAFF = oIn.ISMONTHLYSTAFF;
                oFix.CP38_CODE = CP38_CODE;
                oFix.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
                oFix.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                oFix.Is_Found_Basic = true;
                oFix.MidAdvance = midAdvance;
                // Fixed allowances are generated using a fresh CheckTerm result for the employee.
                // Service points are inserted afterwards.
                oFix.GeneratePayTransaction("", oDLL.CheckTerm(EMP_CODE));

                oFix.InsertServicePoint(false);

                // Every oGrp property below must be set before Recalc_Allw_GRP runs, because that
                // call uses them for the allowance recalculation.
                oGrp.ISMONTHLYSTAFF = oIn.ISMONTHLYSTAFF;

                oGrp.BATCH_GROUP = BatchCode;
                oGrp.RELOADBASIC = true;
                oGrp.SCRIPT_RUN = SCRIPT_RUN;
                oGrp.TRIAL_RUN = TRIAL_RUN;
                oGrp.Com = oCom;
                oGrp.lib = oLib;
                oGrp.PAY_GROUP = EMP_PAY_GROUP.Trim();
                oGrp.TERMINATION_DATE = TERMINATION_DATE;
                oGrp.HIRED_DATE = HIRED_DATE;
                oGrp.IS_SEMI_MTH = IS_SEMI_MTH.Trim();
                oGrp.PAY_TYPE = PAY_TYPE.Trim();
                // Compared after trimming but without upper-casing.
                oGrp.ISSEMIMONTHLYSTAFF = IS_SEMI_MTH.Trim() == "T" ? true : false;

                oGrp.HRSWORKPERYEAR = HRS_WRK_PERYR;
                oGrp.SERVICE_CODE = SERVICE_CODE.Trim();
                oGrp.TOTAL_SERVAMT = TOTAL_SERVAMT;
                oGrp.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
                oGrp.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE.Trim();
                oGrp.CLASSIFICATION_CODE = CLASSIFICATION_CODE.Trim();
                oGrp.SERVICE_POINT = SERVICE_POINT;
                oGrp.POINT_AMT = POINT_AMT;
                oGrp.COMPANYCODE = COMPANYCODE.Trim();
                oGrp.PROFILECODE = PROFILECODE.Trim();
                oGrp.SHF_AVG_MTH = SHF_AVG_MTH;
                oGrp.CODE1 = CODE1.Trim();
                oGrp.OT_CEILING_BASIC = OT_CEILING_BASIC.Trim();
                oGrp.OT_CEILING_MAX = OT_CEILING_MAX;
                oGrp.OT_CEILING_MIN = OT_CEILING_MIN;
                oGrp.SDF = SDF;
                oGrp.SDF_MAX = SDF_MAX;
                oGrp.SDF_MIN = SDF_MIN;

                oGrp.HRSWORKPERDAY = oIn.HRSWORKPERDAY;

                oGrp.PERIODSTARTDATE = oCom.PERIODSTARTDATE;
                oGrp.PERIODMIDDATE = oCom.PERIODMIDDATE;
                oGrp.PERIODENDDATE = oCom.PERIODENDDATE;

                oGrp.CATEGORY = strCategory;
                // The OT table is empty when no profile was found.
                oGrp.COMPANYOTTABLE = PerformanceTable;
                oGrp.COSTCENTER = strCostCenter;
                oGrp.CP38_CODE = CP38_CODE;
                oGrp.CTYPE = "";
                oGrp.DEPARTMENT = strDepartment;
                oGrp.FCURR_CODE = FCURR_CODE;
                oGrp.IS_FIX_GRP = IS_FIX_GRP;
                oGrp.IS_FIX_NPL = IS_FIX_NPL;
                oGrp.IS_FIX_OT = IS_FIX_OT;
                oGrp.IS_PREMIUM_GRP = IS_PREMIUM_GRP;
                oGrp.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
                oGrp.RESTDAY_FUND = RESTDAY_FUND;
                oGrp.RESTDAY_NPL = RESTDAY_NPL;
                oGrp.RESTDAY_OT = RESTDAY_OT;
                oGrp.WKDAYVALUE = oIn.WKDAYVALUE;
                oGrp.WORKDAYFHALF = oIn.WORKDAYFIRSTHALF;
                oGrp.WORKDAYSHALF = oIn.WORKDAYSECONDHALF;
                oGrp.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
                oGrp.PAY_TYPE = PAY_TYPE;
                oGrp.DAILYRATE = DR;
                oGrp.HOURLYRATE = HR;

                // The allowance recalculation runs after the fixed allowances and before NSP and
                // overtime.
                oGrp.Recalc_Allw_GRP();

                // NSP processing runs only when the employee dataset holds a row. It uses that
                // first row together with the company, profile and cycle set in gParam.
                if (oEmp.GetDataSet.Tables[0].Rows.Count > 0)
                {
                    NSP nsp = new NSP(oEmp.GetDataSet.Tables[0].Rows[0], 0, "", oDLL.CONNECTIONS, oDLL.TRANSACTIONS);

                    Lorrerex.eSolution.ePayroll.Reports.GlobalParam gParam = new Lorrerex.eSolution.ePayroll.Reports.GlobalParam();

                    gParam.cCompany = COMPANYCODE;
                    gParam.profilecode = PROFILECODE;
                    gParam.sCompanyCode = COMPANYCODE;
                    gParam.sCycle = CYCLE;

                    nsp.gParam = gParam;

                    nsp.ProcessNSP_2022Sep();

                }

                oOT.RELOADBASIC = true;
                oOT.SCRIPT_RUN = SCRIPT_RUN;
                oOT.TRIAL_RUN = TRIAL_RUN;
                oOT.BATCH_GROUP = BatchCode;

                // Reasserts that oCom uses oDLL's open transaction before oOT gets it.
                oCom.TRANSACTIONS = oDLL.TRANSACTIONS;

                oOT.Com = oCom;
                oOT.COMPANYOTTABLE = PerformanceTable;
                oOT.lib = oLib;

                oOT.PROFILECODE = PROFILECODE;
                oOT.PAY_GROUP = EMP_PAY_GROUP;
                oOT.TERMINATION_DATE = TERMINATION_DATE;
                oOT.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                oOT.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                oOT.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                oOT.PAY_TYPE = PAY_TYPE;
                oOT.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                oOT.HIRED_DATE = HIRED_DATE;
                oOT.CLASSIFICATION_CODE = CLASSIFICATION_CODE;
                oOT.SERVICE_POINT = SERVICE_POINT;
                oOT.POINT_AMT = POINT_AMT;
                oOT.COMPANYCODE = COMPANYCODE;
                oOT.PROFILECODE = PROFILECODE;
                oOT.DEPARTMENT = strDepartment;
                oOT.COSTCENTER = strCostCenter;
                oOT.FCURR_CODE = FCURR_CODE;
                oOT.CATEGORY = strCategory;

                // The profile's OT ceiling values are passed with the CS_ prefix that oOT expects.
                oOT.CS_CODE1 = CODE1.Trim();
                oOT.CS_OT_CEILING_MAX = OT_CEILING_MAX;
                oOT.CS_OT_CEILING_MIN = OT_CEILING_MIN;
                oOT.CS_OT_CEILING_BASIC = OT_CEILING_BASIC;

                //PRO-RATE
                oOT.PERIODSTARTDATE = oCom.PERIODSTARTDATE;
                oOT.PERIODMIDDATE = oCom.PERIODMIDDATE;
                oOT.PERIODENDDATE = oCom.PERIODENDDATE;

                oOT.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;// added on 20.11.2017 for cpf contribution rate 76 above
                oOT.ISMONTHLYSTAFF = oIn.ISMONTHLYSTAFF;

                oOT.COUNTRY = COUNTRY;
                // Runs the overtime calculation for mode "C" with all the settings above.
                oOT.CalPreOT("C");

                // The same transfer-claim rule as the basic-salary step applies here, so no BASIC
                // wage row is rewritten for those cycles.
                if ((CYCLE == "1" || CYCLE == "2") && oDLL.TransferClaim == "1") // Trx claims
                {
                }
                else
                {
                    // Loads the stored BASIC wage row for this employee with the trial key fixed
                    // to 'F', whatever the run mode.
                    hyUpdate.LoadByKey(PERIOD, CYCLE, EMP_CODE, "BASIC", "WAGES", 'F');

                    // Salaried employees get the BASIC row rewritten only when the session does
                    // not hide wages. The rewrite also needs an existing row.
                    if (oEmp != null && !string.IsNullOrEmpty(oEmp.PAY_TYPE) && oEmp.PAY_TYPE.Substring(0, 1) == "S")
                    {
                        // skip wage when wages are hidden
                        if ((EPayrollToken)Session["EPayrollToken"] != null && ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde == "Y")
                        {
                        }
                        else if (hyUpdate != null && hyUpdate.RowCount > 0)
                        {
                            hyUpdate.Rewind();


                            // Under the weekly customisation, a positive BASIC row numbered 116
                            // supplies A1 and the quantity from its own amount and frequency. A
                            // positive BASIC row with any other number only clears
                            // oDLL.Is_Found_Basic.
                            if (EPayrollSession.Weekly_Payroll_Custom == "1")
                            {
                                if (hyUpdate.AMT_EE > 0 && hyUpdate.PAYCODE.Trim() == "BASIC")
                                {
                                    if (hyUpdate.NO == 116)
                                    {
                                        oDLL.Is_Found_Basic = true;
                                        A1 = hyUpdate.AMT_EE;
                                        HRSWORKPERMONTH = hyUpdate.FREQUENCY;
                                    }
                                    else
                                    {
                                        oDLL.Is_Found_Basic = false;
                                    }
                                }
                            }

                            // Rewrites the existing row with A1 as the employee amount. Every
                            // other column, including the employer amount, the currency codes and
                            // the rates, is carried over from the loaded row, with the trial flag
                            // false.
                            oCom.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", hyUpdate.NO,
                                    A1, hyUpdate.AMT_ER, hyUpdate.DEPARTMENT, hyUpdate.COSTCENTER, hyUpdate.CATEGORY, hyUpdate.COMPANY,
                                    EMPLOYER_CPF_REF, hyUpdate.CPFTYPE, hyUpdate.SCURR_CODE, hyUpdate.FCURR_CODE, hyUpdate.EXCHANGE_RATE, hyUpdate.FAMOUNT_EE, hyUpdate.FAMOUNT_ER,
                                    hyUpdate.RATE, hyUpdate.FACTOR, hyUpdate.OT_TYPE, hyUpdate.DESCR, hyUpdate.DAY, hyUpdate.HOUR, hyUpdate.HOURLYRATE, hyUpdate.DAILYRATE, hyUpdate.DAILYAMT, hyUpdate.HOURLYAMT, hyUpdate.CV_AMT_EE, hyUpdate.CV_AMT_ER, HRSWORKPERMONTH, false, BatchCode);

                        }
                    }

                    else if (hyUpdate != null && hyUpdate.RowCount > 0)
                    {
                        // For non-salaried pay types, the row is rewritten the same way without
                        // the hidden-wage check.
                        hyUpdate.Rewind();


                        if (EPayrollSession.Weekly_Payroll_Custom == "1")
                        {
                            if (hyUpdate.AMT_EE > 0 && hyUpdate.PAYCODE.Trim() == "BASIC")
                            {
                                if (hyUpdate.NO == 116)
                                {
                                    oDLL.Is_Found_Basic = true;
                                    A1 = hyUpdate.AMT_EE;
                                    HRSWORKPERMONTH = hyUpdate.FREQUENCY;
                                }
                                else
                                {
                                    oDLL.Is_Found_Basic = false;
                                }
                            }
                        }

                        oCom.UpdateWages(PERIOD, CYCLE, EMP_CODE, "BASIC", hyUpdate.NO,
                                A1, hyUpdate.AMT_ER, hyUpdate.DEPARTMENT, hyUpdate.COSTCENTER, hyUpdate.CATEGORY, hyUpdate.COMPANY,
                                EMPLOYER_CPF_REF, hyUpdate.CPFTYPE, hyUpdate.SCURR_CODE, hyUpdate.FCURR_CODE, hyUpdate.EXCHANGE_RATE, hyUpdate.FAMOUNT_EE, hyUpdate.FAMOUNT_ER,
                                hyUpdate.RATE, hyUpdate.FACTOR, hyUpdate.OT_TYPE, hyUpdate.DESCR, hyUpdate.DAY, hyUpdate.HOUR, hyUpdate.HOURLYRATE, hyUpdate.DAILYRATE, hyUpdate.DAILYAMT, hyUpdate.HOURLYAMT, hyUpdate.CV_AMT_EE, hyUpdate.CV_AMT_ER, HRSWORKPERMONTH, false, BatchCode);

                    }
                }

                // Everything written since BeginTransaction is committed together. PAYROLL_MAIN
                // processing afterwards works on the committed data.
                oDLL.TRANSACTIONS.Commit();

                // oDLL's run settings are applied again before processing. CTYPE is reset here and
                // may be replaced by the cycle check below.
                oDLL.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom; // Weekly Payroll Enable
                oDLL.RELOADBASIC = true;
                oDLL.RECALC = false;

                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    oDLL.CTYPE = "CASUAL";
                    if (isFullCasualPayroll)
                    {
                        oDLL.FULL_CASUAL_PAYROLL = true;
                    }
                }
                else
                {
                    oDLL.CTYPE = "";
                }
                oDLL.TRIAL_RUN = TRIAL_RUN;
                oDLL.BATCH_GROUP = BatchCode;
                oDLL.COUNTRY = COUNTRY;

                oDLL.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
                oDLL.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
                oDLL.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                oDLL.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                oDLL.LoginCompany = Lorrerex.WebUtil.LoginSession.Company;
                oDLL.DeptMapField = Lorrerex.WebUtil.LoginSession.DeptMapField;

                // Cycle "B" runs bonus processing, as "BONUSTRIAL" in trial mode and "BONUS"
                // otherwise. Cycle "S" runs Process as "SPECIAL". Any other cycle runs Process
                // with the CTYPE set just above.
                if (CYCLE.Trim() == "B" && isTrial == 'T')
                {
                    oDLL.CTYPE = "BONUSTRIAL";
                    oDLL.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    oDLL.CTYPE = "BONUS";
                    oDLL.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    oDLL.CTYPE = "SPECIAL";
                    oDLL.Process(EMP_CODE);
                }
                else
                    oDLL.Process(EMP_CODE);

                // The check uses oDLL's own SCRIPT_RUN and the raw hidden batch code, not the
                // local BatchCode. The RunObj database is opened and closed around it.
                if (oDLL.SCRIPT_RUN)
                {
                    RunObj.OpenDB();

                    if (RunObj.IsFormulaRunEmployee(EMP_CODE, PERIOD, CYCLE, hfBatchCode.Value, true, false))
                        SCRIPT_EMP_RUN = true;
                    else
                        SCRIPT_EMP_RUN = false;

                    RunObj.CloseDB();
                }

                // When formulas apply to this employee, the same cycle-based processing runs a
                // second time.
                if (oDLL.SCRIPT_RUN && SCRIPT_EMP_RUN)
                {
                    if (CYCLE.Trim() == "B" && isTrial == 'T')
                    {
                        oDLL.CTYPE = "BONUSTRIAL";
                        oDLL.ProcessBonus(EMP_CODE);
                    }
                    else if (CYCLE.Trim() == "B")
                    {
                        oDLL.CTYPE = "BONUS";
                        oDLL.ProcessBonus(EMP_CODE);
                    }
                    else if (CYCLE.Trim() == "S")
                    {
                        oDLL.CTYPE = "SPECIAL";
                        oDLL.Process(EMP_CODE);
                    }
                    else
                        oDLL.Process(EMP_CODE);
                }

                // Returned to the caller through the ref parameter after processing completes.
                BankNotTallyMessage = oDLL.BankAmountNotTally;

            }
            catch (Exception e)
            {
                // On failure, the pay-record view is reloaded and the hidden row id cleared, then
                // the connection is closed before the exception is rethrown.
                LoadModifyPayRecordByEmpNo();
                hidden_input_autoId.Value = "";

                oDLL.CONNECTIONS.Close();
                throw e;
            }
        }

        // Runs for every employee that reaches this point, including those skipped by the
        // CheckTerm condition, so the page always shows the current pay records.
        LoadModifyPayRecordByEmpNo();
        hidden_input_autoId.Value = "";

        oDLL = null;
    }

}
}
