/*
 * Completes an imported employee's secondary payroll records using one DbConnect and the
 * ImportModule object, whose sub-objects are changed step by step so that later steps read values
 * set by earlier ones. If a stored employee row is found by employee number, blank fields are
 * filled from that row, from company or pay-group settings, or from fixed defaults. The employee
 * row and up to two addresses are then written back. Misc, employment, leave and benefit records
 * follow. For each year from a computed start year to the current or projected year, the method
 * writes cost centres, pay-group week details, a day-by-day work calendar and per-period service
 * records, and Malaysian tenants also get a default statutory pay-item row.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using DataAccess;
    using EpayrollServiceLibrary;
    using FlexCel.Core;
    using FlexCel.Pdf;
    using FlexCel.Render;
    using FlexCel.Report;
    using FlexCel.XlsAdapter;
    using Renci.SshNet;
    using Renci.SshNet.Common;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.DAL;
    using Lorrerex.Misc.Utils;
    using Lorrerex.PayrollCore.DataAccess;
    using Lorrerex.WebUtil;

    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Returns the detail-existence flag from the last year handled by the first pay-group year
        /// loop, not an overall success status; failures surface only as thrown exceptions. An
        /// autoLowerEmailAddr of 0 lowercases the home email, and seqOfName picks the name order
        /// used when the stored name is blank.
        /// </summary>
        public bool ApiImportEmployeeOthersTable(ImportModule imobj, int autoLowerEmailAddr, string seqOfName, AccessTokenDB accesstoken, DbConnect dbconn)
        {
            // eb serves both the e-pass lookup and the service-period year lookup further down.
            EmployeeBAL eb = new EmployeeBAL(dbconn);

            bool success = false;
            ImportModuleDAL dal = new ImportModuleDAL();
            ESETUP0DAL dalSetup = new ESETUP0DAL();
            Employee ee = new Employee();

            // dtExisting is reused as a scratch table for several unrelated queries: the stored
            // employee, the pay group master and the pay group detail rows.
            DataTable dtExisting = new DataTable();

            // These country values are read from the import object before any stored values are
            // copied in; countryAddr and countryEmergAddr1 feed the home and emergency address
            // records built later.
            string countryAddr = string.Empty;
            string countryEmergAddr1 = string.Empty;
            string countryEmergAddr2 = string.Empty;
            string countrySpouse = string.Empty;
            string countryOverAddr = string.Empty;

            string default_currency = string.Empty;

            bool _transaction = false;

            try
            {
                PAYGROUP_OBJ pgobj = new PAYGROUP_OBJ();

                ee.No = imobj.EE_OBJ.EMP_NO;
                ee.COUNTRY_NAME = imobj.EP_OBJ.COUNTRY;

                countryAddr = imobj.EE_OBJ.ADDR_COUNTRY;
                countryEmergAddr1 = imobj.EE_OBJ.EMG_COUNTRY;
                countryEmergAddr2 = imobj.EE_OBJ.EMG_COUNTRY2;
                countrySpouse = imobj.EE_OBJ.SPOUSE_COUNTRY;
                countryOverAddr = imobj.EE_OBJ.OVERSEA_COUNTRY;

                // Much of what follows depends on whether this lookup by EMP_NO returns a row;
                // without one, the import object keeps its incoming values and only the steps
                // after the if block run.
                dtExisting = dal.LOAD_EMPLOYEE_ALL_BY_EMPNO(imobj.EE_OBJ, dbconn);

                // The skip_nric_alphabet setting is passed on to GetFundAccNumber when the fund
                // account number is derived.
                string skip_nric_alphabet = dalSetup.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "skip_nric_alphabet" }, dbconn);

                // Tenant fallback currency: SINGAPORE gives "SGD", MALAYSIA "MYR", INDONESIA "IND"
                // and any other country "NONE"; it is used whenever FCURR_CODE turns out blank.
                if (accesstoken.Country == "SINGAPORE") default_currency = "SGD";
                else if (accesstoken.Country == "MALAYSIA") default_currency = "MYR";
                else if (accesstoken.Country == "INDONESIA") default_currency = "IND";
                else default_currency = "NONE";

                if (dtExisting.Rows.Count > 0)
                {
                    // Only the first matching row is used.
                    DataRow dr = dtExisting.Rows[0];

                    // Stored values replace the imported ones field by field; a value that is
                    // blank after trimming maps to a default, mostly "NONE", so the later writes
                    // never receive an empty code.
                    imobj.EE_OBJ.FCURR_CODE = dr["FCURR_CODE"].ToString().Trim() == string.Empty ? default_currency : dr["FCURR_CODE"].ToString().Trim();
                    imobj.EE_OBJ.PAY_GROUP = dr["PAY_GROUP"].ToString().Trim() == string.Empty ? "STD" : dr["PAY_GROUP"].ToString().Trim();
                    // ORI_HIRED_DATE falls back to HIRED_DATE, but HIRED_DATE itself is converted
                    // with no blank check, so the stored row must hold a hire date or
                    // Convert.ToDateTime throws and the import stops.
                    imobj.EE_OBJ.ORI_HIRED_DATE = dr["ORI_HIRED_DATE"].ToString().Trim() == string.Empty ? Convert.ToDateTime(dr["HIRED_DATE"]) : Convert.ToDateTime(dr["ORI_HIRED_DATE"]);
                    imobj.EE_OBJ.HIRED_DATE = Convert.ToDateTime(dr["HIRED_DATE"]);
                    imobj.EE_OBJ.EDUCATION_CODE = dr["EDUCATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["EDUCATION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.RACE_CODE = dr["RACE_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["RACE_CODE"].ToString().Trim();
                    imobj.EE_OBJ.RELIGION_CODE = dr["RELIGION_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["RELIGION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.CITIZEN_CODE = dr["CITIZEN_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["CITIZEN_CODE"].ToString().Trim();
                    imobj.EE_OBJ.NATIONAL_CODE = dr["NATIONAL_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["NATIONAL_CODE"].ToString().Trim();
                    imobj.EE_OBJ.DOBCTRY = dr["DOBCTRY"].ToString().Trim() == string.Empty ? "NONE" : dr["DOBCTRY"].ToString().Trim();
                    // A null DOB becomes default(DateTime), which then feeds the retirement-date
                    // calculation and the per-period age.
                    imobj.EE_OBJ.DOB = dr["DOB"] != DBNull.Value ? Convert.ToDateTime(dr["DOB"]) : new DateTime();
                    imobj.EE_OBJ.BLOOD_TYPE = dr["BLOOD_TYPE"].ToString().Trim() == string.Empty ? "NONE" : dr["BLOOD_TYPE"].ToString().Trim();
                    imobj.EE_OBJ.SPOKEN_1 = dr["SPOKEN_1"].ToString().Trim() == string.Empty ? "NONE" : dr["SPOKEN_1"].ToString().Trim();
                    imobj.EE_OBJ.SPOKEN_2 = dr["SPOKEN_2"].ToString().Trim() == string.Empty ? "NONE" : dr["SPOKEN_2"].ToString().Trim();
                    imobj.EE_OBJ.SPOKEN_3 = dr["SPOKEN_3"].ToString().Trim() == string.Empty ? "NONE" : dr["SPOKEN_3"].ToString().Trim();
                    imobj.EE_OBJ.WRITTEN_1 = dr["WRITTEN_1"].ToString().Trim() == string.Empty ? "NONE" : dr["WRITTEN_1"].ToString().Trim();
                    imobj.EE_OBJ.WRITTEN_2 = dr["WRITTEN_2"].ToString().Trim() == string.Empty ? "NONE" : dr["WRITTEN_2"].ToString().Trim();
                    imobj.EE_OBJ.WRITTEN_3 = dr["WRITTEN_3"].ToString().Trim() == string.Empty ? "NONE" : dr["WRITTEN_3"].ToString().Trim();
                    imobj.EE_OBJ.HOBBY_1 = dr["HOBBY_1"].ToString().Trim() == string.Empty ? "NONE" : dr["HOBBY_1"].ToString().Trim();
                    imobj.EE_OBJ.HOBBY_2 = dr["HOBBY_2"].ToString().Trim() == string.Empty ? "NONE" : dr["HOBBY_2"].ToString().Trim();
                    imobj.EE_OBJ.HOBBY_3 = dr["HOBBY_3"].ToString().Trim() == string.Empty ? "NONE" : dr["HOBBY_3"].ToString().Trim();
                    // ISLANG_SHOW is forced to "F". LASTUPDATEDATE is taken once here and later
                    // copied to the misc and employment records, so they all share one timestamp.
                    imobj.EE_OBJ.ISLANG_SHOW = "F";
                    imobj.EE_OBJ.LASTUPDATEDATE = DateTime.Now;
                    imobj.EE_OBJ.COMPANY_CODE = dr["COMPANY_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["COMPANY_CODE"].ToString().Trim();
                    // The tax account number falls back to NEW_IC when no tax number is stored.
                    if (dr["INCOME_TAX_AC_NO"].ToString().Trim() != string.Empty)
                    {
                        imobj.EE_OBJ.INCOME_TAX_AC_NO = dr["INCOME_TAX_AC_NO"].ToString().Trim();
                    }
                    else
                    {
                        imobj.EE_OBJ.INCOME_TAX_AC_NO = dr["NEW_IC"].ToString().Trim();
                    }

                    imobj.EE_OBJ.FUND_AC_NO = "";
                    // FUND_AC_NO is derived only when the tax number starts with "S" or "T" and
                    // otherwise stays empty. For example, a tax number beginning "S" goes through
                    // GetFundAccNumber, while one beginning "G" leaves "". Because the value was
                    // trimmed when it was assigned, a non-empty value has at least one character
                    // and Substring(0, 1) stays in range.
                    if (imobj.EE_OBJ.INCOME_TAX_AC_NO == string.Empty)
                    {
                        imobj.EE_OBJ.FUND_AC_NO = string.Empty;
                    }
                    else
                    {
                        if (imobj.EE_OBJ.INCOME_TAX_AC_NO.Trim().Substring(0, 1) == "S" || imobj.EE_OBJ.INCOME_TAX_AC_NO.Trim().Substring(0, 1) == "T")
                            imobj.EE_OBJ.FUND_AC_NO = EmployeeBAL.GetFundAccNumber(imobj.EE_OBJ.INCOME_TAX_AC_NO, skip_nric_alphabet);
                    }

                    // These resets give known values before the stored row is read; FUND_LEVY,
                    // RETIRE_AGE and PROBATION_PRD are overwritten again a few lines below.
                    imobj.EE_OBJ.FUND_LEVY = string.Empty;
                    imobj.EE_OBJ.RFUND_CODE1 = "NONE";
                    imobj.EE_OBJ.RFUND_CODE2 = "NONE";

                    imobj.EE_OBJ.RETIRE_AGE = 0;
                    imobj.EE_OBJ.PROBATION_PRD = "0";
                    imobj.EE_OBJ.HIRED_AGE = 0;

                    imobj.EE_OBJ.EMPLOYER_CPF_REF = dr["EMPLOYER_CPF_REF"].ToString().Trim();
                    // A blank FUND_LEVY becomes "NONE" before it is passed to GetFundCode.
                    imobj.EE_OBJ.FUND_LEVY = dr["FUND_LEVY"].ToString().Trim() == string.Empty ? "NONE" : dr["FUND_LEVY"].ToString().Trim();
                    imobj.EE_OBJ.PR_APPROVE_DATE = !string.IsNullOrEmpty(dr["PR_APPROVE_DATE"].ToString()) ? Convert.ToDateTime(dr["PR_APPROVE_DATE"]) : new DateTime();

                    string countryFund = "NONE";
                    string countryLevy = "NONE";

                    // GetFundCode fills countryFund and countryLevy by ref from nationality, PR
                    // approval date, race, religion and fund levy, starting from "NONE". Any
                    // non-blank stored RFUND_CODE1 or RFUND_CODE2 then takes precedence over the
                    // computed code.
                    this.GetFundCode(imobj.EE_OBJ.NATIONAL_CODE, imobj.EE_OBJ.PR_APPROVE_DATE, imobj.EE_OBJ.RACE_CODE,
                       imobj.EE_OBJ.RELIGION_CODE, imobj.EE_OBJ.FUND_LEVY, ref countryFund, ref countryLevy, "");

                    if (dr["RFUND_CODE1"].ToString().Trim() != string.Empty) countryFund = dr["RFUND_CODE1"].ToString().Trim();
                    if (dr["RFUND_CODE2"].ToString().Trim() != string.Empty) countryLevy = dr["RFUND_CODE2"].ToString().Trim();

                    imobj.EE_OBJ.RFUND_CODE1 = countryFund;
                    imobj.EE_OBJ.RFUND_CODE2 = countryLevy;

                    //Import Employee Statutory
                    imobj.EP_OBJ.COMPANYCODE = imobj.EE_OBJ.COMPANY_CODE;
                    // EP_OBJ now carries the company code and country used by both the statutory
                    // lookup and the company-default lookup below, so these assignments must come
                    // first.
                    imobj.EP_OBJ.COUNTRY = imobj.COUNTRY_NAME;

                    // When no employer reference is stored, the first statutory row for the
                    // company and country supplies it through TRANSVALUE; if no row matches,
                    // EMPLOYER_CPF_REF keeps the blank stored value.
                    if (dr["EMPLOYER_CPF_REF"].ToString().Trim() == string.Empty)
                    {
                        DataTable dtAssignEmplyrRef = dal.LOAD_STATUTORY_COMPANY_COUNTRY(imobj.EP_OBJ, dbconn);
                        if (dtAssignEmplyrRef != null && dtAssignEmplyrRef.Rows.Count > 0)
                        {
                            imobj.EE_OBJ.EMPLOYER_CPF_REF = dtAssignEmplyrRef.Rows[0]["TRANSVALUE"].ToString();
                        }
                        dtAssignEmplyrRef.Dispose();
                    }
                    // A blank retirement date stays default(DateTime), and that value is what
                    // triggers the computed retirement date further down.
                    imobj.EE_OBJ.RETIRE_AGE_DATE = !string.IsNullOrEmpty(dr["RETIRE_AGE_DATE"].ToString()) ? Convert.ToDateTime(dr["RETIRE_AGE_DATE"]) : new DateTime();
                    imobj.EE_OBJ.RETIRE_AGE = string.IsNullOrEmpty(dr["RETIRE_AGE"].ToString()) ? 0 : Convert.ToDecimal(dr["RETIRE_AGE"]);
                    imobj.EE_OBJ.PROBATION_PRD = string.IsNullOrEmpty(dr["PROBATION_PRD"].ToString()) ? "0" : dr["PROBATION_PRD"].ToString();

                    DataTable dtCompanyDefault = dal.LOAD_COMPANY_DEFAULT(imobj.EP_OBJ, dbconn);
                    if (dtCompanyDefault != null && dtCompanyDefault.Rows.Count > 0)
                    {
                        // Company defaults only fill retire age when it is still zero and the
                        // probation period when none is stored. Hired age is always taken from the
                        // company default when that row exists.
                        if (imobj.EE_OBJ.RETIRE_AGE == 0) imobj.EE_OBJ.RETIRE_AGE = dtCompanyDefault.Rows[0]["RETIRE_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(dtCompanyDefault.Rows[0]["RETIRE_AGE"]);
                        if (string.IsNullOrEmpty(dr["PROBATION_PRD"].ToString())) imobj.EE_OBJ.PROBATION_PRD = dtCompanyDefault.Rows[0]["PROBATION_PRD"].ToString().Trim() == "" ? "0" : dtCompanyDefault.Rows[0]["PROBATION_PRD"].ToString();

                        imobj.EE_OBJ.HIRED_AGE = dtCompanyDefault.Rows[0]["HIRED_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(dtCompanyDefault.Rows[0]["HIRED_AGE"]);
                    }

                    // The retirement date is computed from DOB and RETIRE_AGE only when it is
                    // still unset. It runs after the company-default step so that a defaulted
                    // RETIRE_AGE is the one used.
                    if (imobj.EE_OBJ.RETIRE_AGE_DATE == new DateTime()) imobj.EE_OBJ.RETIRE_AGE_DATE = this.GetRetirementDate(imobj.EE_OBJ.DOB, imobj.EE_OBJ.RETIRE_AGE);

                    // Blank BATCH_GROUP becomes "DEFAULT", and blank WP_TYPE and EP_TYPE become
                    // "NA".
                    imobj.EE_OBJ.BATCH_GROUP = dr["BATCH_GROUP"].ToString().Trim() == string.Empty ? "DEFAULT" : dr["BATCH_GROUP"].ToString().Trim();
                    imobj.EE_OBJ.WP_TYPE = dr["WP_TYPE"].ToString().Trim() == string.Empty ? "NA" : dr["WP_TYPE"].ToString().Trim();
                    imobj.EE_OBJ.EP_TYPE = dr["EP_TYPE"].ToString().Trim() == string.Empty ? "NA" : dr["EP_TYPE"].ToString().Trim();

                    // The pay group master for the import period's year supplies the formula and
                    // working-time fallbacks; a missing master stops the whole import with an
                    // exception naming the group.
                    pgobj.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                    pgobj.YEAR = Convert.ToInt32(imobj.PERIOD.Year);

                    dtExisting = new DataTable();

                    dtExisting = dal.LOAD_PG_MASTER(pgobj, dbconn);

                    if (dtExisting != null && dtExisting.Rows.Count > 0)
                    {
                        DataRow drpg = dtExisting.Rows[0];
                        pgobj.DAILYRATEFORMULA = drpg["DAILYRATEFORMULA"].ToString().Trim();
                        pgobj.NPLFORMULA = drpg["NPLFORMULA"].ToString().Trim();
                        pgobj.HOURWORKPERYEAR = drpg["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(drpg["HOURWORKPERYEAR"]) : 0;
                        pgobj.DAYWORKPERWEEK = drpg["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(drpg["DAYWORKPERWEEK"]) : 0;
                        // TOTALDAY is converted with no blank check, so the master row must hold
                        // it.
                        pgobj.TOTALDAY = Convert.ToInt16(drpg["TOTALDAY"]);

                        drpg = null;
                    }
                    else
                    {
                        throw new Exception("Paygroup [ " + pgobj.PAY_GROUP + "] not found.Please check your import file.");
                    }

                    // Employee-level rates and formulas override the pay-group values only when
                    // stored non-blank. For example, a blank HRS_WORK_PERYEAR with a master value
                    // of 2080 gives 2080.
                    imobj.EE_OBJ.DAYRATE_FMLR_CODE = dr["DAYRATE_FMLR_CODE"].ToString().Trim() == string.Empty ? pgobj.DAILYRATEFORMULA.ToString() : dr["DAYRATE_FMLR_CODE"].ToString().Trim();
                    imobj.EE_OBJ.NPLRATE_FMLR_CODE = dr["NPLRATE_FMLR_CODE"].ToString().Trim() == string.Empty ? pgobj.NPLFORMULA.ToString() : dr["NPLRATE_FMLR_CODE"].ToString().Trim();

                    imobj.EE_OBJ.HRS_WORK_PERYEAR = dr["HRS_WORK_PERYEAR"].ToString().Trim() == string.Empty ? pgobj.HOURWORKPERYEAR : Convert.ToDouble(dr["HRS_WORK_PERYEAR"]);
                    imobj.EE_OBJ.DAY_WORK_PERWEEK = dr["DAY_WORK_PERWEEK"].ToString().Trim() == string.Empty ? pgobj.DAYWORKPERWEEK : Convert.ToDouble(dr["DAY_WORK_PERWEEK"]);
                    // A blank bonus factor becomes "" for Malaysian tenants and "1" for all
                    // others.
                    imobj.EE_OBJ.BONUS_FACTOR = dr["BONUS_FACTOR"].ToString().Trim() == string.Empty ? (accesstoken.Country == "MALAYSIA" ? "" : "1") : dr["BONUS_FACTOR"].ToString().Trim();
                    imobj.EE_OBJ.IS_SEMI_MTH = dr["IS_SEMI_MTH"].ToString().Trim() == string.Empty ? "F" : dr["IS_SEMI_MTH"].ToString().Trim();
                    imobj.EE_OBJ.MID_MTH_PERCENT = dr["MID_MTH_PERCENT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dr["MID_MTH_PERCENT"].ToString().Trim());
                    // Unlike the other fields, a blank stored NOTICE_PRD keeps the incoming import
                    // value instead of a fixed default.
                    imobj.EE_OBJ.NOTICE_PRD = dr["NOTICE_PRD"].ToString().Trim() == string.Empty ? imobj.EE_OBJ.NOTICE_PRD : dr["NOTICE_PRD"].ToString().Trim();
                    imobj.EE_OBJ.NOTICE_BY = dr["NOTICE_BY"].ToString().Trim() == string.Empty ? "M" : dr["NOTICE_BY"].ToString().Trim();
                    // Blank NK_NO and FUND_CLASS become "F", while IS_CHG_FUND is copied as it
                    // stands, blank included.
                    imobj.EE_OBJ.NK_NO = dr["NK_NO"].ToString().Trim() != string.Empty ? dr["NK_NO"].ToString().Trim() : "F";
                    imobj.EE_OBJ.FUND_CLASS = dr["FUND_CLASS"].ToString().Trim() != string.Empty ? dr["FUND_CLASS"].ToString().Trim() : "F";
                    imobj.EE_OBJ.IS_CHG_FUND = dr["IS_CHG_FUND"].ToString().Trim();
                    imobj.EE_OBJ.CATEGORY_CODE = dr["CATEGORY_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["CATEGORY_CODE"].ToString().Trim();
                    imobj.EE_OBJ.OCCUPATION_CODE = dr["OCCUPATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["OCCUPATION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.DIVISION_CODE = dr["DIVISION_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["DIVISION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.SECTION_CODE = dr["SECTION_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["SECTION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.JOBLEVEL = dr["JOBLEVEL"].ToString().Trim() == string.Empty ? "NONE" : dr["JOBLEVEL"].ToString().Trim();
                    imobj.EE_OBJ.GRADE = dr["GRADE"].ToString().Trim() == string.Empty ? "NONE" : dr["GRADE"].ToString().Trim();
                    imobj.EE_OBJ.CLASSIFICATION_CODE = dr["CLASSIFICATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["CLASSIFICATION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.JOB_GRADE = dr["JOB_GRADE_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["JOB_GRADE_CODE"].ToString().Trim();
                    // A blank IC_CHECK_NO becomes "M", and a blank BASE_WAGE becomes 0.
                    imobj.EE_OBJ.IC_CHECK_NO = dr["IC_CHECK_NO"].ToString().Trim() == string.Empty ? "M" : dr["IC_CHECK_NO"].ToString().Trim();
                    imobj.EE_OBJ.BASE_WAGE = dr["BASE_WAGE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dr["BASE_WAGE"]);
                    imobj.EE_OBJ.LOCATION = "NONE";
                    imobj.EE_OBJ.BRANCH = "NONE";
                    // LOCATION and BRANCH are read from the stored row only for Malaysian tenants;
                    // every other country keeps "NONE".
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        imobj.EE_OBJ.LOCATION = dr["LOCATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["LOCATION_CODE"].ToString().Trim();
                        imobj.EE_OBJ.BRANCH = dr["BRANCH_CODE"].ToString().Trim() == string.Empty ? "NONE" : dr["BRANCH_CODE"].ToString().Trim();
                    }

                    // Blank confirmation dates become default(DateTime), which the employment step
                    // treats as unset and recomputes from the probation period.
                    imobj.ET_OBJ.CONFIRM_ON_DATE = dr["CONFIRM_ON_DATE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dr["CONFIRM_ON_DATE"]);
                    imobj.ET_OBJ.CONFIRM_DUE_DATE = dr["CONFIRM_DUE_DATE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dr["CONFIRM_DUE_DATE"]);

                    // The e-pass is fetched by employee number and country. PwdEncrypt "1"
                    // encrypts it with RijndaelEncrypt, while PwdEncrypt "2" or EncryptEpayslip
                    // uses EncryptUtil.AesEncrypt; otherwise it stays as fetched.
                    imobj.EE_OBJ.E_PASS = eb.GetEpassByEmpNo(imobj.EE_OBJ.EMP_NO, accesstoken.Country, dbconn);

                    string strInitialPass = imobj.EE_OBJ.E_PASS;
                    if (imobj.EE_OBJ.PwdEncrypt == "1")
                    {
                        RijndaelEncrypt pwd = new RijndaelEncrypt();
                        imobj.EE_OBJ.E_PASS = pwd.Encrypting(imobj.EE_OBJ.E_PASS);
                    }
                    else if (imobj.EE_OBJ.EncryptEpayslip || imobj.EE_OBJ.PwdEncrypt == "2")
                    {
                        imobj.EE_OBJ.E_PASS = EncryptUtil.AesEncrypt(imobj.EE_OBJ.E_PASS);
                    }
                    // A non-empty result shorter than 15 characters is replaced by the value read
                    // before encryption. An encryption output under that length is therefore
                    // discarded, and an unencrypted value comes out unchanged.
                    if (imobj.EE_OBJ.E_PASS != string.Empty)
                    {
                        if (imobj.EE_OBJ.E_PASS.Length < 15) imobj.EE_OBJ.E_PASS = strInitialPass;
                    }

                    // Bank id, branch and account number are copied from the stored row into
                    // BK_OBJ.
                    imobj.BK_OBJ.BANK_ID = dr["BANK_ID"].ToString().Trim();
                    imobj.BK_OBJ.BANK_BRANCH = dr["BANK_BRANCH_CODE"].ToString().Trim();
                    imobj.BK_OBJ.BANK_AC_NO = dr["BANK_AC_NO"].ToString().Trim();

                    // A name is composed only when the stored EMP_NAME is blank. isUpper records
                    // that pattern already holds text, so the next part needs a separator.
                    if (dr["EMP_NAME"].ToString().Trim() == string.Empty)
                    {
                        bool isUpper = false;
                        string pattern = string.Empty;

                        string firstName = dr["FIRSTNAME"].ToString().Trim();
                        string midName = dr["MIDDLENAME"].ToString().Trim();
                        string lastName = dr["SURNAME"].ToString().Trim();

                        // Surname-first orders: with first "A", middle "B" and surname "C", "L,FM"
                        // gives "C, A B" and "LFM" gives "C A B". Without a surname, the first
                        // name starts the text, giving "A B".
                        if (seqOfName == "LFM" || seqOfName == "L,FM")
                        {
                            if (lastName != string.Empty)
                            {
                                pattern = lastName;
                                isUpper = true;
                            }
                            if (firstName != string.Empty)
                            {
                                if (isUpper)
                                {
                                    if (seqOfName == "L,FM") pattern += ", " + firstName;
                                    else pattern += " " + firstName;
                                }
                                else pattern = firstName;
                                isUpper = true;
                            }
                            if (midName != string.Empty)
                            {
                                if (isUpper) pattern += " " + midName;
                                else pattern += midName;
                            }
                        }
                        else
                        {
                            // Any other seqOfName gives first, middle, surname, for example "A B
                            // C". Blank parts are skipped, so a surname alone gives "C" and all
                            // blanks give "".
                            if (firstName != string.Empty)
                            {
                                pattern = firstName;
                                isUpper = true;
                            }
                            if (midName != string.Empty)
                            {
                                if (isUpper) pattern += " " + midName;
                                else pattern = midName;
                                isUpper = true;
                            }
                            if (lastName != string.Empty)
                            {
                                if (isUpper) pattern += " " + lastName;
                                else pattern += lastName;
                            }
                        }
                        imobj.EE_OBJ.EMP_NAME = pattern;
                    }
                    else
                    {
                        imobj.EE_OBJ.EMP_NAME = dr["EMP_NAME"].ToString().Trim();
                    }

                    // LBS_OBJ is keyed by employee number. Blank schemes become "NONE", and blank
                    // effective dates become default(DateTime). The old leave and benefit schemes
                    // are always set to "NONE".
                    imobj.LBS_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    imobj.LBS_OBJ.LEAVE_SCHEME = dr["LEAVE_SCHEME"].ToString().Trim() == string.Empty ? "NONE" : dr["LEAVE_SCHEME"].ToString().Trim();
                    imobj.LBS_OBJ.LV_EFF_DATE = !string.IsNullOrEmpty(dr["LV_EFF_DATE"].ToString()) ? Convert.ToDateTime(dr["LV_EFF_DATE"]) : new DateTime();
                    imobj.LBS_OBJ.OLD_LV_SCHEME = "NONE";
                    imobj.LBS_OBJ.OLD_BF_SCHEME = "NONE";
                    imobj.LBS_OBJ.BENEFIT_SCHEME = dr["BENEFIT_SCHEME"].ToString().Trim() == string.Empty ? "NONE" : dr["BENEFIT_SCHEME"].ToString().Trim();
                    imobj.LBS_OBJ.BF_EFF_DATE = !string.IsNullOrEmpty(dr["BF_EFF_DATE"].ToString()) ? Convert.ToDateTime(dr["BF_EFF_DATE"]) : new DateTime();

                    imobj.EE_OBJ.LEAVE_SCHEME = imobj.LBS_OBJ.LEAVE_SCHEME;

                    // UPDATE_EMPLOYEE writes every EE_OBJ field set above in one call, so any new
                    // default for the employee row has to be set before this line.
                    dal.UPDATE_EMPLOYEE(imobj.EE_OBJ, dbconn, "");

                    // Employee Address
                    List<ADDRESS_OBJ> objs = new List<ADDRESS_OBJ>();
                    ADDRESS_OBJ obj = new ADDRESS_OBJ();

                    // A home address (type "6", marked default) is built only if ADDR1, email or
                    // mobile is non-blank. The email is lowercased when autoLowerEmailAddr is 0
                    // and kept as stored otherwise; ToLower in the test does not change whether it
                    // is empty.
                    if (dr["ADDR1"].ToString().Trim() != string.Empty ||
                        dr["EMAIL_AC_NO"].ToString().Trim().ToLower() != string.Empty ||
                        dr["MOBILE_PHONE"].ToString().Trim() != string.Empty)
                    {
                        obj.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        obj.ADDRESS1 = dr["ADDR1"].ToString().Trim();
                        obj.ADDRESS2 = dr["ADDR2"].ToString().Trim();
                        obj.ADDRESS3 = dr["ADDR3"].ToString().Trim();
                        obj.HOMENO = dr["TEL_NO_HOME"].ToString().Trim();
                        obj.POSTAL = dr["POSTAL_CODE"].ToString().Trim();
                        obj.EMAIL = autoLowerEmailAddr == 0 ? dr["EMAIL_AC_NO"].ToString().Trim().ToLower() : dr["EMAIL_AC_NO"].ToString().Trim();
                        obj.MOBILENO = dr["MOBILE_PHONE"].ToString().Trim();
                        obj.OFFICEEX = dr["TEL_EXT"].ToString().Trim();
                        obj.OFFICEPHONE = dr["TEL_NO"].ToString().Trim();
                        obj.ADDRESSTYPE = "6";
                        obj.COMPANY = imobj.EE_OBJ.COMPANY_CODE;
                        obj.ISDEFAULT = "T";
                        obj.COUNTRY = countryAddr;
                        obj.SPOUSE_NAME = "";
                        objs.Add(obj);
                    }

                    // An emergency-contact address (type "4", not default) is built when the
                    // emergency address line, contact name or phone is non-blank. Its country
                    // comes from countryEmergAddr1.
                    if (dr["EMG_ADDRESS1"].ToString().Trim() != string.Empty ||
                        dr["EMERGENCY_CONTACT"].ToString().Trim() != string.Empty ||
                        dr["EMG_TEL"].ToString().Trim() != string.Empty)
                    {
                        // A new instance is needed here because the home address object is already
                        // in the list and reusing it would overwrite that entry.
                        obj = new ADDRESS_OBJ();
                        obj.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        obj.ADDRESS1 = dr["EMG_ADDRESS1"].ToString().Trim();
                        obj.ADDRESS2 = dr["EMG_ADDRESS2"].ToString().Trim();
                        obj.ADDRESS3 = dr["EMG_ADDRESS3"].ToString().Trim();
                        obj.POSTAL = dr["EMG_POSTAL"].ToString().Trim();
                        obj.RELATIONSHIP = dr["EMG_CONTACT_RELATION"].ToString().Trim();
                        obj.PERSON_NAME = dr["EMERGENCY_CONTACT"].ToString().Trim();
                        obj.HOMENO = dr["EMG_TEL"].ToString().Trim();
                        obj.ADDRESSTYPE = "4";
                        obj.COMPANY = imobj.EE_OBJ.COMPANY_CODE;
                        obj.ISDEFAULT = "F";
                        obj.COUNTRY = countryEmergAddr1;
                        objs.Add(obj);
                    }

                    // Zero, one or two addresses are inserted, depending on which of the blocks
                    // above ran.
                    for (int i = 0; i < objs.Count; i++)
                    {
                        dal.INSERT_ADDRESSES(objs[i], dbconn);
                    }

                    objs = null;
                    obj = null;

                    // The Chinese-name update runs unless the disabled_name_zh setting, once
                    // trimmed, is "1". The employee's pay group is then written separately.
                    if (dalSetup.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "disabled_name_zh" }, dbconn).Trim() != "1")
                        dal.UpdateEmployeeChineseName(imobj.EE_OBJ.EMP_NO, dbconn);
                    dal.UpdatePayGroup(imobj.EE_OBJ.EMP_NO, imobj.EE_OBJ.PAY_GROUP, dbconn);

                    dtExisting = new DataTable();
                }

                // Employee Misc
                imobj.EM_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                imobj.EM_OBJ.IR21 = imobj.EM_OBJ.IR21 == string.Empty ? "0" : imobj.EM_OBJ.IR21;
                imobj.EM_OBJ.DEMERIT_INDICATOR = imobj.EM_OBJ.DEMERIT_INDICATOR == string.Empty ? "N" : imobj.EM_OBJ.DEMERIT_INDICATOR;
                imobj.EM_OBJ.NO_SDF = imobj.EM_OBJ.NO_SDF == string.Empty ? "F" : imobj.EM_OBJ.NO_SDF;
                imobj.EM_OBJ.LASTUPDATEDATE = imobj.EE_OBJ.LASTUPDATEDATE;

                // The misc row is inserted only when LOAD_EMPMISC returns zero or less; an
                // existing misc row is left unchanged.
                if (dal.LOAD_EMPMISC(imobj.EM_OBJ, dbconn) <= 0)
                {
                    dal.INSERT_EMPMISC(imobj.EM_OBJ, dbconn);
                }

                // An employment record is written only when the termination date's year is before
                // 1900, which includes default(DateTime) (year 1).
                if (imobj.EE_OBJ.TERMINATION_DATE.Year < 1900)
                {
                    // A blank probation period becomes "0", and that value means no probation in
                    // the date step below.
                    if (imobj.EE_OBJ.PROBATION_PRD.Trim() == string.Empty)
                    {
                        imobj.EE_OBJ.PROBATION_PRD = "0";
                    }
                    // An unset confirmation date is recomputed from the hire date. For example,
                    // someone hired on 15 January with probation "3" is confirmed on 15 April,
                    // with a due date of 14 April. Probation "0" leaves both dates at default.
                    // Convert.ToInt16 requires PROBATION_PRD to be whole-number text.
                    if (imobj.ET_OBJ.CONFIRM_ON_DATE == new DateTime())
                    {
                        imobj.ET_OBJ.CONFIRM_ON_DATE = (imobj.EE_OBJ.PROBATION_PRD == "0") ? new DateTime() : imobj.EE_OBJ.HIRED_DATE.AddMonths(Convert.ToInt16(imobj.EE_OBJ.PROBATION_PRD));
                        imobj.ET_OBJ.CONFIRM_DUE_DATE = (imobj.EE_OBJ.PROBATION_PRD == "0") ? new DateTime() : imobj.ET_OBJ.CONFIRM_ON_DATE.AddDays(-1);
                    }

                    imobj.ET_OBJ.PROBATION_PRD = Convert.ToDouble(imobj.EE_OBJ.PROBATION_PRD);
                    imobj.ET_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    imobj.ET_OBJ.IS_DELETE = "0";
                    imobj.ET_OBJ.RESTRAINT = "N";

                    // The codes FJOIN and FSTART set status "AC". Any other code sets "TD" only
                    // when the termination date is later than default(DateTime); otherwise the
                    // imported status stays.
                    if (imobj.EP_OBJ.CODE == "FJOIN" || imobj.EP_OBJ.CODE == "FSTART")
                    {
                        imobj.ET_OBJ.EMPLOYMENT_STATUS = "AC";
                    }
                    else
                    {
                        if (imobj.EE_OBJ.TERMINATION_DATE > new DateTime())
                        {
                            imobj.ET_OBJ.EMPLOYMENT_STATUS = "TD";
                        }
                    }
                    // The employment is effective from the hire date. NSS_STATUS "N", IC_CHECK_NO
                    // "M" and DEMERIT_INDICATOR "N" are fixed for this record, whatever the stored
                    // employee values are.
                    imobj.ET_OBJ.EFFECTIVE_DATE = imobj.EE_OBJ.HIRED_DATE;
                    imobj.ET_OBJ.NSS_STATUS = "N";
                    imobj.ET_OBJ.IC_CHECK_NO = "M";
                    imobj.ET_OBJ.DEMERIT_INDICATOR = "N";
                    imobj.ET_OBJ.LASTUPDATEDATE = imobj.EE_OBJ.LASTUPDATEDATE;
                    imobj.ET_OBJ.RETIRE_AGE_DATE = imobj.EE_OBJ.RETIRE_AGE_DATE;
                    imobj.ET_OBJ.RETIRE_AGE = Convert.ToDouble(imobj.EE_OBJ.RETIRE_AGE);

                    // Both currency fields take the employee's FCURR_CODE, or the tenant default
                    // when that code is blank.
                    if (imobj.EE_OBJ.FCURR_CODE.Trim() != string.Empty)
                    {
                        imobj.ET_OBJ.FCURR_CODE = imobj.EE_OBJ.FCURR_CODE;
                        imobj.ET_OBJ.CURR_CODE = imobj.EE_OBJ.FCURR_CODE;
                    }
                    else
                    {
                        imobj.ET_OBJ.FCURR_CODE = default_currency;
                        imobj.ET_OBJ.CURR_CODE = default_currency;
                    }


                    // This normalisation runs after all status assignments, so both imported and
                    // computed statuses end up as stored codes: "F" becomes "AC", and "R" or "T"
                    // becomes "TD".
                    if (imobj.ET_OBJ.EMPLOYMENT_STATUS == "F") imobj.ET_OBJ.EMPLOYMENT_STATUS = "AC";
                    if (imobj.ET_OBJ.EMPLOYMENT_STATUS == "R" || imobj.ET_OBJ.EMPLOYMENT_STATUS == "T") imobj.ET_OBJ.EMPLOYMENT_STATUS = "TD";

                    // The employment row is inserted first, and the employee row is then updated
                    // from it.
                    dal.INSERT_EMPLOYMENT(imobj.ET_OBJ, dbconn, "");
                    dal.UPDATE_EMPLOYEE_BY_EMPLOYMENT(imobj.ET_OBJ, dbconn);
                }

                // Leave and benefit schemes are skipped when Customize_Company, lowercased and
                // trimmed, equals the literal in this condition.
                if (accesstoken.Customize_Company.ToLower().Trim() != "ultipro")
                {
                    // The leave effective date defaults to the hire date, even when no leave
                    // scheme is set.
                    if (imobj.LBS_OBJ.LV_EFF_DATE == new DateTime()) imobj.LBS_OBJ.LV_EFF_DATE = imobj.EE_OBJ.HIRED_DATE;
                    if (imobj.LBS_OBJ.LEAVE_SCHEME != "NONE")
                    {
                        // INSERT_LEAVE_SCHEME returns the key stored in FK_LV, which
                        // INSERT_LEAVE_PROMOTE then uses, so the two calls must stay in this
                        // order.
                        imobj.LBS_OBJ.ACTION_CODE = "N";
                        imobj.LBS_OBJ.TYPE = "L";
                        imobj.LBS_OBJ.FK_LV = dal.INSERT_LEAVE_SCHEME(imobj.LBS_OBJ, dbconn);
                        dal.INSERT_LEAVE_PROMOTE(imobj.LBS_OBJ, dbconn);
                    }
                    if (imobj.LBS_OBJ.BENEFIT_SCHEME != "NONE")
                    {
                        // TYPE is switched to "B" on the same object; ACTION_CODE is "N" here only
                        // if the leave branch ran first.
                        imobj.LBS_OBJ.TYPE = "B";
                        dal.INSERT_BENEFIT_SCHEME(imobj.LBS_OBJ, dbconn);
                    }
                }

                // Import Employee Others
                Period objPeriodPPSMI = eb.GetYearFromEmpServ(AccessTokenConvert(accesstoken));

                List<string> lst = new List<string>();

                // seq is the first year handled by every year loop below.
                int seq = EmployeeBAL.ProjectStartYear(imobj.PERIOD.PROJECT_START_YEAR, imobj.EE_OBJ.HIRED_DATE); // project start year
                int year = DateTime.Now.Year;

                // Example: with a current year of 2025 and sPeriod "202703", the difference 2 is
                // at least 1, so year becomes 2027; an sPeriod from 2025 or earlier keeps the
                // current year. sPeriod must begin with four digits.
                if (!string.IsNullOrEmpty(objPeriodPPSMI.sPeriod))
                {
                    if (Convert.ToInt16(objPeriodPPSMI.sPeriod.Substring(0, 4)) - year >= 1)
                    {
                        year = Convert.ToInt16(objPeriodPPSMI.sPeriod.Substring(0, 4));
                    }
                }

                // ctr is the year counter. It is reset to seq before each of the three year loops,
                // so each loop walks seq to year.
                int ctr = seq;

                // Cost centres are written only when a hire date is set. Each period from
                // PeriodInYearRange(seq, year) gets one row at 100 percent, with "NONE" in place
                // of a blank cost centre or department.
                if (imobj.EE_OBJ.HIRED_DATE != new DateTime())
                {
                    // Insert Cost Center
                    lst = new List<string>();
                    lst = EmployeeBAL.PeriodInYearRange(seq, year);
                    for (int i = 0; i < lst.Count; i++)
                    {
                        COSTCTR_OBJ costObj = new COSTCTR_OBJ();
                        costObj.EMPCODE = imobj.EE_OBJ.EMP_NO;
                        costObj.PERIOD = lst[i].ToString();
                        costObj.COST_CENTRE = imobj.EE_OBJ.COST_CENTRE_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.COST_CENTRE_CODE;
                        costObj.DEPARTMENT = imobj.EE_OBJ.DEPARTMENT_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.DEPARTMENT_CODE;
                        costObj.D_PERCENT = 100;
                        dal.INSERT_COSTCTR(costObj, dbconn);
                    }
                }

                // This loop runs year - seq + 1 times; for example, seq 2023 and year 2025 handle
                // 2023, 2024 and 2025. If seq is greater than year, nothing runs and success stays
                // false.
                for (int yr = 0; yr <= year - seq; yr++)
                {
                    EmployeePaygroupDetailDAL dalPayDetail = new EmployeePaygroupDetailDAL();
                    dtExisting = new DataTable();

                    pgobj = new PAYGROUP_OBJ();
                    pgobj.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                    pgobj.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    pgobj.YEAR = ctr;

                    // success records whether the employee already has detail rows for this year.
                    // It decides between update and insert for every week row of the year, and the
                    // value from the final iteration is what the method returns.
                    success = dal.LOAD_EMP_PG_DETIAL(pgobj, dbconn).Rows.Count > 0;

                    // The pay group's week template for the year is copied onto the employee, one
                    // row per WEEKNUMBER with DAY1 to DAY10.
                    dtExisting = dal.LOAD_PG_DETAIL(pgobj, dbconn);
                    for (int i = 0; i < dtExisting.Rows.Count; i++)
                    {
                        DataRow dr = dtExisting.Rows[i];

                        // A fresh object for each row means each write carries only that row's
                        // values.
                        pgobj = new PAYGROUP_OBJ();
                        pgobj.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                        pgobj.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        pgobj.YEAR = Convert.ToInt32(ctr);
                        pgobj.WEEKNUMBER = Convert.ToInt16(dr["WEEKNUMBER"]);
                        pgobj.DAY1 = dr["DAY1"].ToString();
                        pgobj.DAY2 = dr["DAY2"].ToString();
                        pgobj.DAY3 = dr["DAY3"].ToString();
                        pgobj.DAY4 = dr["DAY4"].ToString();
                        pgobj.DAY5 = dr["DAY5"].ToString();
                        pgobj.DAY6 = dr["DAY6"].ToString();
                        pgobj.DAY7 = dr["DAY7"].ToString();
                        pgobj.DAY8 = dr["DAY8"].ToString();
                        pgobj.DAY9 = dr["DAY9"].ToString();
                        pgobj.DAY10 = dr["DAY10"].ToString();
                        if (success)
                        {
                            dal.UPDATE_EMP_PG_DETIAL(pgobj, dbconn);
                        }
                        else
                        {
                            dal.INSERT_EMP_PG_DETIAL(pgobj, dbconn);
                        }
                    }

                    ctr += 1;
                }

                ctr = seq;
                for (int yr = 0; yr <= year - seq; yr++)
                {
                    pgobj = new PAYGROUP_OBJ();
                    pgobj.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                    pgobj.YEAR = ctr;

                    bool isFromTo = false;

                    dtExisting = new DataTable();
                    dtExisting = dal.LOAD_PG_DETAIL(pgobj, dbconn);
                    DataTable dtPGMaster = new DataTable();
                    dtPGMaster = dal.LOAD_MIN_MAX_DATE_PG_MASTER(pgobj, dbconn);
                    // Start and end dates from the min/max query are used when present and later
                    // than default(DateTime). They set isFromTo, so the master's STARTDATE and
                    // ENDDATE do not override them.
                    if (dtPGMaster != null && dtPGMaster.Rows.Count > 0)
                    {
                        if (dtPGMaster.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPGMaster.Rows[0]["START_DATE"]) > new DateTime())
                        {
                            pgobj.STARTDATE = Convert.ToDateTime(dtPGMaster.Rows[0]["START_DATE"]);
                            isFromTo = true;
                        }
                        if (dtPGMaster.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPGMaster.Rows[0]["END_DATE"]) > new DateTime())
                        {
                            pgobj.ENDDATE = Convert.ToDateTime(dtPGMaster.Rows[0]["END_DATE"]);
                            isFromTo = true;
                        }
                    }
                    dtPGMaster = new DataTable();
                    // The master row supplies TOTALDAY, the cycle length per template row, and
                    // also supplies the start and end dates when the min/max query gave none.
                    dtPGMaster = dal.LOAD_PG_MASTER(pgobj, dbconn);
                    if (dtPGMaster != null && dtPGMaster.Rows.Count > 0)
                    {
                        DataRow dr = dtPGMaster.Rows[0];
                        pgobj.DAILYRATEFORMULA = dr["DAILYRATEFORMULA"].ToString();
                        pgobj.NPLFORMULA = dr["NPLFORMULA"].ToString();
                        pgobj.HOURWORKPERYEAR = dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0;
                        pgobj.DAYWORKPERWEEK = dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0;
                        pgobj.TOTALDAY = Convert.ToInt16(dr["TOTALDAY"]);

                        if (!isFromTo)
                        {
                            pgobj.STARTDATE = Convert.ToDateTime(dr["STARTDATE"]);
                            pgobj.ENDDATE = Convert.ToDateTime(dr["ENDDATE"]);
                        }
                    }

                    CALENDAR_OBJ cldObj = new CALENDAR_OBJ();

                    cldObj.DATE = pgobj.STARTDATE;
                    pgobj.EMP_NO = imobj.EE_OBJ.EMP_NO;

                    // The employee's existing calendar entries for the range are deleted before
                    // rebuilding, so a re-import does not leave duplicate days.
                    dal.DELETE_EMPCLD_BY_DATE_EMPNO(pgobj, dbconn);
                    // The calendar walks from the start date, cycling through the template rows
                    // and using TOTALDAY columns of each row per pass. For example, with TOTALDAY
                    // 7 and two rows, there are 7 days from row 0, then 7 from row 1, then row 0
                    // again until the end date. The date advances only inside the inner loop, so
                    // the row-count and TOTALDAY guards stop the outer loop from spinning when
                    // nothing could be inserted.
                    while (cldObj.DATE <= pgobj.ENDDATE && dtExisting.Rows.Count > 0 && pgobj.TOTALDAY > 0)
                    {
                        for (int i = 0; i < dtExisting.Rows.Count; i++)
                        {
                            for (int j = 0; j < pgobj.TOTALDAY; j++)
                            {
                                // When the cycle length is not 7, the work code comes from column
                                // j by position. When it is 7, the column is chosen by
                                // cldObj.DAY_OF_WEEK_START for the current date instead of by j.
                                if (pgobj.TOTALDAY != 7)
                                {
                                    cldObj.WORKCODE = dtExisting.Rows[i][j].ToString();
                                }
                                else
                                {
                                    cldObj.WORKCODE = dtExisting.Rows[i][cldObj.DAY_OF_WEEK_START].ToString();
                                }

                                cldObj.EMP_NO = imobj.EE_OBJ.EMP_NO;

                                // This check stops inserts past the end date partway through a
                                // row; the remaining inner iterations then do nothing and the
                                // while condition ends the walk.
                                if (cldObj.DATE <= pgobj.ENDDATE)
                                {
                                    dal.INSERT_EMP_CLD(cldObj, dbconn);
                                    cldObj.DATE = cldObj.DATE.AddDays(1);
                                }
                            }
                        }
                    }

                    ctr += 1;
                }

                ctr = seq;
                for (int yr = 0; yr <= year - seq; yr++)
                {
                    lst = new List<string>();
                    // seq + yr equals ctr at this point, so both arguments name the same year and
                    // lst holds only that year's periods.
                    lst = EmployeeBAL.PeriodInYearRange(seq + yr, ctr);

                    pgobj = new PAYGROUP_OBJ();
                    pgobj.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                    pgobj.YEAR = ctr;

                    // These are the pay-group transaction rows for the year; if there are none,
                    // the year writes no service rows.
                    DataTable dtPGTrx = dal.LOAD_PGRP_TRX_PAY_GROUP(pgobj, dbconn);
                    imobj.EP_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;

                    // When the employee has progression rows, EE_OBJ.PERIOD becomes the year and
                    // month of the first row's PAY_EFFECTIVE_DATE, so a March 2024 date gives
                    // "202403". This happens before the service rows are loaded through EE_OBJ.
                    DataTable dtEmpos = dal.LOAD_EMP_PROS_EMP_NO_DATE(imobj.EP_OBJ, accesstoken.Customize_Company, dbconn);

                    if (dtEmpos != null && dtEmpos.Rows.Count > 0)
                    {
                        DateTime dt = Convert.ToDateTime(dtEmpos.Rows[0]["PAY_EFFECTIVE_DATE"]);
                        imobj.EE_OBJ.PERIOD = dt.Year.ToString() + dt.Month.ToString().PadLeft(2, '0');
                    }

                    DataTable dtEmpserv = dal.LOAD_EMPSERV_EMP_NO(imobj.EE_OBJ, dbconn);

                    for (int m = 0; m < lst.Count; m++)
                    {
                        if (dtPGTrx != null && dtPGTrx.Rows.Count > 0)
                        {
                            DataTable dtProcess = new DataTable();
                            EMPPROS_OBJ emposObj = new EMPPROS_OBJ();
                            emposObj.PERIOD = lst[m];
                            imobj.EE_OBJ.PERIOD = lst[m];
                            // Age is computed for each period from DOB, and EE_OBJ.PERIOD is
                            // overwritten with each period in turn.
                            emposObj.AGE = dal.GET_AGE_DOB(imobj.EE_OBJ.DOB, imobj.EE_OBJ.PERIOD);

                            // A period with no transaction row stops the whole import with an
                            // exception naming that period.
                            DataRow[] toProcessDR = dtPGTrx.Select("PERIOD = '" + lst[m] + "'");
                            if (toProcessDR.Length != 0)
                            {
                                dtProcess = toProcessDR.CopyToDataTable();
                            }
                            else
                            {
                                throw new Exception(lst[m] + " - PAY GROUP MASTER not found.");
                            }

                            emposObj.END_DATE = Convert.ToDateTime(dtProcess.Rows[0]["END_DATE"]);
                            emposObj.PERIOD = lst[m];

                            // Only progression rows effective on or before the period's END_DATE
                            // count. The first row the filter returns supplies the salary and
                            // organisation values, with blank numbers becoming 0 and blank dates
                            // becoming default(DateTime). If no row is effective yet, the period
                            // gets no service row.
                            toProcessDR = dtEmpos.Select("PAY_EFFECTIVE_DATE <= '" + emposObj.END_DATE + "'");
                            if (toProcessDR.Length != 0)
                            {
                                dtProcess = toProcessDR.CopyToDataTable();
                                emposObj.EMP_NO = imobj.EE_OBJ.EMP_NO;
                                emposObj.CODE = dtProcess.Rows[0]["CODE"].ToString().Trim();
                                emposObj.NEW_SALARY = string.IsNullOrEmpty(dtProcess.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dtProcess.Rows[0]["NEW_SALARY"]);
                                emposObj.OLD_SALARY = string.IsNullOrEmpty(dtProcess.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dtProcess.Rows[0]["OLD_SALARY"]);
                                emposObj.INCREMENT_AMT = string.IsNullOrEmpty(dtProcess.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(dtProcess.Rows[0]["INCREMENT_AMT"]);
                                emposObj.COSTCENTRE = dtProcess.Rows[0]["COST_CENTRE"].ToString();
                                emposObj.CATEGORY = dtProcess.Rows[0]["CATEGORY"].ToString();
                                emposObj.COMPANY = dtProcess.Rows[0]["COMPANYCODE"].ToString();
                                emposObj.DEPARTMENT = dtProcess.Rows[0]["DEPARTMENT"].ToString();
                                emposObj.OCCUPATION = dtProcess.Rows[0]["OCCUPATION"].ToString();
                                emposObj.SECTION = dtProcess.Rows[0]["SECTION"].ToString();
                                emposObj.DIVISION = dtProcess.Rows[0]["DIVISION"].ToString();
                                emposObj.GRADE = dtProcess.Rows[0]["GRADE"].ToString();
                                emposObj.JOBLEVEL = dtProcess.Rows[0]["JOBLEVEL"].ToString();
                                emposObj.JOBGRADE = dtProcess.Rows[0]["JOBGRADE"].ToString();
                                emposObj.GROSSWAGE = string.IsNullOrEmpty(dtProcess.Rows[0]["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(dtProcess.Rows[0]["GROSS_WAGE"]);
                                emposObj.PROGRESSION_DATE = !string.IsNullOrEmpty(dtProcess.Rows[0]["PROGRESSION_DATE"].ToString()) ? Convert.ToDateTime(dtProcess.Rows[0]["PROGRESSION_DATE"]) : new DateTime();
                                emposObj.PAY_EFFECTIVE_DATE = !string.IsNullOrEmpty(dtProcess.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? Convert.ToDateTime(dtProcess.Rows[0]["PAY_EFFECTIVE_DATE"]) : new DateTime();
                                emposObj.CREATION_DATE = !string.IsNullOrEmpty(dtProcess.Rows[0]["CREATION_DATE"].ToString()) ? Convert.ToDateTime(dtProcess.Rows[0]["CREATION_DATE"]) : new DateTime();

                                // EmploymentType is copied only when Customize_Company equals the
                                // literal in this condition.
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    emposObj.EmploymentType = dtProcess.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                                }

                                // The service row is updated if the employee already has one for
                                // this period and inserted otherwise. The service year and month
                                // are then recalculated for that period.
                                toProcessDR = dtEmpserv.Select("PERIOD = '" + lst[m] + "'");
                                if (toProcessDR.Length != 0)
                                {
                                    dal.UPDATE_EMPSERV(emposObj, dbconn);
                                }
                                else
                                {
                                    dal.INSERT_EMPSERV(emposObj, dbconn);
                                }
                                dal.UPDATE_SERVICE_YEAR_AN_DMONTH(emposObj.EMP_NO, lst[m], dbconn);
                            }
                        }
                    }
                    ctr += 1;
                }

                // Malaysian tenants get a default pay-item record holding the employee number,
                // marital status as TAX_STATUS, both IC numbers and a set of fixed class and flag
                // values.
                if (accesstoken.Country == "MALAYSIA")
                {
                    EmpPayItemMyDAL dalEmpPay = new EmpPayItemMyDAL();

                    Dictionary<string, object> dicM = new Dictionary<string, object>();
                    dicM.Add("EMP_NO", imobj.EE_OBJ.EMP_NO);
                    dicM.Add("EPF_CLASS", "CLASS1");
                    dicM.Add("TAX_STATUS", imobj.EE_OBJ.MARITAL_STATUS);
                    dicM.Add("NEW_IC", imobj.EE_OBJ.NEW_IC);
                    dicM.Add("OLD_IC", imobj.EE_OBJ.OLD_IC);
                    dicM.Add("EPFCHECK", "F");
                    dicM.Add("EPF_VOLNTRY_DESC", "0");
                    dicM.Add("SOCSO_CLASS", "1");
                    dicM.Add("IS_CHG_SOCSO", "1");
                    dicM.Add("IS_SOCSO_FIRST", "2");
                    dicM.Add("UNION_WORKER", "4");
                    dicM.Add("IS_EA_OLD", "1");
                    dicM.Add("IS_BNK_OLD", "1");
                    dicM.Add("IS_SOCSO_OLD", "1");
                    dicM.Add("IS_ASB_OLD", "1");
                    dicM.Add("IS_EPF_OLD", "1");
                    dicM.Add("IS_CP22A_OLD", "1");
                    dicM.Add("PCB_TYPE", "1");
                    dicM.Add("DISABLE_INDVIDUAL", "2");
                    dicM.Add("DISABLE_SPOUSE", "2");
                    dicM.Add("IS_PCB", "T");
                    dicM.Add("IS_EIS_OLD", "1");
                    dicM.Add("EIS_CLASS", "1");
                    
                    SQLDAL dalQuery = new SQLDAL();
                    Search sobj = new Search();
                    List<Search> lstSobj = new List<Search>();
                    sobj.SearchParam = imobj.EE_OBJ.EMP_NO;
                    sobj.SearchType = "EMP_NO";
                    lstSobj.Add(sobj);


                    // The pay-item row is inserted only when none exists for the employee number.
                    // After that, employer SOCSO, EPF and income-tax numbers are copied from the
                    // company's statutory row when the company code is specific (not "ALL" or
                    // "NONE") and a row is found.
                    if (!dalQuery.HasRecord(dbconn, lstSobj, "EMP_PAYITEM_MY"))
                    {
                        dalEmpPay.InsertEmpPayItemMal(dbconn, dicM);

                        if (imobj.EE_OBJ.COMPANY_CODE != "ALL" && imobj.EE_OBJ.COMPANY_CODE != "NONE")
                        {
                            StatutoryDAL dalState = new StatutoryDAL();
                            DataRow drState = dalState.GetEmployerStatutoryByCompanyMY(dbconn, imobj.EE_OBJ.COMPANY_CODE);

                            if (drState != null)
                            {
                                Dictionary<string, object> dicMS = new Dictionary<string, object>();
                                dicMS.Add("ER_SOCSO_AC_NO", drState["SOCSO_NO"].ToString());
                                dicMS.Add("ER_EPF_ACC", drState["EPF_AC_NO"].ToString());
                                dicMS.Add("ER_INCO_NO", drState["INCO_NO"].ToString());
                                dicMS.Add("EMP_NO", imobj.EE_OBJ.EMP_NO);
                                dalEmpPay.UpdateEmployerStatutory(dbconn, dicMS);
                            }
                        }
                    }

                    // PopulateEmpChildFromEmpPayItemMy runs whether or not a new pay-item row was
                    // inserted above.
                    dalEmpPay.PopulateEmpChildFromEmpPayItemMy(dbconn, imobj.EE_OBJ.EMP_NO);

                    dalEmpPay = null;
                    dalQuery = null;
                    lstSobj = null;
                }
            }
            catch (Exception ex)
            {
                // After the conditional rollback, the exception is rethrown, so the caller sees
                // the failure instead of a false return.
                if (_transaction)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            // success is the value last set by the first pay-group detail year loop, or false if
            // that loop did not run.
            return success;
        }
    }
}
