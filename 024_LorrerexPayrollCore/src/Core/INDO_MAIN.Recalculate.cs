/*
 * Recalculates one employee's pay for the current period and cycle inside the caller's open
 * connection and transaction. It loads the employee's profile row and builds one calculator object
 * per pay component. It copies profile and company settings into each calculator, then makes sure
 * a basic-salary header exists. The calculators then run in a fixed order: gross rate, rest day,
 * shift, OT and leaves, then the statutory computation in Cpf, and last the special, bonus,
 * advance or fixed-allowance step chosen by _CTYPE. Totals pass between steps through shared
 * fields on this partial class, such as the wage accumulators and the NTOTAL_* values, so the
 * order of calls matters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Returns early with nothing computed when no header exists and CHECKTERM is not "C", or
        /// when a bonus run yields a zero bonus; otherwise it writes pay transactions through the
        /// calculators and the shared transaction.
        /// </summary>
        public void RecalculateCurrentEmployee(string EMP_NO)
        {
            DbConnect oDB = new DbConnect();
            DataTable dtbEmp_Profile = new DataTable();
            DataTable dtbOTTable = new DataTable();

            DataRow rowprofile;

            // The named parameters serve both queries below. YEAR is the first four characters of
            // PERIOD, so "202403" gives "2024". PERIOD must be at least four characters long or
            // Substring throws. PROFILECODE is added to this same dictionary later.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("EMPCODE", EMP_NO.Trim());
            parameters.Add("YEAR", this.PERIOD.Substring(0, 4));
            parameters.Add("PERIOD", this.PERIOD.Trim());
            parameters.Add("CYCLE", this.CYCLE.Trim());

            //initialized emp code
            _EMPCODE = EMP_NO;
            _CUSTOMID1 = "";
            // oDB uses the caller's connection and transaction, so its reads see rows written
            // earlier in the same transaction.
            oDB.dbConn = CONNECTIONS;
            oDB.dbTrans = TRANSACTIONS;
            oDB.DbSource = 1;
            // definition file declaration
            #region Definition file

            oDB.FillTable("SELECT (SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE = (SELECT CODE FROM FORMULACODE WHERE CODE=ALLOWNCE.ALLOW_CODE) AND FORMULA_CODE IS NOT NULL AND [YEAR]=" + oDB.GetParamSyntax() + "YEAR AND ALLOW_CODE IN (SELECT DISTINCT PAYCODE FROM " + tablename + " WHERE EMPCODE=EMPLOYEE.EMP_NO AND PERIOD=" + oDB.GetParamSyntax() + "PERIOD AND CYCLE=" + oDB.GetParamSyntax() + "CYCLE)) SCRIPT_COUNT, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.RENEWAL,EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.IS_CHG_FUND FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO=" + oDB.GetParamSyntax() + "EMPCODE; ", true, ref dtbEmp_Profile, parameters);

            // If EMP_NO matches no EMPLOYEE row, Rows[0] throws, so the caller must pass an
            // existing employee code.
            rowprofile = dtbEmp_Profile.Rows[0];
            #endregion

            #region Declaration of Assign Object
            // ohtrxcheck is used twice: first to test whether a pay header exists for this run,
            // then, after clearing, to read the BASIC amount.
            _HTRX ohtrxcheck = new _HTRX(CONNECTIONS, TRANSACTIONS);
            _EMPLOYEE oEMP = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            _EMP_PROS oEMPPROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);

            PROCESSTYPE = "0";

            //start
            oEMP.COUNTRY = COUNTRY;
            // Every calculator is built for the same employee, period, cycle, connection and
            // transaction. INITIALIZATIONS and COMPUTATIONS take CYCLE before PERIOD, and
            // INDO_COMPUTATION takes PERIOD first, so argument order differs per constructor.
            Init = new INITIALIZATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
            Validation = new VALIDATIONS(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            Basic = new BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            Fixed = new FIXEDALLOWANCE(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            OT = new OVERTIME(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            AllLeaves = new LEAVES(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            ProAllow = new PRORATEDALLOWANCE(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            Cpf = new INDO_COMPUTATION(PERIOD, CYCLE, EMPCODE, CONNECTIONS, TRANSACTIONS);
            GRP = new GROSSRATEPAY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            Bonus_Special = new BONUS_SPECIAL(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            Restday = new RESTDAY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            Shift = new SHIFT(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
            
            lib = new Lorrerex.PayrollCore.Lib.Library();
            #endregion

            #region Assignment of values from DataRow rowprofile

            // Runs before the property copies below, so those copies see whatever it sets from the
            // profile row.
            StoreProfileParams(rowprofile);

            #endregion

            // Com is configured here and later handed to Init and OT, so these settings reach both
            // through one shared instance.
            Com.HIRE_TERMINATE_PRORATE = _HIRE_TERMINATE_PRORATE;
            Com.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
            Com.CODE5 = CODE5;
            Com.CODE6 = CODE6;
            Com.PROFILECODE = PROFILECODE;
            Com.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;

            #region Assignment of values

            // Each calculator gets its own copy of the profile attributes it reads. A new
            // attribute has to be set here on every calculator that uses it; setting it on one
            // does not reach the others.
            Init.PAY_GROUP = PAY_GROUP;
            Init.TERMINATION_DATE = TERMINATION_DATE;
            Init.HIRED_DATE = HIRED_DATE;
            Init.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
            Init.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
            Init.PAY_TYPE = PAY_TYPE;
            Init.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            Init.IS_SEMI_MTH = IS_SEMI_MTH;
            Init.DOB = DOB;
            Init.MID_MTH_AMT = MID_MTH_AMT;
            Init.MID_MTH_PERCENT = MID_MTH_PERCENT;
            Init.HRS_WORK_PERYEAR = HRS_WORK_PERYEAR;
            Init.DAY_WORK_PERWEEK = DAY_WORK_PERWEEK;
            Init.FUND_INITIAL = FUND_INITIAL;
            Init.IS_CP22A_OLD = IS_CP22A_OLD;
            Init.FCURR_CODE = FCURR_CODE;
            Init.PROFILECODE = PROFILECODE;
            Init.Com = Com;
            Init.lib = lib;

            Validation.PAY_GROUP = PAY_GROUP;
            Validation.TERMINATION_DATE = TERMINATION_DATE;
            Validation.HIRED_DATE = HIRED_DATE;
            Validation.IS_SEMI_MTH = IS_SEMI_MTH;
            Validation.PAY_TYPE = PAY_TYPE;
            Validation.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            Validation.HRSWORKPERYEAR = HRS_WORK_PERYEAR;

            Basic.PAY_GROUP = PAY_GROUP;
            Basic.TERMINATION_DATE = TERMINATION_DATE;
            Basic.HIRED_DATE = HIRED_DATE;
            Basic.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
            Basic.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
            Basic.PAY_TYPE = PAY_TYPE;
            Basic.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            Basic.DOB = DOB;
            Basic.MID_MTH_AMT = MID_MTH_AMT;
            Basic.MID_MTH_PERCENT = MID_MTH_PERCENT;
            Basic.COMPANYCODE = COMPANYCODE;
            Basic.DEPT = DEPARTMENT;
            Basic.COSTCENTER = COSTCENTER;
            Basic.CATEG = CATEGORY;
            Basic.COMPANY = COMPANY;
            Basic.EmpServDepartment = _DEPARTMENT;
            Basic.EmpservCostCenter = _COSTCENTER;
            Basic.EmpservCompany = _COMPANY;
            Basic.EmpservGradeCode = _GRADE_CODE;
            Basic.EmpservCategory = _CATEGORY;
            Basic.PROFILECODE = PROFILECODE;
            Basic.MVC = MVC;
            Basic.IS_HIRE_TRMT_PRORATE = IS_HIRE_TRMT_PRORATE;
            Basic.HIRE_TRMT_FLATDAY = HIRE_TRMT_FLATDAY;
            Basic.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;
            Basic.SUBJECT_NPL = SUBJECT_NPL;
            Basic.DAYS_PER_USER = DAYS_PER_USER;

            Fixed.PAY_GROUP = PAY_GROUP;
            Fixed.TERMINATION_DATE = TERMINATION_DATE;
            Fixed.SERVICE_POINT = SERVICE_POINT;
            Fixed.SERVICE_CODE = SERVICE_CODE;
            Fixed.SVS_PERIOD = SVS_PERIOD;
            Fixed.POINT_AMT = POINT_AMT;
            Fixed.SVS_PERCENT = SVS_PERCENT;
            Fixed.NK_NO = NK_NO;
            Fixed.RFUND_CODE1 = RFUND_CODE1;
            Fixed.RFUND_CODE2 = RFUND_CODE2;
            Fixed.COMPANYCODE = COMPANYCODE;
            Fixed.COMPANY = COMPANY;
            Fixed.PROFILECODE = PROFILECODE;
            Fixed.AUDIT = AUDIT;

            OT.PAY_GROUP = PAY_GROUP;
            OT.TERMINATION_DATE = TERMINATION_DATE;
            OT.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            OT.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
            OT.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
            OT.PAY_TYPE = PAY_TYPE;
            OT.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            OT.HIRED_DATE = HIRED_DATE;
            OT.CLASSIFICATION_CODE = CLASSIFICATION_CODE;
            OT.SERVICE_POINT = SERVICE_POINT;
            OT.POINT_AMT = POINT_AMT;
            OT.COMPANYCODE = COMPANYCODE;
            OT.PROFILECODE = PROFILECODE;
            // The OT ceiling settings given to OT here are also given to GRP below, so both
            // calculators apply the same ceiling values.
            OT.CS_CODE1 = CODE1.Trim(); // new
            OT.CS_OT_CEILING_MAX = OT_CEILING_MAX; // new
            OT.CS_OT_CEILING_MIN = OT_CEILING_MIN; // new
            OT.CS_OT_CEILING_BASIC = OT_CEILING_BASIC; // new

            AllLeaves.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE.Trim();
            AllLeaves.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
            AllLeaves.COMPANYCODE = COMPANYCODE;
            AllLeaves.PROFILECODE = PROFILECODE;
            AllLeaves.CODE6 = CODE6; //new
            AllLeaves.PREMIUM = PREMIUM; //new
            AllLeaves.DEPARTMENT = DEPARTMENT;
            AllLeaves.CATEGORY = CATEGORY;
            AllLeaves.COSTCENTER = COSTCENTER;
            AllLeaves.FCURR_CODE = FCURR_CODE;

            ProAllow.PAY_GROUP = PAY_GROUP;
            ProAllow.TERMINATION_DATE = TERMINATION_DATE;
            ProAllow.HIRED_DATE = HIRED_DATE;
            ProAllow.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
            ProAllow.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
            ProAllow.PAY_TYPE = PAY_TYPE;
            ProAllow.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            ProAllow.DOB = DOB;
            ProAllow.MID_MTH_AMT = MID_MTH_AMT;
            ProAllow.MID_MTH_PERCENT = MID_MTH_PERCENT;
            ProAllow.SERVICE_CODE = SERVICE_CODE; // new
            ProAllow.COMPANYCODE = COMPANYCODE;
            ProAllow.PROFILECODE = PROFILECODE;
            ProAllow.CP38_CODE = this._CP38_CODE.Trim();
            ProAllow.HIRE_TERMINATE_PRORATE = this._HIRE_TERMINATE_PRORATE.Trim();
            ProAllow.PRORATE_ALLW_FMLR = this._PRORATE_ALLW_FMLR.Trim();

            // Cpf.IS_SEMI_MTH receives the ISSEMIMONTHLYSTAFF value, not the raw IS_SEMI_MTH
            // string that Init, Validation and GRP receive.
            Cpf.IS_SEMI_MTH = ISSEMIMONTHLYSTAFF;
            Cpf.FUND_LEVY = FUND_LEVY;
            Cpf.PR_APPROVE_DATE = PR_APPROVE_DATE;
            Cpf.HIRE_DATE = HIRED_DATE;
            Cpf.TERMINATION_DATE = TERMINATION_DATE;
            Cpf.EMPNAME = EMPNAME;
            Cpf.DOB = DOB;
            Cpf.VOLNTRY_DESC = VOLNTRY_DESC.Trim();
            Cpf.EE_VOLNTRY_FUND = EE_VOLNTRY_FUND;
            Cpf.ER_VOLNTRY_FUND = ER_VOLNTRY_FUND;
            Cpf.FUND_CLASS = FUND_CLASS;
            Cpf.NK_NO = NK_NO;
            Cpf.RFUND_CODE1 = RFUND_CODE1;
            Cpf.RFUND_CODE2 = RFUND_CODE2;
            Cpf.EMP_PASS_EXPIRY = EMP_PASS_EXPIRY;
            Cpf.EMP_PASS_CANCEL = EMP_PASS_CANCEL;
            Cpf.EMP_PASS_ISSUE_DATE = EMP_PASS_ISSUE_DATE;
            Cpf.PR_APPROVE_DATE = PR_APPROVE_DATE;
            Cpf.FCURR_CODE = FCURR_CODE;
            Cpf.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Cpf.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            Cpf.COMPANYCODE = COMPANYCODE.Trim();
            Cpf.DEPARTMENT = DEPARTMENT.Trim();
            Cpf.COSTCENTER = COSTCENTER.Trim();
            Cpf.CATEGORY = CATEGORY.Trim();
            Cpf.PROFILECODE = PROFILECODE.Trim();
            Cpf.COMPANY = COMPANY.Trim();
            Cpf.SDFCEILING_AMOUNT = SDFCEILING_AMOUNT;
            Cpf.SDFCEILING_PERCENT = SDFCEILING_PERCENT;
            Cpf.SDFMIN_AMOUNT = SDFMIN_AMOUNT;
            Cpf.DEDUCT_MID_CPF = DEDUCT_MID_CPF.Trim();
            Cpf.ISINCPREFIXS = ISINCPREFIXS.Trim();
            Cpf.CODE4 = CODE4.Trim();
            Cpf.CODE2 = CODE2.Trim();
            Cpf.OEA_IRA = OEA_IRA.Trim();
            Cpf.MSOMAX = MSOMAX;
            Cpf.MSOADDMAX = MSOADDMAX;
            Cpf.CP38_CODE = CP38_CODE.Trim();
            Cpf.ADD_FUND = ADD_FUND.Trim();
            Cpf.IS_FIX_GRP = IS_FIX_GRP.Trim();
            Cpf.SHF_AVG_MTH = SHF_AVG_MTH;
            Cpf.CODE5 = CODE5;
            Cpf.REASON_TERMINATE_CODE = REASON_TERMINATE_CODE;

            GRP.PAY_GROUP = PAY_GROUP.Trim();
            GRP.TERMINATION_DATE = TERMINATION_DATE;
            GRP.HIRED_DATE = HIRED_DATE;
            GRP.IS_SEMI_MTH = IS_SEMI_MTH.Trim();
            GRP.PAY_TYPE = PAY_TYPE.Trim();
            // True only when the trimmed flag is exactly "T"; "t", "Y" or an empty string all give
            // false.
            GRP.ISSEMIMONTHLYSTAFF = (IS_SEMI_MTH.Trim() == "T");
            GRP.HRSWORKPERYEAR = HRS_WORK_PERYEAR;
            GRP.SERVICE_CODE = SERVICE_CODE.Trim();
            GRP.TOTAL_SERVAMT = TOTAL_SERVAMT;
            GRP.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
            GRP.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE.Trim();
            GRP.CLASSIFICATION_CODE = CLASSIFICATION_CODE.Trim();
            GRP.SERVICE_POINT = SERVICE_POINT;
            GRP.POINT_AMT = POINT_AMT;
            GRP.COMPANYCODE = COMPANYCODE.Trim();
            GRP.PROFILECODE = PROFILECODE.Trim();
            GRP.SHF_AVG_MTH = SHF_AVG_MTH;
            GRP.CODE1 = CODE1.Trim();
            GRP.OT_CEILING_BASIC = OT_CEILING_BASIC.Trim();
            GRP.OT_CEILING_MAX = OT_CEILING_MAX;
            GRP.OT_CEILING_MIN = OT_CEILING_MIN;

            // The SDF ceiling percent, ceiling amount and minimum are passed to GRP under shorter
            // names; Cpf receives the same three values under their original names.
            GRP.SDF = SDFCEILING_PERCENT;
            GRP.SDF_MAX = SDFCEILING_AMOUNT;
            GRP.SDF_MIN = SDFMIN_AMOUNT;

            #endregion


            // PROFILECODE is added only after GetGlobalPayTrx_var. Dictionary.Add throws if the
            // key already exists, so this dictionary must not already hold PROFILECODE.
            GetGlobalPayTrx_var(rowprofile);
            parameters.Add("PROFILECODE", PROFILECODE);

            //CompanyOTTable
            oDB.FillTable("SELECT * FROM PPARA_OT WHERE PROFILECODE=" + oDB.GetParamSyntax() + "PROFILECODE;", true, ref dtbOTTable, parameters);
            COMPANYOTTABLE = dtbOTTable;
            OT.COMPANYOTTABLE = COMPANYOTTABLE;
            GRP.COMPANYOTTABLE = COMPANYOTTABLE;

            // For non-OTCAPPING customers with a positive OT hour ceiling, ComputeOTMax runs here
            // and ComputeOTAllowance runs later. With CUSTOMID1 "OTCAPPING", ComputeOTMax is
            // deferred to the cycle block and followed by ComputeOTDEDUCT after OT generation.
            if (CUSTOMID1 != "OTCAPPING")
            {
                if (_OT_HRS_CEILING > 0)
                    ComputeOTMax();
            }

            // When no header exists for this period, cycle, employee and TRIAL_RAN, one is built
            // only if CHECKTERM is "C". Any other value returns at once with no pay computed.
            if (!ohtrxcheck.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                if (CHECKTERM == "C")
                {
                    // Loads basic pay, updates the basic headers, then generates fixed pay
                    // transactions using the status from GetEmployeeStatus, in that order.
                    GetEmployeeBasic(_RELOADBASIC);
                    UpdateBasicHeaders();
                    Fixed.GeneratePayTransaction(_CTYPE, GetEmployeeStatus());

                    // insert service point
                    Fixed.InsertServicePoint(true);

                    // generate basic salary even without at least one allowance or deduction
                    if (this._PAY_TYPE.Length >= 1)
                    {
                        // The Length check keeps Substring from throwing on an empty PAY_TYPE.
                        // Only types starting with "S", for example "SM", refresh the BASIC line.
                        if (_PAY_TYPE.Substring(0, 1) == "S")
                        {

                            // Only an existing BASIC detail row is updated here; if LoadByKey
                            // finds none, nothing is inserted.
                            _P_HTRX dbc_p_htrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                            if (dbc_p_htrx.LoadByKey(ohtrxcheck.PERIOD, ohtrxcheck.CYCLE, ohtrxcheck.EMPCODE, "BASIC", TRIAL_RAN))
                            {
                                // The employee amount becomes the basic salary from Basic rounded
                                // to two places, and FREQUENCY becomes the days worked per month
                                // computed by Init.
                                dbc_p_htrx.AMT_EE = lib.FltRound(Basic.MODIFYBASESALARY, 2);

                                dbc_p_htrx.FREQUENCY = this.Init.DAYSWORKPERMONTH;
                                dbc_p_htrx.ID = dbc_p_htrx.ID;
                                dbc_p_htrx.PERIOD = dbc_p_htrx.PERIOD;
                                dbc_p_htrx.CYCLE = dbc_p_htrx.CYCLE;
                                dbc_p_htrx.EMPCODE = dbc_p_htrx.EMPCODE;
                                dbc_p_htrx.NO = dbc_p_htrx.NO;
                                dbc_p_htrx.PAYCODE = dbc_p_htrx.PAYCODE;
                                dbc_p_htrx.SCURR_CODE = dbc_p_htrx.SCURR_CODE;
                                dbc_p_htrx.AMT_ER = dbc_p_htrx.AMT_ER;
                                dbc_p_htrx.DEPARTMENT = dbc_p_htrx.DEPARTMENT;
                                dbc_p_htrx.COSTCENTER = dbc_p_htrx.COSTCENTER;
                                dbc_p_htrx.CATEGORY = dbc_p_htrx.CATEGORY;
                                dbc_p_htrx.COMPANY = dbc_p_htrx.COMPANY;
                                // CPFREFERENCE and BATCH_GROUP take this run's values; every other
                                // column is written back with the value just loaded.
                                dbc_p_htrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                dbc_p_htrx.CPFTYPE = dbc_p_htrx.CPFTYPE;
                                dbc_p_htrx.FCURR_CODE = dbc_p_htrx.FCURR_CODE;
                                dbc_p_htrx.EXCHANGE_RATE = dbc_p_htrx.EXCHANGE_RATE;
                                dbc_p_htrx.FAMOUNT_EE = dbc_p_htrx.FAMOUNT_EE;
                                dbc_p_htrx.FAMOUNT_ER = dbc_p_htrx.FAMOUNT_ER;
                                dbc_p_htrx.RATE = dbc_p_htrx.RATE;
                                dbc_p_htrx.FACTOR = dbc_p_htrx.FACTOR;
                                dbc_p_htrx.OT_TYPE = dbc_p_htrx.OT_TYPE;
                                dbc_p_htrx.DESCR = dbc_p_htrx.DESCR;
                                dbc_p_htrx.DAY = dbc_p_htrx.DAY;
                                dbc_p_htrx.HOUR = dbc_p_htrx.HOUR;
                                dbc_p_htrx.HOURLYRATE = dbc_p_htrx.HOURLYRATE;
                                dbc_p_htrx.HOURLYAMT = dbc_p_htrx.HOURLYAMT;
                                dbc_p_htrx.DAILYAMT = dbc_p_htrx.DAILYAMT;
                                dbc_p_htrx.DAILYRATE = dbc_p_htrx.DAILYRATE;
                                dbc_p_htrx.CV_AMT_EE = dbc_p_htrx.CV_AMT_EE;
                                dbc_p_htrx.CV_AMT_ER = dbc_p_htrx.CV_AMT_ER;
                                dbc_p_htrx.BATCH_GROUP = _BATCH_GROUP;

                                // The boolean TRIAL_RUN is stored as the single character "T" or
                                // "F".
                                if (TRIAL_RUN)
                                    dbc_p_htrx.TRIAL_RUN = "T";
                                else
                                    dbc_p_htrx.TRIAL_RUN = "F";

                                // The match is exact and case-sensitive after trimming. For "SGD",
                                // a zero RATE becomes 1, and EXCHANGE_RATE is forced to 1 whatever
                                // it held.
                                if (this.FCURR_CODE.Trim().Equals("SGD") == true && dbc_p_htrx.RATE == 0)
                                    dbc_p_htrx.RATE = 1;

                                // sgd is at mother level, where given a rate, it should be at 1
                                if (this.FCURR_CODE.Trim().Equals("SGD") == true)
                                    dbc_p_htrx.EXCHANGE_RATE = 1;

                                // TRANSTYPE is set to "WAGES" just before Save, so the saved row
                                // always carries that type.
                                dbc_p_htrx.TRANSTYPE = "WAGES";
                                dbc_p_htrx.Save();

                            }
                        }
                    }
                }
                else
                    return;
            }

            // Clears rows left from the first lookup before ohtrxcheck is reused with a different
            // key.
            if (ohtrxcheck != null && ohtrxcheck.RowCount > 0)
                ohtrxcheck.ClearDataSet();
            // If no BASIC row exists, MODIFYBASESALARY keeps whatever value it held before this
            // call.
            if (ohtrxcheck.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                MODIFYBASESALARY = ohtrxcheck.AMT_EE;

            // The wage accumulators start from the basic amount. With MODIFYBASESALARY 3000,
            // NMSOWAGE, NCPFWAGE and NCPFORDWAGE all start at 3000, and NUNIONWAGE starts at 0.
            NUNIONWAGE = 0;
            NMSOWAGE = MODIFYBASESALARY;
            NCPFWAGE = MODIFYBASESALARY;
            NCPFORDWAGE = MODIFYBASESALARY;

            // Runs on every path that reaches here, including right after the header branch above
            // has already called it.
            GetEmployeeBasic(_RELOADBASIC);
            UpdateBasicHeaders();

            // Only cycles 1 to 5, M, E and S run the gross rate, rest day, shift, OT and leave
            // calculators. Any other cycle goes straight to CalGRPNPLOTMain("").
            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5" || CYCLE == "M" || CYCLE == "E" || CYCLE == "S")
            {
                if (_OT_HRS_CEILING > 0)
                {
                    if (CUSTOMID1 == "OTCAPPING")
                        ComputeOTMax();
                    else
                        ComputeOTAllowance();
                }

                // GRP, Restday and Shift generate with ISCPF false. The flag is set true before
                // the CalGRPNPLOTMain calls, and OT runs after it is set.
                ISCPF = false;
                GRP.SCRIPT_RUN = _SCRIPT_RUN;
                GRP.GeneratePayTransaction(_CTYPE);

                Restday.GeneratePayTransaction(_CTYPE);

                Shift.GeneratePayTransaction();
                // Keeps the shift allowance total for later use; Shift is run again in the SPECIAL
                // branch, which refreshes it.
                NTOTAL_SF = Shift.NTOTAL_SHIFTALLOWANCE;

                ISCPF = true;
                // CalGRPNPLOTMain runs twice around OT: with "" before OT transactions exist, and
                // with "OTNPL" after them.
                CalGRPNPLOTMain("");

                // OT receives the OT table, the library and Com, with Com's transaction and CODE5
                // refreshed, before it generates.
                OT.COMPANYOTTABLE = COMPANYOTTABLE;
                OT.lib = lib;
                Com.TRANSACTIONS = TRANSACTIONS;
                Com.CODE5 = CODE5;
                OT.Com = Com;

                OT.SCRIPT_RUN = _SCRIPT_RUN;
                OT.GeneratePayTransaction(_CTYPE);

                // For OTCAPPING the deduction is computed only after OT transactions have been
                // generated.
                if (CUSTOMID1 == "OTCAPPING")
                    ComputeOTDEDUCT();                    

                CalGRPNPLOTMain("OTNPL");

                // Leave transactions are generated only in cycle "E" or when EMPSTATUS is anything
                // other than "AC".
                if (CYCLE == "E" || EMPSTATUS != "AC")
                {
                    AllLeaves.GeneratePayTransaction(_CTYPE, LINK_LEAVE);
                }
                
            }
            else
            {
                // Other cycles still run the NPL/OT totals pass once, with ISCPF true.
                ISCPF = true;
                CalGRPNPLOTMain("");
            }


            // MODIFYBASESALARY and NACCUMNVC come from the Basic calculator, not from the field
            // read back from the BASIC row above.
            Cpf.NMSOWAGE = NMSOWAGE;
            Cpf.NCPFWAGE = CPFWAGE;
            Cpf.NCPFAWWAGE = CPFAWWAGE;
            Cpf.NCPFORDWAGE = CPFORDWAGE;
            Cpf.NMSOWAGE = NMSOWAGE;
            Cpf.BASESALARY = BASESALARY;
            Cpf.MODIFYBASESALARY = Basic.MODIFYBASESALARY;
            Cpf.NACCUMNVC = Basic.NACCUMNVC;

            // GetTotal runs before the Cpf* totals are read. Each total is rounded to two places
            // with midpoints away from zero, so 0.125 becomes 0.13.
            GetTotal();
            Cpf.NTOTAL_OT = Math.Round(CpfNTOTAL_OT, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_RD = Math.Round(CpfNTOTAL_RD, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_SHIFTALLOWANCE = Math.Round(CpfNTOTAL_SHIFTALLOWANCE, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_NPL = Math.Round(CpfNTOTAL_NPL, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_OT_FREQ = NTOTAL_OT_FREQ;
            Cpf.NTOTAL_RD_REQ = NTOTAL_RD_REQ;
            Cpf.NTOTAL_SHIFTALLOWANCE_FREQ = NTOTAL_SHIFTALLOWANCE_FREQ;
            Cpf.NTOTAL_NPL_FREQ = NTOTAL_NPL_FREQ;
            Cpf.NTOTAL_ABSENT_FREQ = NTOTAL_ABSENT_FREQ;
            Cpf.CODE5 = CODE5;
            Cpf.FWLCHGDATE = FWLCHGDATE;
            Cpf.FWL1TOFWL2 = FWL1TOFWL2;

            CPFSTART = DateTime.Now;
            Cpf.SCRIPT_RUN = _SCRIPT_RUN;

            // The exemption amount, the 2024-rate switch and the taxable-income rounding setting
            // must be set before GeneratePayTransaction, which runs next.
            Cpf.dExemptedAmount = this.dExemptedAmount;

            Cpf.IsUse2024Rate = this.IsUse2024Rate;
            Cpf.TaxableIncomeRoundingOff = this.TaxableIncomeRoundingOff;

            // Runs for every run type that reaches here, so the special, bonus, advance and
            // fixed-allowance steps below all run after it.
            Cpf.GeneratePayTransaction(_CTYPE);

            if ((_CTYPE == "SPECIAL") || (_CTYPE == "BONUS") || (_CTYPE == "BONUSTRIAL"))
            {
                if (_CTYPE == "SPECIAL")
                {
                    FIXALLOWSTART = DateTime.Now;
                    Fixed.BATCH_GROUP = _BATCH_GROUP; // NEED THIS VALUE FEED INTO FIXED.ALLOWANCE CLASS
                    Fixed.RELOADBASIC = _RELOADBASIC; //RUN: 0 -> 3.MONTHLY SALARY RECALCULATE BASIC AND RE-PRORATE HIRETERMINATION.
                    Fixed.SCRIPT_RUN = _SCRIPT_RUN;
                    Fixed.TRIAL_RUN = _TRIAL_RUN;

                    // Clear_AllwCode's result is kept in ISPRORATEALLOWANCE before the prorate
                    // formula is set and allowances are processed.
                    ISPRORATEALLOWANCE = Fixed.Clear_AllwCode();
                    Fixed.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;

                    try
                    {
                        // PERIOD holds the year in its first four characters and the month in the
                        // next two: "202403" gives NYEAR 2024 and NMONTH 3. A shorter or
                        // non-numeric PERIOD is rethrown with its message prefixed.
                        Fixed.NYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                        Fixed.NMONTH = Convert.ToInt32(PERIOD.Substring(4, 2));
                    }
                    catch (Exception ex) { throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:6183). " + ex.Message); }

                    Fixed.ProcessAllowance(false);
                    FIXALLOWEND = DateTime.Now;

                    // DoSpecial runs after fixed allowances are processed and before shift and
                    // rest-day generation.
                    DoSpecial();

                    SHIFTSTART = DateTime.Now;
                    Shift.BATCH_GROUP = _BATCH_GROUP;
                    Shift.SCRIPT_RUN = _SCRIPT_RUN;
                    Shift.TRIAL_RUN = _TRIAL_RUN;
                    Shift.CODE6 = _CODE6;
                    Shift.GeneratePayTransaction();
                    // CLEAR_VARIABLE is set after GeneratePayTransaction, so it affects later use
                    // of Shift, not this generation.
                    Shift.CLEAR_VARIABLE = RECALC;
                    NTOTAL_SF = Shift.NTOTAL_SHIFTALLOWANCE;
                    SHIFTEND = DateTime.Now;

                    RESTSTART = DateTime.Now;
                    Restday.NALLOWANCESUB_GRP = ALLOWANCESUBGRP;
                    Restday.BATCH_GROUP = _BATCH_GROUP;
                    Restday.SCRIPT_RUN = _SCRIPT_RUN;
                    Restday.TRIAL_RUN = _TRIAL_RUN;
                    Restday.CODE6 = _CODE6;
                    Restday.GeneratePayTransaction(_CTYPE);

                    // The rest-day total is added after Cpf has already run. With NTOTAL_RD 150,
                    // CPFWAGE, CPFORDWAGE and NCPFORDWAGE each grow by 150.
                    NTOTAL_RD = Restday.NTOTAL_RD;

                    CPFWAGE += NTOTAL_RD;
                    CPFORDWAGE += NTOTAL_RD;
                    NCPFORDWAGE += NTOTAL_RD;
                    RESTEND = DateTime.Now;
                }

                else if ((_CTYPE == "BONUS") || (_CTYPE == "BONUSTRIAL"))
                {
                    // The zero-pay exclusion setting is passed on before DoBonus. When the bonus
                    // comes out zero, the method returns and the bonus fields below keep their
                    // earlier values.
                    Bonus_Special.CHECK_EXCLUDE_ZEROPAY = CHECK_EXCLUDE_ZEROPAY;
                    DoBonus();
                    IsBonusIsZeroAmount = Bonus_Special.IsBonusIsZeroAmount;
                    if (IsBonusIsZeroAmount)
                        return;

                    // Copies the bonus results from Bonus_Special into this object's fields for
                    // use after this method returns.
                    BONUS_FACTOR = Bonus_Special.BONUSFACTOR;
                    NSERVICEDAY = Bonus_Special.NSERVICEDAY;
                    _MTH_DAY = Bonus_Special.MTH_DAY;
                    VARBONUS1 = Bonus_Special.VARBONUS1;
                    VARBONUS2 = Bonus_Special.VARBONUS2;
                    NBONUSWAGE = Bonus_Special.NBONUSWAGE;
                    BONUSRUNDATE = Bonus_Special.BONUSRUNDATE;
                    _NBONUS = Bonus_Special.WAGE;
                    _BONUS_HRSWRKPERDAY = Bonus_Special.NHOURFACTOR;

                    _MAIN_CODE = Bonus_Special.MAIN_CODE1;                    
                    _VARBONUS_CODE1 = Bonus_Special.VARBONUS_CODE1;
                    _VARBONUS_CODE2 = Bonus_Special.VARBONUS_CODE2;
                }
            }
            else if (CTYPE == "ADV" && !Com.LAST_PAYMENT_DATE_STATUS)
            {
                // An ADV run computes an advance claim only while Com.LAST_PAYMENT_DATE_STATUS is
                // false; otherwise it falls through to the fixed-allowance branch.
                AdvanceClaim();
            }
            else
            {
                FIXALLOWSTART = DateTime.Now;
                Fixed.BATCH_GROUP = BATCH_GROUP; // NEED THIS VALUE FEED INTO FIXED.ALLOWANCE CLASS
                Fixed.SCRIPT_RUN = _SCRIPT_RUN;
                Fixed.TRIAL_RUN = _TRIAL_RUN;
                Fixed.RELOADBASIC = _RELOADBASIC; //RUN: 0 -> 3.MONTHLY SALARY RECALCULATE BASIC AND RE-PRORATE HIRETERMINATION.
                Fixed.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;

                try
                {
                    Fixed.NYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                    Fixed.NMONTH = Convert.ToInt32(PERIOD.Substring(4, 2));
                }
                catch (Exception ex) { throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:6253). " + ex.Message); }

                // Every other run type generates fixed allowances using EMPSTATUS and times that
                // step with FIXALLOWSTART and FIXALLOWEND.
                Fixed.GeneratePayTransaction(_CTYPE, EMPSTATUS);
                FIXALLOWEND = DateTime.Now;
            }
        }
    }
}
