/*
 * Imports one employee into the payroll tables. The sub-objects of imobj carry the data: they are
 * filled in here and handed to ImportModuleDAL calls over one shared dbconn. When a row with the
 * same employee number already exists, its stored values are merged into imobj with defaults and
 * written back, together with up to five address records. The steps after that run whether or not
 * the row exists: progression, misc, bank, employment, leave and benefit schemes, cost centres per
 * period, weekly pay group detail, daily calendar and yearly service rows, and for Malaysia a
 * statutory pay item row. Later steps read values set by earlier ones, such as pay group, hire
 * date, probation and company code, so the order of the regions matters.
 */
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Renci.SshNet;
using Newtonsoft.Json.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

using Lorrerex.PayrollCore;
using System.Xml.XPath;
using Lorrerex.eSolution.Class;
using Newtonsoft.Json;
using System.Security.Policy;


using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.WebUtil;
using EpayrollServiceLibrary;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    #region ExportImportBAL
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {

        #region ImportEmployee

        /// <summary>
        /// Returns bnew, which is true when the employee already had pay group detail rows for the
        /// pay group and the import period's year before this call; it is not a success flag.
        /// InterfaceCompanies turns on interface-specific branches and defaults to an empty string,
        /// which matches none of them. An exception from any step is rethrown, so the steps after
        /// it do not run.
        /// </summary>
        public bool ImportEmployee(ImportModule imobj, AccessTokenDB accesstoken, DbConnect dbconn, string InterfaceCompanies = "")
        {
            // empbal is used only to load the stored E_PASS of an existing employee.
            EmployeeBAL empbal;
            empbal = new EmployeeBAL(dbconn);

            bool bnew;

            String country, personalEmail, emg_Country, emg_Country2, spoCountry, oversea_Country;

            // bnew stays false unless the pay group detail lookup near the end finds existing rows
            // for this employee and year.
            bnew = false;
            ImportModuleDAL imdal;
            imdal = new ImportModuleDAL();

            Employee emp;
            emp = new Employee();
            DataTable dt;
            dt = new DataTable();
            string strBank;

            // boAns records that a real bank account row was written; the CHEQ and CASH rows read
            // it to decide their percentage and default flag.
            bool boAns = false;

            country = string.Empty;
            personalEmail = string.Empty;
            emg_Country = string.Empty;
            emg_Country2 = string.Empty;
            spoCountry = string.Empty;
            oversea_Country = string.Empty;
            bool isError = false;
            // FCurrency is the fallback currency derived from the token country. It fills the bank
            // rows, and the employment currency when the employee has none.
            String FCurrency = String.Empty;

            try
            {
                PAYGROUP_OBJ pg;
                pg = new PAYGROUP_OBJ();

                emp.No = imobj.EE_OBJ.EMP_NO;
                emp.COUNTRY_NAME = imobj.EP_OBJ.COUNTRY;
                country = imobj.EE_OBJ.ADDR_COUNTRY;
                // For one interface company value, an empty residential address country is
                // replaced with SINGAPORE; other callers keep the imported value even when it is
                // empty.
                if (InterfaceCompanies=="PELBENOR" && string.IsNullOrEmpty(country)) 
                {
                    country = "SINGAPORE";
                }

                // These values are taken from the import object before the stored row is read, so
                // the address records built later use the imported countries and personal email,
                // not stored ones.
                personalEmail = imobj.EE_OBJ.PERSONAL_EMAIL;
                emg_Country = imobj.EE_OBJ.EMG_COUNTRY;
                emg_Country2 = imobj.EE_OBJ.EMG_COUNTRY2;
                spoCountry = imobj.EE_OBJ.SPOUSE_COUNTRY;
                oversea_Country = imobj.EE_OBJ.OVERSEA_COUNTRY;
                // The result decides whether the Insert/Update region runs. One or more rows mean
                // the employee exists and row 0 is merged; no rows skip that region, and imobj is
                // used as passed in.
                dt = imdal.LOAD_EMPLOYEE_ALL_BY_EMPNO(imobj.EE_OBJ, dbconn);            //CHECK FOR EXIST EMPLOYEE

                // The currency follows the token country: SINGAPORE gives SGD, MALAYSIA gives MYR,
                // INDONESIA gives IND, and any other country gives NONE.
                if (accesstoken.Country == "SINGAPORE") FCurrency = "SGD";
                else if (accesstoken.Country == "MALAYSIA") FCurrency = "MYR";
                else if (accesstoken.Country == "INDONESIA") FCurrency = "IND";
                else FCurrency = "NONE";

                // Each setting below is read once per call through LoadSetupParam under the
                // ePayroll category.
                ESETUP0DAL sdal = new ESETUP0DAL();

                // isContainsLower 0 means emails are lowercased when the address records are
                // built. The setting is converted only when its text contains a 0 or 1. A missing
                // setting, or one such as Y, leaves 0; a value of 1 or 10 keeps the email as
                // typed.
                int isContainsLower = 0;
                string setupData = sdal.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "no_autolower_emailadd" }, dbconn);

                if (!string.IsNullOrEmpty(setupData))
                {
                    if (setupData.Contains("0") || setupData.Contains("1"))
                    {
                        isContainsLower = Convert.ToInt32(setupData);
                    }
                }


                // seqOfName is upper-cased and passed through ToTrim so that the later comparisons
                // against LFM and L,FM do not depend on the case of the stored setting.
                string seqOfName = sdal.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "seq_of_name" }, dbconn);
                if (!string.IsNullOrEmpty(seqOfName))
                {
                    seqOfName = seqOfName.ToUpper().ToTrim();
                }

                // When lblStm equals 1 after normalising, IS_SEMI_MTH is forced to T for an
                // existing employee.
                string lblStm = sdal.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "casual_labour_system" }, dbconn);
                if (!string.IsNullOrEmpty(lblStm))
                {
                    lblStm = lblStm.ToUpper().ToTrim();
                }

                // skipFund is passed unchanged to GetFundAccNumber whenever a fund account number
                // is derived.
                string skipFund = sdal.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "skip_nric_alphabet" }, dbconn);

                #region Insert/Update Employee
                // The photo is written before the existence check and apart from it, so an
                // imported photograph is stored whether or not the employee number already exists.
                if (imobj.EE_OBJ.PHOTOGRAPH != null)
                {
                    EmployeeDAL publicemp = new EmployeeDAL();
                    publicemp.UpdatePhoto(imobj.EE_OBJ.EMP_NO, imobj.EE_OBJ.PHOTOGRAPH, dbconn);

                }
                // Update branch. Each field below is rebuilt from the stored row rather than from
                // the import. An empty stored value is replaced by a default such as NONE, STD, S
                // or the token currency, so these defaulted fields are not written back empty.
                if (dt.Rows.Count > 0)      //UPDATE
                {
                    DataRow r = dt.Rows[0];
                    // FCURR_CODE falls back to the token-derived currency; for example, an empty
                    // stored value under MALAYSIA becomes MYR.
                    imobj.EE_OBJ.FCURR_CODE = r["FCURR_CODE"].ToString().Trim() == string.Empty ? FCurrency : r["FCURR_CODE"].ToString().Trim();
                    imobj.EE_OBJ.PAY_GROUP = r["PAY_GROUP"].ToString().Trim() == string.Empty ? "STD" : r["PAY_GROUP"].ToString().Trim();
                    // When ORI_HIRED_DATE is empty, the stored HIRED_DATE is used for both fields,
                    // so the original hire date equals the current one.
                    imobj.EE_OBJ.ORI_HIRED_DATE = r["ORI_HIRED_DATE"].ToString().Trim() == string.Empty ? Convert.ToDateTime(r["HIRED_DATE"]) : Convert.ToDateTime(r["ORI_HIRED_DATE"]);
                    imobj.EE_OBJ.HIRED_DATE = Convert.ToDateTime(r["HIRED_DATE"]);
                    imobj.EE_OBJ.EDUCATION_CODE = r["EDUCATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["EDUCATION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.RACE_CODE = r["RACE_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["RACE_CODE"].ToString().Trim();
                    imobj.EE_OBJ.RELIGION_CODE = r["RELIGION_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["RELIGION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.CITIZEN_CODE = r["CITIZEN_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["CITIZEN_CODE"].ToString().Trim();
                    imobj.EE_OBJ.NATIONAL_CODE = r["NATIONAL_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["NATIONAL_CODE"].ToString().Trim();
                    imobj.EE_OBJ.DOBCTRY = r["DOBCTRY"].ToString().Trim() == string.Empty ? "NONE" : r["DOBCTRY"].ToString().Trim();
                    // An empty DOB becomes the default DateTime. GetRetirementDate and the age
                    // calculation in the Service region receive that value as is.
                    imobj.EE_OBJ.DOB = string.IsNullOrEmpty(r["DOB"].ToString()) ? new DateTime() : Convert.ToDateTime(r["DOB"]);
                    imobj.EE_OBJ.BLOOD_TYPE = r["BLOOD_TYPE"].ToString().Trim() == string.Empty ? "NONE" : r["BLOOD_TYPE"].ToString().Trim();
                    imobj.EE_OBJ.SPOKEN_1 = r["SPOKEN_1"].ToString().Trim() == string.Empty ? "NONE" : r["SPOKEN_1"].ToString().Trim();
                    imobj.EE_OBJ.SPOKEN_2 = r["SPOKEN_2"].ToString().Trim() == string.Empty ? "NONE" : r["SPOKEN_2"].ToString().Trim();
                    imobj.EE_OBJ.SPOKEN_3 = r["SPOKEN_3"].ToString().Trim() == string.Empty ? "NONE" : r["SPOKEN_3"].ToString().Trim();
                    imobj.EE_OBJ.WRITTEN_1 = r["WRITTEN_1"].ToString().Trim() == string.Empty ? "NONE" : r["WRITTEN_1"].ToString().Trim();
                    imobj.EE_OBJ.WRITTEN_2 = r["WRITTEN_2"].ToString().Trim() == string.Empty ? "NONE" : r["WRITTEN_2"].ToString().Trim();
                    imobj.EE_OBJ.WRITTEN_3 = r["WRITTEN_3"].ToString().Trim() == string.Empty ? "NONE" : r["WRITTEN_3"].ToString().Trim();
                    imobj.EE_OBJ.HOBBY_1 = r["HOBBY_1"].ToString().Trim() == string.Empty ? "NONE" : r["HOBBY_1"].ToString().Trim();
                    imobj.EE_OBJ.HOBBY_2 = r["HOBBY_2"].ToString().Trim() == string.Empty ? "NONE" : r["HOBBY_2"].ToString().Trim();
                    imobj.EE_OBJ.HOBBY_3 = r["HOBBY_3"].ToString().Trim() == string.Empty ? "NONE" : r["HOBBY_3"].ToString().Trim();
                    // MARITAL_STATUS defaults to S. The Malaysia block at the end maps this value
                    // to a TAX_STATUS.
                    imobj.EE_OBJ.MARITAL_STATUS = r["MARITAL_STATUS"].ToString().Trim() == string.Empty ? "S" : r["MARITAL_STATUS"].ToString().Trim();
                    imobj.EE_OBJ.ISLANG_SHOW = "F";
                    // This timestamp is later copied into the progression, misc and employment
                    // records, so all rows written in one call share it.
                    imobj.EE_OBJ.LASTUPDATEDATE = System.DateTime.Now;
                    // The company comes from the COMPANY_CODE column first, then from COMPANYCODE,
                    // then NONE. The result is copied into the address and progression records and
                    // is tested in the Malaysia statutory step.
                    if (r["COMPANY_CODE"].ToString().Trim() != string.Empty)
                        imobj.EE_OBJ.COMPANY_CODE = r["COMPANY_CODE"].ToString().Trim();
                    else if (r["COMPANYCODE"].ToString().Trim() != string.Empty)
                        imobj.EE_OBJ.COMPANY_CODE = r["COMPANYCODE"].ToString().Trim();
                    else
                        imobj.EE_OBJ.COMPANY_CODE = "NONE";

                    // A stored income tax number is kept. When it is empty, MALAYSIA leaves it
                    // empty and other countries copy NEW_IC, so for those countries the fund
                    // account number below can be derived from the IC.
                    if (r["INCOME_TAX_AC_NO"].ToString().Trim() != string.Empty)
                    {
                        imobj.EE_OBJ.INCOME_TAX_AC_NO = r["INCOME_TAX_AC_NO"].ToString().Trim();
                    }
                    else
                    {
                        if (accesstoken.Country == "MALAYSIA")
                        {
                            imobj.EE_OBJ.INCOME_TAX_AC_NO = string.Empty;
                        }
                        else
                        {
                            imobj.EE_OBJ.INCOME_TAX_AC_NO = r["NEW_IC"].ToString().Trim();
                        }
                    }
                    // A fund account number is derived only for a non-empty tax number that starts
                    // with S or T. For example, a number beginning with S goes through
                    // GetFundAccNumber with skipFund, while one starting with any other character
                    // leaves FUND_AC_NO empty.
                    imobj.EE_OBJ.FUND_AC_NO = "";
                    if (imobj.EE_OBJ.INCOME_TAX_AC_NO == string.Empty)
                    {
                        imobj.EE_OBJ.FUND_AC_NO = string.Empty;
                    }
                    else
                    {

                        // Both possible sources were trimmed, and the value was checked non-empty
                        // just above, so Substring(0, 1) always has a first character to read.
                        if ((imobj.EE_OBJ.INCOME_TAX_AC_NO.Trim().Substring(0, 1) == "S") || (imobj.EE_OBJ.INCOME_TAX_AC_NO.Trim().Substring(0, 1) == "T"))
                            imobj.EE_OBJ.FUND_AC_NO = EmployeeBAL.GetFundAccNumber(imobj.EE_OBJ.INCOME_TAX_AC_NO, skipFund);
                    }
                    // These resets are baselines only. FUND_LEVY, RETIRE_AGE, PROBATION_PRD and
                    // HIRED_AGE are overwritten below from the stored row and the company
                    // defaults.
                    imobj.EE_OBJ.FUND_LEVY = string.Empty;
                    imobj.EE_OBJ.RFUND_CODE1 = "NONE";
                    imobj.EE_OBJ.RFUND_CODE2 = "NONE";
                    imobj.EE_OBJ.RETIRE_AGE = 0;
                    imobj.EE_OBJ.PROBATION_PRD = "0";
                    imobj.EE_OBJ.HIRED_AGE = 0;
                    imobj.EE_OBJ.EMPLOYER_CPF_REF = r["EMPLOYER_CPF_REF"].ToString().Trim();
                    imobj.EE_OBJ.FUND_LEVY = r["FUND_LEVY"].ToString().Trim() == string.Empty ? "NONE" : r["FUND_LEVY"].ToString().Trim();
                    imobj.EE_OBJ.PR_APPROVE_DATE = string.IsNullOrEmpty(r["PR_APPROVE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(r["PR_APPROVE_DATE"]);
                    // GetFundCode receives reg_fund and wd_fund by reference, starting from NONE,
                    // and works from nationality, PR approval date, race, religion, fund levy and
                    // the customization code. A non-empty stored RFUND_CODE1 or RFUND_CODE2 then
                    // overrides each computed value separately.
                    string reg_fund = "NONE";
                    string wd_fund = "NONE";
                    GetFundCode(imobj.EE_OBJ.NATIONAL_CODE, imobj.EE_OBJ.PR_APPROVE_DATE, imobj.EE_OBJ.RACE_CODE, imobj.EE_OBJ.RELIGION_CODE, imobj.EE_OBJ.FUND_LEVY, ref reg_fund, ref wd_fund, accesstoken.Customize_Company);

                    if (r["RFUND_CODE1"].ToString().Trim() != string.Empty) reg_fund = r["RFUND_CODE1"].ToString().Trim();
                    if (r["RFUND_CODE2"].ToString().Trim() != string.Empty) wd_fund = r["RFUND_CODE2"].ToString().Trim();

                    imobj.EE_OBJ.RFUND_CODE1 = reg_fund;
                    imobj.EE_OBJ.RFUND_CODE2 = wd_fund;


                    // EP_OBJ gets the company and country here because the statutory and company
                    // default lookups below take EP_OBJ as their key.
                    imobj.EP_OBJ.COMPANYCODE = imobj.EE_OBJ.COMPANY_CODE;
                    imobj.EP_OBJ.COUNTRY = imobj.COUNTRY_NAME;
                    // An employee without an employer reference takes TRANSVALUE from the first
                    // statutory row for the company and country. If there is no such row, the
                    // reference stays empty.
                    if (r["EMPLOYER_CPF_REF"].ToString().Trim() == string.Empty)
                    {
                        DataTable dtco = imdal.LOAD_STATUTORY_COMPANY_COUNTRY(imobj.EP_OBJ, dbconn);
                        if (dtco != null && dtco.Rows.Count > 0)
                        {
                            imobj.EE_OBJ.EMPLOYER_CPF_REF = dtco.Rows[0]["TRANSVALUE"].ToString();
                        }
                        dtco.Dispose();
                    }
                    // Retirement date, retirement age and probation are re-read from the stored
                    // row here, replacing the baseline resets made above.
                    imobj.EE_OBJ.RETIRE_AGE_DATE = string.IsNullOrEmpty(r["RETIRE_AGE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(r["RETIRE_AGE_DATE"]);
                    imobj.EE_OBJ.RETIRE_AGE = string.IsNullOrEmpty(r["RETIRE_AGE"].ToString()) ? 0 : Convert.ToDecimal(r["RETIRE_AGE"]);
                    imobj.EE_OBJ.PROBATION_PRD = string.IsNullOrEmpty(r["PROBATION_PRD"].ToString()) ? "0" : r["PROBATION_PRD"].ToString();
                    DataTable dtcompdef = imdal.LOAD_COMPANY_DEFAULT(imobj.EP_OBJ, dbconn);
                    if (dtcompdef != null && dtcompdef.Rows.Count > 0)
                    {
                        // Company defaults fill in only what the employee lacks: retirement age
                        // only when it is zero, and probation only when it is empty. Hired age is
                        // always taken from the company default when one exists.
                        if (imobj.EE_OBJ.RETIRE_AGE == 0) imobj.EE_OBJ.RETIRE_AGE = dtcompdef.Rows[0]["RETIRE_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(dtcompdef.Rows[0]["RETIRE_AGE"]);
                        if (string.IsNullOrEmpty(r["PROBATION_PRD"].ToString())) imobj.EE_OBJ.PROBATION_PRD = dtcompdef.Rows[0]["PROBATION_PRD"].ToString().Trim() == "" ? "0" : dtcompdef.Rows[0]["PROBATION_PRD"].ToString();
                        imobj.EE_OBJ.HIRED_AGE = dtcompdef.Rows[0]["HIRED_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(dtcompdef.Rows[0]["HIRED_AGE"]);
                    }

                    // A retirement date still at its default is computed from DOB and RETIRE_AGE
                    // after the company default has had its chance to fill the age. For example, a
                    // stored age of 0 with a company default of 60 gives a date based on 60.
                    if (imobj.EE_OBJ.RETIRE_AGE_DATE == new DateTime())
                        imobj.EE_OBJ.RETIRE_AGE_DATE = GetRetirementDate(imobj.EE_OBJ.DOB, imobj.EE_OBJ.RETIRE_AGE);
                    imobj.EE_OBJ.BATCH_GROUP = r["BATCH_GROUP"].ToString().Trim() == string.Empty ? "DEFAULT" : r["BATCH_GROUP"].ToString().Trim();
                    imobj.EE_OBJ.WP_TYPE = r["WP_TYPE"].ToString().Trim() == string.Empty ? "NA" : r["WP_TYPE"].ToString().Trim();
                    imobj.EE_OBJ.EP_TYPE = r["EP_TYPE"].ToString().Trim() == string.Empty ? "NA" : r["EP_TYPE"].ToString().Trim();
                    //PAY GROUP
                    pg.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                    // The pay group master is looked up for the import period's year, so a pay
                    // group that exists only in other years fails here.
                    pg.YEAR = Convert.ToInt32(imobj.PERIOD.Year);
                    dt = new DataTable();
                    dt = imdal.LOAD_PG_MASTER(pg, dbconn);

                    // A missing pay group master stops the import with an exception. This happens
                    // before the employee row is updated and before any address, progression or
                    // bank rows are written.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow r1 = dt.Rows[0];
                        pg.DAILYRATEFORMULA = r1["DAILYRATEFORMULA"].ToString().Trim();
                        pg.NPLFORMULA = r1["NPLFORMULA"].ToString().Trim();
                        pg.HOURWORKPERYEAR = r1["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(r1["HOURWORKPERYEAR"]) : 0;
                        pg.DAYWORKPERWEEK = r1["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(r1["DAYWORKPERWEEK"]) : 0;
                        pg.TOTALDAY = Convert.ToInt16(r1["TOTALDAY"]);
                        r1 = null;
                    }
                    else
                    {
                        throw new Exception("Paygroup [" + pg.PAY_GROUP + "] not found.Please check your import file.");
                    }

                    // Rate formulas and working hours and days fall back to the pay group values
                    // when the employee has none. For example, an empty HRS_WORK_PERYEAR takes the
                    // master's HOURWORKPERYEAR, or 0 when that is also empty.
                    imobj.EE_OBJ.DAYRATE_FMLR_CODE = r["DAYRATE_FMLR_CODE"].ToString().Trim() == string.Empty ? pg.DAILYRATEFORMULA.ToString() : r["DAYRATE_FMLR_CODE"].ToString().Trim();
                    imobj.EE_OBJ.NPLRATE_FMLR_CODE = r["NPLRATE_FMLR_CODE"].ToString().Trim() == string.Empty ? pg.NPLFORMULA.ToString() : r["NPLRATE_FMLR_CODE"].ToString().Trim();
                    imobj.EE_OBJ.HRS_WORK_PERYEAR = r["HRS_WORK_PERYEAR"].ToString().Trim() == string.Empty ? pg.HOURWORKPERYEAR : Convert.ToDouble(r["HRS_WORK_PERYEAR"]);
                    imobj.EE_OBJ.DAY_WORK_PERWEEK = r["DAY_WORK_PERWEEK"].ToString().Trim() == string.Empty ? pg.DAYWORKPERWEEK : Convert.ToDouble(r["DAY_WORK_PERWEEK"]);
                    // An empty bonus factor becomes an empty string for MALAYSIA and 1 for every
                    // other country.
                    imobj.EE_OBJ.BONUS_FACTOR = r["BONUS_FACTOR"].ToString().Trim() == string.Empty ? (accesstoken.Country == "MALAYSIA" ? "" : "1") : r["BONUS_FACTOR"].ToString().Trim();
                    imobj.EE_OBJ.IS_SEMI_MTH = r["IS_SEMI_MTH"].ToString().Trim() == string.Empty ? "F" : r["IS_SEMI_MTH"].ToString().Trim();
                    imobj.EE_OBJ.MID_MTH_PERCENT = r["MID_MTH_PERCENT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(r["MID_MTH_PERCENT"].ToString().Trim());

                    // When the casual_labour_system setting is 1, the semi-month flag becomes T
                    // even if the stored value is F.
                    if (lblStm == "1")
                    {
                        imobj.EE_OBJ.IS_SEMI_MTH = "T";
                    }
                    // Unlike the fields around it, an empty stored notice period keeps whatever
                    // the import object already held instead of taking a fixed default.
                    imobj.EE_OBJ.NOTICE_PRD = r["NOTICE_PRD"].ToString().Trim() == string.Empty ? imobj.EE_OBJ.NOTICE_PRD : r["NOTICE_PRD"].ToString().Trim();
                    imobj.EE_OBJ.NOTICE_BY = r["NOTICE_BY"].ToString().Trim() == string.Empty ? "M" : r["NOTICE_BY"].ToString().Trim();
                    // NK_NO and FUND_CLASS default to F when empty; IS_CHG_FUND is copied with no
                    // default.
                    imobj.EE_OBJ.NK_NO = r["NK_NO"].ToString().Trim() != string.Empty ? r["NK_NO"].ToString().Trim() : "F";
                    imobj.EE_OBJ.FUND_CLASS = r["FUND_CLASS"].ToString().Trim() != string.Empty ? r["FUND_CLASS"].ToString().Trim() : "F";
                    imobj.EE_OBJ.IS_CHG_FUND = r["IS_CHG_FUND"].ToString().Trim();
                    imobj.EE_OBJ.COST_CENTRE_CODE = r["COST_CENTRE_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["COST_CENTRE_CODE"].ToString().Trim();
                    imobj.EE_OBJ.DEPARTMENT_CODE = r["DEPARTMENT_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["DEPARTMENT_CODE"].ToString().Trim();
                    imobj.EE_OBJ.CATEGORY_CODE = r["CATEGORY_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["CATEGORY_CODE"].ToString().Trim();
                    imobj.EE_OBJ.OCCUPATION_CODE = r["OCCUPATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["OCCUPATION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.DIVISION_CODE = r["DIVISION_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["DIVISION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.SECTION_CODE = r["SECTION_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["SECTION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.JOBLEVEL = r["JOBLEVEL"].ToString().Trim() == string.Empty ? "NONE" : r["JOBLEVEL"].ToString().Trim();
                    imobj.EE_OBJ.GRADE = r["GRADE"].ToString().Trim() == string.Empty ? "NONE" : r["GRADE"].ToString().Trim();
                    imobj.EE_OBJ.CLASSIFICATION_CODE = r["CLASSIFICATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["CLASSIFICATION_CODE"].ToString().Trim();
                    imobj.EE_OBJ.JOB_GRADE = r["JOB_GRADE_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["JOB_GRADE_CODE"].ToString().Trim();

                    imobj.EE_OBJ.IC_CHECK_NO = r["IC_CHECK_NO"].ToString().Trim() == string.Empty ? "M" : r["IC_CHECK_NO"].ToString().Trim();
                    imobj.EE_OBJ.BASE_WAGE = r["BASE_WAGE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(r["BASE_WAGE"]);
                    // LOCATION and BRANCH are NONE for every token country except MALAYSIA, where
                    // they come from the stored row.
                    imobj.EE_OBJ.LOCATION = "NONE";
                    imobj.EE_OBJ.BRANCH = "NONE";
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        imobj.EE_OBJ.LOCATION = r["LOCATION_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["LOCATION_CODE"].ToString().Trim();
                        imobj.EE_OBJ.BRANCH = r["BRANCH_CODE"].ToString().Trim() == string.Empty ? "NONE" : r["BRANCH_CODE"].ToString().Trim();

                        // For MALAYSIA, an employee whose NATIONAL_CODE is neither MY nor MAL has
                        // the fund levy reset to NONE and the employer reference cleared,
                        // overriding the values set above.
                        if ((imobj.EE_OBJ.NATIONAL_CODE != "MY") && (imobj.EE_OBJ.NATIONAL_CODE != "MAL"))
                        {
                            imobj.EE_OBJ.FUND_LEVY = "NONE";
                            imobj.EE_OBJ.EMPLOYER_CPF_REF = string.Empty;
                        }
                    }
                    // Stored confirmation dates are kept here. If the confirm-on date is empty,
                    // the employment step later derives both dates from the probation period.
                    imobj.ET_OBJ.CONFIRM_ON_DATE = r["CONFIRM_ON_DATE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(r["CONFIRM_ON_DATE"]);
                    imobj.ET_OBJ.CONFIRM_DUE_DATE = r["CONFIRM_DUE_DATE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(r["CONFIRM_DUE_DATE"]);
                    // The stored password is re-encrypted according to the import flags.
                    // PwdEncrypt 1 uses RijndaelEncrypt; PwdEncrypt 2 or EncryptEpayslip uses
                    // EncryptUtil.AesEncrypt; otherwise the loaded value is kept.
                    imobj.EE_OBJ.E_PASS = empbal.GetEpassByEmpNo(imobj.EE_OBJ.EMP_NO, accesstoken.Country, dbconn);
                    string epwd = imobj.EE_OBJ.E_PASS;
                    if (imobj.EE_OBJ.PwdEncrypt == "1")
                    {
                        RijndaelEncrypt obj = new RijndaelEncrypt();
                        imobj.EE_OBJ.E_PASS = obj.Encrypting(imobj.EE_OBJ.E_PASS);
                    }
                    else if (imobj.EE_OBJ.EncryptEpayslip || imobj.EE_OBJ.PwdEncrypt == "2")
                    {
                        imobj.EE_OBJ.E_PASS = EncryptUtil.AesEncrypt(imobj.EE_OBJ.E_PASS);
                    }
                    // A non-empty result shorter than 15 characters is replaced by the loaded
                    // value epwd, so it is written as loaded rather than as the encryption output.
                    // An empty result stays empty.
                    if (imobj.EE_OBJ.E_PASS != string.Empty)
                    {
                        if (imobj.EE_OBJ.E_PASS.Length < 15) imobj.EE_OBJ.E_PASS = epwd;
                    }
                    // The bank fields come from the stored row and feed the Bank setup and Bank
                    // Data regions. Without an existing row, those regions use whatever BK_OBJ
                    // held on entry.
                    imobj.BK_OBJ.BANK_ID = r["BANK_ID"].ToString().Trim();
                    imobj.BK_OBJ.BANK_BRANCH = r["BANK_BRANCH_CODE"].ToString().Trim();
                    imobj.BK_OBJ.BANK_AC_NO = r["BANK_AC_NO"].ToString().Trim();
                    // With no stored EMP_NAME, the name is built from first, middle and surname in
                    // the order set by seq_of_name. With first A, middle B and surname C: LFM
                    // gives C A B, L,FM gives C, A B, and any other setting gives A B C. b1 tracks
                    // whether a part has been written, so a missing part adds no extra space or
                    // comma.
                    if (r["EMP_NAME"].ToString().Trim() == string.Empty)
                    {
                        bool b1 = false;
                        string strName = string.Empty;
                        string FirstName = r["FIRSTNAME"].ToString().Trim();
                        string MiddleName = r["MIDDLENAME"].ToString().Trim();
                        string SurName = r["SURNAME"].ToString().Trim();
                        if (seqOfName == "LFM" || seqOfName == "L,FM")
                        {
                            if (SurName != string.Empty)
                            {
                                strName = SurName;
                                b1 = true;
                            }
                            if (FirstName != string.Empty)
                            {
                                if (b1)
                                {
                                    if (seqOfName == "L,FM")
                                        strName = strName + ", " + FirstName;
                                    else
                                        strName = strName + " " + FirstName;
                                }
                                else
                                    strName = FirstName;
                                b1 = true;
                            }
                            if (MiddleName != string.Empty)
                            {
                                if (b1) strName = strName + " " + MiddleName;
                                else
                                    strName += MiddleName;
                            }
                        }
                        else
                        {
                            if (FirstName != string.Empty)
                            {
                                strName = FirstName;
                                b1 = true;
                            }
                            if (MiddleName != string.Empty)
                            {
                                if (b1) strName = strName + " " + MiddleName;
                                else
                                    strName = MiddleName;
                                b1 = true;
                            }

                            if (SurName != string.Empty)
                            {
                                if (b1)
                                    strName = strName + " " + SurName;
                                else
                                    strName += SurName;
                            }
                        }
                        imobj.EE_OBJ.EMP_NAME = strName;
                    }
                    else
                    {
                        imobj.EE_OBJ.EMP_NAME = r["EMP_NAME"].ToString().Trim();
                    }

                    // The leave and benefit scheme object is filled from the stored row here and
                    // inserted later, in the leave & benefit scheme region. An empty leave
                    // effective date is replaced by the hire date there.
                    imobj.LBS_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    imobj.LBS_OBJ.LEAVE_SCHEME = r["LEAVE_SCHEME"].ToString().Trim() == string.Empty ? "NONE" : r["LEAVE_SCHEME"].ToString().Trim();
                    imobj.LBS_OBJ.LV_EFF_DATE = string.IsNullOrEmpty(r["LV_EFF_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(r["LV_EFF_DATE"]);
                    imobj.LBS_OBJ.OLD_LV_SCHEME = "NONE";
                    imobj.LBS_OBJ.OLD_BF_SCHEME = "NONE";
                    imobj.LBS_OBJ.BENEFIT_SCHEME = r["BENEFIT_SCHEME"].ToString().Trim() == string.Empty ? "NONE" : r["BENEFIT_SCHEME"].ToString().Trim();
                    imobj.LBS_OBJ.BF_EFF_DATE = string.IsNullOrEmpty(r["BF_EFF_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(r["BF_EFF_DATE"]);
                    imobj.EE_OBJ.LEAVE_SCHEME = imobj.LBS_OBJ.LEAVE_SCHEME;

                    // For one interface company value, the stored termination status is kept on
                    // EE_OBJ. The employment step later copies it into EMPLOYMENT_STATUS for that
                    // same interface.
                    if (InterfaceCompanies == "ITSO")
                        imobj.EE_OBJ.TERMINATION_STATUS = r["TERMINATION_STATUS"].ToString().Trim();

                    // For one customization code and one interface company value, an empty title
                    // is derived from SEX: M gives MR, and any other value, including empty, gives
                    // MS.
                    if (accesstoken.Customize_Company == "TELRIREX" || InterfaceCompanies == "PELBENOR")
                        imobj.EE_OBJ.SEX_TITLE = string.IsNullOrEmpty(r["SEX_TITLE"].ToString().Trim()) ? (r["SEX"].ToString().Trim() == "M" ? "MR" : "MS") : r["SEX_TITLE"].ToString().Trim();


                    // The employee row is written only after every field above has been derived,
                    // and before the addresses, which carry its EMP_NO and COMPANY_CODE.
                    imdal.UPDATE_EMPLOYEE(imobj.EE_OBJ, dbconn, accesstoken.Customize_Company);

                    #region Addresses
                    // Up to five address records are built, each only when at least one of its
                    // trigger columns is non-empty. ADDRESSTYPE records which column group a
                    // record came from.
                    List<ADDRESS_OBJ> aot = new List<ADDRESS_OBJ>();
                    ADDRESS_OBJ ao = new ADDRESS_OBJ();
                    // The group built from the residential columns is the only one marked
                    // ISDEFAULT T. It takes the imported country, and its email is lowercased
                    // unless isContainsLower is non-zero.
                    if (r["ADDR1"].ToString().Trim() != string.Empty || r["EMAIL_AC_NO"].ToString().Trim().ToLower() != string.Empty || r["MOBILE_PHONE"].ToString().Trim() != string.Empty)
                    {
                        ao.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        ao.ADDRESS1 = r["ADDR1"].ToString().Trim();
                        ao.ADDRESS2 = r["ADDR2"].ToString().Trim();
                        ao.ADDRESS3 = r["ADDR3"].ToString().Trim();
                        ao.HOMENO = r["TEL_NO_HOME"].ToString().Trim();
                        ao.POSTAL = r["POSTAL_CODE"].ToString().Trim();
                        ao.EMAIL = isContainsLower == 0 ? r["EMAIL_AC_NO"].ToString().Trim().ToLower() : r["EMAIL_AC_NO"].ToString().Trim();
                        // For one customization code, API imports leave the mobile number blank
                        // instead of copying it.
                        ao.MOBILENO = (accesstoken.Customize_Company == "DXE" && imobj.IsApiImport) ? "" : r["MOBILE_PHONE"].ToString().Trim();
                        ao.OFFICEEX = r["TEL_EXT"].ToString().Trim();
                        ao.OFFICEPHONE = r["TEL_NO"].ToString().Trim();
                        ao.ADDRESSTYPE = "6";
                        ao.COMPANY = imobj.EE_OBJ.COMPANY_CODE;
                        ao.ISDEFAULT = "T";
                        ao.COUNTRY = country;
                        // The personal email is set only when extraParams holds
                        // isPersonalEmailContain with the value T.
                        if (imobj.extraParams != null && imobj.extraParams.ContainsKey("isPersonalEmailContain") && imobj.extraParams["isPersonalEmailContain"].ToString() == "T")
                            ao.PERSONALEMAIL = personalEmail;
                        ao.SPOUSE_NAME = "";
                        aot.Add(ao);
                    }
                    // This second record is also created when only EMAIL_AC_NO is filled; its
                    // address lines are then empty, and it does not carry the email itself.
                    if (r["ADDRO1"].ToString().Trim() != string.Empty || r["EMAIL_AC_NO"].ToString().Trim().ToLower() != string.Empty)
                    {
                        ao = new ADDRESS_OBJ();
                        ao.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        ao.ADDRESS1 = r["ADDRO1"].ToString().Trim();
                        ao.ADDRESS2 = r["ADDRO2"].ToString().Trim();
                        ao.ADDRESS3 = r["ADDRO3"].ToString().Trim();
                        ao.ADDRESSTYPE = "2";
                        ao.COMPANY = imobj.EE_OBJ.COMPANY_CODE;
                        ao.ISDEFAULT = "F";
                        ao.COUNTRY = oversea_Country;
                        ao.POSTAL = r["OPOSTAL_CODE"].ToString().Trim();
                        ao.SPOUSE_NAME = "";
                        aot.Add(ao);
                    }
                    // The spouse record takes its relationship from EMG_CONTACT_RELATION, the same
                    // column the first emergency record uses.
                    if (r["SPOUSE_ADDRESS1"].ToString().Trim() != string.Empty || r["SPOUSE_NAME"].ToString().Trim() != string.Empty || r["SPOUSE_MPHONE"].ToString().Trim() != string.Empty || r["SPOUSE_EMAIL"].ToString().Trim() != string.Empty || r["SPOUSE_PHONE"].ToString().Trim() != string.Empty)
                    {
                        ao = new ADDRESS_OBJ();
                        ao.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        ao.ADDRESS1 = r["SPOUSE_ADDRESS1"].ToString().Trim();
                        ao.ADDRESS2 = r["SPOUSE_ADDRESS2"].ToString().Trim();
                        ao.ADDRESS3 = r["SPOUSE_ADDRESS3"].ToString().Trim();
                        ao.EMAIL = r["SPOUSE_EMAIL"].ToString().Trim();
                        ao.FAXNUMBER = r["SPOUSE_FAX"].ToString().Trim();
                        ao.RELATIONSHIP = r["EMG_CONTACT_RELATION"].ToString().Trim();
                        ao.MOBILENO = r["SPOUSE_MPHONE"].ToString().Trim();
                        ao.HOMENO = r["SPOUSE_PHONE"].ToString().Trim();
                        ao.POSTAL = r["SPOUSE_POSTAL"].ToString().Trim();
                        ao.ADDRESSTYPE = "3";
                        ao.COMPANY = imobj.EE_OBJ.COMPANY_CODE;
                        ao.ISDEFAULT = "F";
                        ao.COUNTRY = spoCountry;
                        ao.SPOUSE_NAME = r["SPOUSE_NAME"].ToString().Trim();
                        aot.Add(ao);
                    }
                    // For the first emergency contact, EMG_EMAIL1 goes into PERSONALEMAIL rather
                    // than EMAIL.
                    if (r["EMG_ADDRESS1"].ToString().Trim() != string.Empty || r["EMERGENCY_CONTACT"].ToString().Trim() != string.Empty || r["EMG_TEL"].ToString().Trim() != string.Empty || r["EMG_MOBILE1"].ToString().Trim() != string.Empty || r["EMG_EMAIL1"].ToString().Trim() != string.Empty)
                    {

                        ao = new ADDRESS_OBJ();
                        ao.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        ao.ADDRESS1 = r["EMG_ADDRESS1"].ToString().Trim();
                        ao.ADDRESS2 = r["EMG_ADDRESS2"].ToString().Trim();
                        ao.ADDRESS3 = r["EMG_ADDRESS3"].ToString().Trim();
                        ao.POSTAL = r["EMG_POSTAL"].ToString().Trim();
                        ao.RELATIONSHIP = r["EMG_CONTACT_RELATION"].ToString().Trim();
                        ao.PERSON_NAME = r["EMERGENCY_CONTACT"].ToString().Trim();
                        ao.HOMENO = r["EMG_TEL"].ToString().Trim();
                        ao.MOBILENO = r["EMG_MOBILE1"].ToString().Trim();
                        ao.ADDRESSTYPE = "4";
                        ao.COMPANY = imobj.EE_OBJ.COMPANY_CODE;
                        ao.ISDEFAULT = "F";
                        ao.COUNTRY = emg_Country;
                        ao.PERSONALEMAIL = r["EMG_EMAIL1"].ToString().Trim();
                        aot.Add(ao);
                    }

                    // The second emergency contact takes its relationship from EMG_ALIAS and its
                    // country from the imported EMG_COUNTRY2.
                    if (r["EMG_ADDR21"].ToString().Trim() != string.Empty || r["EMERGENCY_CONTACT2"].ToString().Trim() != string.Empty || r["EMG_TEL2"].ToString().Trim() != string.Empty || r["EMG_MOBILE2"].ToString().Trim() != string.Empty || r["EMG_EMAIL2"].ToString().Trim() != string.Empty)
                    {
                        ao = new ADDRESS_OBJ();
                        ao.EMP_NO = imobj.EE_OBJ.EMP_NO;
                        ao.ADDRESS1 = r["EMG_ADDR21"].ToString().Trim();
                        ao.ADDRESS2 = r["EMG_ADDR22"].ToString().Trim();
                        ao.ADDRESS3 = r["EMG_ADDR23"].ToString().Trim();
                        ao.POSTAL = r["EMG_POSTAL2"].ToString().Trim();
                        ao.RELATIONSHIP = r["EMG_ALIAS"].ToString().Trim();
                        ao.PERSON_NAME = r["EMERGENCY_CONTACT2"].ToString().Trim();
                        ao.HOMENO = r["EMG_TEL2"].ToString().Trim();
                        ao.MOBILENO = r["EMG_MOBILE2"].ToString().Trim();
                        ao.ADDRESSTYPE = "5";
                        ao.COMPANY = imobj.EE_OBJ.COMPANY_CODE;
                        ao.ISDEFAULT = "F";
                        ao.COUNTRY = emg_Country2;
                        ao.PERSONALEMAIL = r["EMG_EMAIL2"].ToString().Trim();
                        aot.Add(ao);
                    }
                    // Records are inserted in the order they were built, with one INSERT_ADDRESSES
                    // call per record.
                    for (int i = 0; i < aot.Count; i++)
                    {
                        imdal.INSERT_ADDRESSES(aot[i], dbconn);
                    }
                    aot = null;
                    ao = null;
                    // The Chinese name update runs unless the disabled_name_zh setting is 1 after
                    // trimming.
                    string disableNameZh = sdal.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "disabled_name_zh" }, dbconn).Trim();
                    if (disableNameZh != "1") imdal.UpdateEmployeeChineseName(imobj.EE_OBJ.EMP_NO, dbconn);

                    #endregion

                    dt = new DataTable();
                }
                #endregion

                #region Employee progression
                // Progression is skipped for one customization code (compared case-insensitively
                // after trimming), for several interface company values, and for one further
                // customization code. In those cases no progression row is written here.
                bool skipProgression = false;
                if (accesstoken.Customize_Company.ToLower().Trim() == "ultipro")
                    skipProgression = true;
                else if (InterfaceCompanies == "ITSO" || InterfaceCompanies == "MOS")
                    skipProgression = true;
                else if (InterfaceCompanies == "darwinbox" || accesstoken.Customize_Company == "TELRIREX" || InterfaceCompanies == "AMPL")
                    skipProgression = true;

                if (!skipProgression)
                {
                    // The progression record uses the token country, overwriting the COUNTRY_NAME
                    // set in the update branch.
                    imobj.EP_OBJ.COUNTRY = accesstoken.Country;
                    // An imported progression code is kept; an empty one is chosen from the hire
                    // month. The hire date becomes a yyyyMM number with a zero-padded month (month
                    // 3 becomes 03) and is compared with PERIOD.Value. Earlier than the import
                    // period gives FSTART; the same or later gives FJOIN; a default hire date
                    // keeps FSTART.
                    if (imobj.EP_OBJ.CODE == string.Empty)
                    {
                        imobj.EP_OBJ.CODE = "FSTART";
                        if (imobj.EE_OBJ.HIRED_DATE != new DateTime())
                        {
                            string hiredPeriod = imobj.EE_OBJ.HIRED_DATE.Year.ToString() + imobj.EE_OBJ.HIRED_DATE.Month.ToString().PadLeft(2, '0');
                            if (Convert.ToInt32(hiredPeriod) < Convert.ToInt32(imobj.PERIOD.Value))
                                imobj.EP_OBJ.CODE = "FSTART";
                            else
                                imobj.EP_OBJ.CODE = "FJOIN";
                        }
                    }
                    // For two customization codes, API imports use FJOIN regardless of the choice
                    // above or any imported code.
                    if ((accesstoken.Customize_Company.ToLower() == "apbs" || accesstoken.Customize_Company.ToUpper() == "DXE") && imobj.IsApiImport)
                    {
                        imobj.EP_OBJ.CODE = "FJOIN";
                    }
                    // All progression dates start at the hire date, both salaries equal BASE_WAGE
                    // with a zero increment at 100 percent, and empty organisation codes become
                    // NONE.
                    imobj.EP_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    imobj.EP_OBJ.INCRE_REVIEW_DATE = imobj.EE_OBJ.HIRED_DATE;
                    imobj.EP_OBJ.NEXT_INCR_DATE = imobj.EE_OBJ.HIRED_DATE;
                    imobj.EP_OBJ.PAY_EFFECTIVE_DATE = imobj.EE_OBJ.HIRED_DATE;
                    imobj.EP_OBJ.PROGRESSION_DATE = imobj.EE_OBJ.HIRED_DATE;
                    imobj.EP_OBJ.SALARY_SCALE = "NONE";
                    imobj.EP_OBJ.PERCENTAMT = 100;
                    imobj.EP_OBJ.IS_DELETE = "0";
                    imobj.EP_OBJ.COMPANYCODE = imobj.EE_OBJ.COMPANY_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.COMPANY_CODE;
                    imobj.EP_OBJ.ANNUALINC = 0;
                    imobj.EP_OBJ.NVCACCUM = 0;
                    imobj.EP_OBJ.AIPERCENT = 0;
                    imobj.EP_OBJ.NVCPERCENT = 0;
                    imobj.EP_OBJ.NVC = 0;
                    imobj.EP_OBJ.NVCMAX = 0;
                    imobj.EP_OBJ.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                    imobj.EP_OBJ.CREATION_DATE = imobj.EE_OBJ.HIRED_DATE;
                    imobj.EP_OBJ.LASTUPDATEDATE = imobj.EE_OBJ.LASTUPDATEDATE;
                    imobj.EP_OBJ.DEPARTMENT = imobj.EE_OBJ.DEPARTMENT_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.DEPARTMENT_CODE;
                    imobj.EP_OBJ.SECTION = imobj.EE_OBJ.SECTION_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.SECTION_CODE;
                    imobj.EP_OBJ.JOBGRADE = imobj.EE_OBJ.JOB_GRADE == string.Empty ? "NONE" : imobj.EE_OBJ.JOB_GRADE;
                    imobj.EP_OBJ.CATEGORY = imobj.EE_OBJ.CATEGORY_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.CATEGORY_CODE;
                    imobj.EP_OBJ.OCCUPATION = imobj.EE_OBJ.OCCUPATION_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.OCCUPATION_CODE;
                    imobj.EP_OBJ.GRADE = imobj.EE_OBJ.GRADE == string.Empty ? "NONE" : imobj.EE_OBJ.GRADE;
                    imobj.EP_OBJ.COSTCENTRE = imobj.EE_OBJ.COST_CENTRE_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.COST_CENTRE_CODE;
                    imobj.EP_OBJ.DIVISION = imobj.EE_OBJ.DIVISION_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.DIVISION_CODE;
                    imobj.EP_OBJ.CLASSIFICATION_CODE = imobj.EE_OBJ.CLASSIFICATION_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.CLASSIFICATION_CODE;
                    imobj.EP_OBJ.COMPANYCODE = imobj.EE_OBJ.COMPANY_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.COMPANY_CODE;
                    imobj.EP_OBJ.JOBLEVEL = imobj.EE_OBJ.JOBLEVEL == string.Empty ? "NONE" : imobj.EE_OBJ.JOBLEVEL;
                    imobj.EP_OBJ.OLD_SALARY = imobj.EE_OBJ.BASE_WAGE;
                    imobj.EP_OBJ.NEW_SALARY = imobj.EE_OBJ.BASE_WAGE;
                    imobj.EP_OBJ.INCREMENT_AMT = 0;
                    imobj.EP_OBJ.LOCATION = imobj.EE_OBJ.LOCATION;
                    imobj.EP_OBJ.BRANCH = imobj.EE_OBJ.BRANCH;
                    // imobj.EP_OBJ keeps these values after the insert and is passed to
                    // LOAD_EMP_PROS_EMP_NO_DATE in the Service region.
                    imdal.INSERT_EMPPROS(imobj.EP_OBJ, dbconn);
                }
                #endregion

                #region Employee misc
                // Empty misc flags default to IR21 0, DEMERIT_INDICATOR N and NO_SDF F. The row is
                // inserted only when LOAD_EMPMISC returns zero or less, so an existing misc row is
                // left unchanged.
                imobj.EM_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                imobj.EM_OBJ.IR21 = imobj.EM_OBJ.IR21 == string.Empty ? "0" : imobj.EM_OBJ.IR21;
                imobj.EM_OBJ.DEMERIT_INDICATOR = imobj.EM_OBJ.DEMERIT_INDICATOR == string.Empty ? "N" : imobj.EM_OBJ.DEMERIT_INDICATOR;
                imobj.EM_OBJ.NO_SDF = imobj.EM_OBJ.NO_SDF == string.Empty ? "F" : imobj.EM_OBJ.NO_SDF;
                imobj.EM_OBJ.LASTUPDATEDATE = imobj.EE_OBJ.LASTUPDATEDATE;
                if (imdal.LOAD_EMPMISC(imobj.EM_OBJ, dbconn) <= 0)
                {
                    imdal.INSERT_EMPMISC(imobj.EM_OBJ, dbconn);
                }
                #endregion

                #region Bank setup
                // strBank is the trimmed, upper-cased bank id, so values such as cheq or " Cash "
                // are treated as CHEQ and CASH below.
                strBank = imobj.BK_OBJ.BANK_ID.Trim().ToUpper();
                // This country test uses imobj.COUNTRY_NAME rather than the token. For MALAYSIA,
                // the branch is set to NON before the real bank row is written.
                if (imobj.COUNTRY_NAME == "MALAYSIA")
                {
                    imobj.BK_OBJ.BANK_BRANCH = "NON";
                }
                #endregion

                #region Bank Data
                // Any bank id other than empty, CHEQ or CASH is written as the default account,
                // taking 100 percent in FCurrency.
                if ((strBank != string.Empty) && (strBank != "CHEQ") && (strBank != "CASH"))
                {
                    boAns = true;
                    imobj.BK_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    imobj.BK_OBJ.IS_DEFAULT = "T";
                    imobj.BK_OBJ.AMOUNT = 0;
                    imobj.BK_OBJ.PERCENT_ = 100;
                    imobj.BK_OBJ.CURR_CODE = FCurrency;
                    imobj.BK_OBJ.MULTI_CURR_FLAG = "F";
                    imobj.BK_OBJ.REFERENCE_NO = "";
                    imobj.BK_OBJ.PARTICULAR = "";
                    imobj.BK_OBJ.IS_DELETE = "0";
                    imdal.INSERT_BANK(imobj.BK_OBJ, dbconn);
                    boAns = true;
                }
                // Two more rows, CHEQ then CASH, are always inserted, each on a fresh BANK_OBJ
                // with branch 000. The one named by strBank takes 100 percent and default T; the
                // other takes 0 and F. With a real bank both take 0 and F, and with an empty id
                // both take 0 and F, leaving no default account.
                for (int x = 0; x < 2; x++)
                {
                    imobj.BK_OBJ = new BANK_OBJ();
                    if (x == 0)
                    {
                        imobj.BK_OBJ.BANK_ID = "CHEQ";
                        imobj.BK_OBJ.BANK_BRANCH = "000";
                        if (strBank == "CHEQ")
                        {
                            imobj.BK_OBJ.PERCENT_ = 100;
                            imobj.BK_OBJ.IS_DEFAULT = "T";
                            imobj.BK_OBJ.BANK_BRANCH = "000";
                        }
                        else
                        {
                            // boAns was set true just above under this same condition, so this
                            // branch gives 0 percent and F.
                            if ((strBank != string.Empty) && (strBank != "CHEQ") && (strBank != "CASH"))
                            {
                                imobj.BK_OBJ.PERCENT_ = boAns ? 0 : 100;
                                imobj.BK_OBJ.IS_DEFAULT = boAns ? "F" : "T";
                            }
                            else
                            {
                                imobj.BK_OBJ.PERCENT_ = 0;
                                imobj.BK_OBJ.IS_DEFAULT = "F";
                            }
                        }
                    }
                    if (x == 1)
                    {
                        imobj.BK_OBJ.BANK_ID = "CASH";
                        imobj.BK_OBJ.BANK_BRANCH = "000";
                        if (strBank == "CASH")
                        {
                            imobj.BK_OBJ.PERCENT_ = 100;
                            imobj.BK_OBJ.IS_DEFAULT = "T";
                            imobj.BK_OBJ.BANK_BRANCH = "000";
                        }
                        else
                        {
                            if ((strBank != string.Empty) && (strBank != "CHEQ") && (strBank != "CASH"))
                            {
                                imobj.BK_OBJ.PERCENT_ = boAns ? 0 : 100;
                                imobj.BK_OBJ.IS_DEFAULT = boAns ? "F" : "T";
                            }
                            else
                            {
                                imobj.BK_OBJ.PERCENT_ = 0;
                                imobj.BK_OBJ.IS_DEFAULT = "F";
                            }
                        }
                    }
                    imobj.BK_OBJ.MULTI_CURR_FLAG = "F";
                    imobj.BK_OBJ.CURR_CODE = FCurrency;
                    imobj.BK_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    imobj.BK_OBJ.AMOUNT = 0;
                    imobj.BK_OBJ.IS_DELETE = "0";
                    imdal.INSERT_BANK(imobj.BK_OBJ, dbconn);
                    // imobj.BK_OBJ is null once this loop ends.
                    imobj.BK_OBJ = null;
                }

                #endregion
                #region EmployeeMonitor
                // Employment is written only when the termination date's year is before 1900, a
                // range that includes the default DateTime.
                if (imobj.EE_OBJ.TERMINATION_DATE.Year < 1900)
                {
                    // An empty probation period becomes 0, so the numeric conversions below have a
                    // value to read.
                    if (imobj.EE_OBJ.PROBATION_PRD.Trim() == string.Empty)
                    {
                        imobj.EE_OBJ.PROBATION_PRD = "0";
                    }
                    // for empmonitor
                    if (imobj.ET_OBJ.CONFIRM_ON_DATE == new DateTime())
                    {
                        // With no confirmation date, the confirm-on date is the hire date plus the
                        // probation months, and the due date is one day earlier. For example,
                        // probation 3 gives the hire date plus three months and the day before
                        // that. Probation 0 leaves both dates at the default, and Convert.ToInt16
                        // requires whole-number text here.
                        imobj.ET_OBJ.CONFIRM_ON_DATE = imobj.EE_OBJ.PROBATION_PRD != "0" ? imobj.EE_OBJ.HIRED_DATE.AddMonths(Convert.ToInt16(imobj.EE_OBJ.PROBATION_PRD)) : new DateTime();
                        imobj.ET_OBJ.CONFIRM_DUE_DATE = imobj.EE_OBJ.PROBATION_PRD != "0" ? imobj.ET_OBJ.CONFIRM_ON_DATE.AddDays(-1) : new DateTime();
                    }
                    imobj.ET_OBJ.PROBATION_PRD = Convert.ToDouble(imobj.EE_OBJ.PROBATION_PRD);
                    imobj.ET_OBJ.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    imobj.ET_OBJ.IS_DELETE = "0";
                    imobj.ET_OBJ.RESTRAINT = "N";
                    // Status starts as AC and becomes TD when a termination date later than the
                    // default DateTime is present.
                    imobj.ET_OBJ.EMPLOYMENT_STATUS = "AC";
                    if (imobj.EE_OBJ.TERMINATION_DATE > new DateTime())
                    {
                        imobj.ET_OBJ.EMPLOYMENT_STATUS = "TD";
                    }
                    imobj.ET_OBJ.EFFECTIVE_DATE = imobj.EE_OBJ.HIRED_DATE;
                    imobj.ET_OBJ.NSS_STATUS = "N";
                    imobj.ET_OBJ.IC_CHECK_NO = "M";
                    imobj.ET_OBJ.DEMERIT_INDICATOR = "N";
                    imobj.ET_OBJ.LASTUPDATEDATE = imobj.EE_OBJ.LASTUPDATEDATE;
                    imobj.ET_OBJ.TENURE_SERV = "NONE";
                    imobj.ET_OBJ.RETIRE_AGE_DATE = imobj.EE_OBJ.RETIRE_AGE_DATE;
                    imobj.ET_OBJ.RETIRE_AGE = Convert.ToDouble(imobj.EE_OBJ.RETIRE_AGE);
                    // The employee's FCURR_CODE fills both currency fields when present; otherwise
                    // the token-derived FCurrency does.
                    if (imobj.EE_OBJ.FCURR_CODE.Trim() != string.Empty)
                    {
                        imobj.ET_OBJ.FCURR_CODE = imobj.EE_OBJ.FCURR_CODE;
                        imobj.ET_OBJ.CURR_CODE = imobj.EE_OBJ.FCURR_CODE;
                    }
                    else
                    {
                        imobj.ET_OBJ.FCURR_CODE = FCurrency;
                        imobj.ET_OBJ.CURR_CODE = FCurrency;
                    }

                    if (imobj.ET_OBJ.EMPLOYMENT_STATUS == "F")
                        imobj.ET_OBJ.EMPLOYMENT_STATUS = "AC";
                    if (imobj.ET_OBJ.EMPLOYMENT_STATUS == "R" || imobj.ET_OBJ.EMPLOYMENT_STATUS == "T")
                        imobj.ET_OBJ.EMPLOYMENT_STATUS = "TD";

                    // For one interface company value, the status is replaced, after the remapping
                    // above, by the termination status kept from the stored row.
                    if (InterfaceCompanies == "ITSO")
                        imobj.ET_OBJ.EMPLOYMENT_STATUS = imobj.EE_OBJ.TERMINATION_STATUS;

                    // The employment row is inserted first, and the employee is then updated from
                    // the same ET_OBJ, which holds the values set in this region.
                    imdal.INSERT_EMPLOYMENT(imobj.ET_OBJ, dbconn, InterfaceCompanies);

                    imdal.UPDATE_EMPLOYEE_BY_EMPLOYMENT(imobj.ET_OBJ, dbconn);

                }
                #endregion

                #region leave & benefit scheme
                // This region is skipped for the same case-insensitive customization code that
                // skips progression.
                if (accesstoken.Customize_Company.ToLower().Trim() != "ultipro")
                {
                    if (imobj.LBS_OBJ.LV_EFF_DATE == new DateTime())
                        imobj.LBS_OBJ.LV_EFF_DATE = imobj.EE_OBJ.HIRED_DATE;
                    // One LBS_OBJ serves three inserts. With TYPE L it goes to the leave scheme
                    // insert, whose returned key is stored in FK_LV; it then goes with TYPE B to
                    // the benefit scheme insert and the leave promote insert, so FK_LV is already
                    // set when those two receive it.
                    imobj.LBS_OBJ.ACTION_CODE = "N";
                    imobj.LBS_OBJ.TYPE = "L";
                    imobj.LBS_OBJ.FK_LV = imdal.INSERT_LEAVE_SCHEME(imobj.LBS_OBJ, dbconn);
                    imobj.LBS_OBJ.TYPE = "B";
                    imdal.INSERT_BENEFIT_SCHEME(imobj.LBS_OBJ, dbconn);
                    imdal.INSERT_LEAVE_PROMOTE(imobj.LBS_OBJ, dbconn);
                }
                #endregion
                #region  hired date year
                // For an employee with a hire date, one cost centre row is inserted per period at
                // 100 percent, with an empty cost centre or department stored as NONE.
                if (imobj.EE_OBJ.HIRED_DATE != new DateTime())
                {
                    List<string> lstring = new List<string>();
                    // ProjectStartYear and PeriodInYearRange build the period list from
                    // PROJECT_START_YEAR, the hire date and the current year.
                    int startyear = EmployeeBAL.ProjectStartYear(imobj.PERIOD.PROJECT_START_YEAR, imobj.EE_OBJ.HIRED_DATE);
                    lstring = EmployeeBAL.PeriodInYearRange(startyear, Convert.ToDateTime(DateTime.Now).Year);
                    for (int y = 0; y < lstring.Count; y++)
                    {
                        COSTCTR_OBJ costctr = new COSTCTR_OBJ();
                        costctr.EMPCODE = imobj.EE_OBJ.EMP_NO;
                        costctr.PERIOD = lstring[y].ToString();
                        costctr.COST_CENTRE = imobj.EE_OBJ.COST_CENTRE_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.COST_CENTRE_CODE;
                        costctr.DEPARTMENT = imobj.EE_OBJ.DEPARTMENT_CODE == string.Empty ? "NONE" : imobj.EE_OBJ.DEPARTMENT_CODE;
                        costctr.D_PERCENT = 100;
                        imdal.INSERT_COSTCTR(costctr, dbconn);
                    }
                }
                #endregion

                #region paygroup
                // bnew becomes true when the employee already has pay group detail rows for the
                // pay group and year. Each master detail week row, with WEEKNUMBER and DAY1 to
                // DAY10, is then updated in place if so and inserted otherwise. This bnew is the
                // method's return value.
                EmployeePaygroupDetailDAL paygroupdal1 = new EmployeePaygroupDetailDAL();
                dt = new DataTable();
                pg = new PAYGROUP_OBJ();
                pg.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                pg.EMP_NO = imobj.EE_OBJ.EMP_NO;
                pg.YEAR = Convert.ToInt32(imobj.PERIOD.Year);
                bnew = imdal.LOAD_EMP_PG_DETIAL(pg, dbconn).Rows.Count > 0;
                dt = imdal.LOAD_PG_DETAIL(pg, dbconn);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow r1 = dt.Rows[i];
                    pg = new PAYGROUP_OBJ();
                    pg.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                    pg.EMP_NO = imobj.EE_OBJ.EMP_NO;
                    pg.YEAR = Convert.ToInt32(imobj.PERIOD.Year);
                    pg.WEEKNUMBER = Convert.ToInt16(r1["WEEKNUMBER"]);
                    pg.DAY1 = r1["DAY1"].ToString();
                    pg.DAY2 = r1["DAY2"].ToString();
                    pg.DAY3 = r1["DAY3"].ToString();
                    pg.DAY4 = r1["DAY4"].ToString();
                    pg.DAY5 = r1["DAY5"].ToString();
                    pg.DAY6 = r1["DAY6"].ToString();
                    pg.DAY7 = r1["DAY7"].ToString();
                    pg.DAY8 = r1["DAY8"].ToString();
                    pg.DAY9 = r1["DAY9"].ToString();
                    pg.DAY10 = r1["DAY10"].ToString();
                    if (bnew)
                    {
                        imdal.UPDATE_EMP_PG_DETIAL(pg, dbconn);
                    }
                    else
                    {
                        imdal.INSERT_EMP_PG_DETIAL(pg, dbconn);
                    }
                }
                #endregion
                #region Employee Calendar
                // The calendar range comes from the pay group master's minimum and maximum dates
                // when either is present and later than the default DateTime. Once boolDate is set
                // by either bound, the master row's STARTDATE and ENDDATE are used for neither.
                pg = new PAYGROUP_OBJ();
                pg.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                pg.YEAR = Convert.ToInt32(imobj.PERIOD.Year);
                bool boolDate = false;
                dt = new DataTable();
                dt = imdal.LOAD_PG_DETAIL(pg, dbconn);
                DataTable dtdate = new DataTable();
                dtdate = imdal.LOAD_MIN_MAX_DATE_PG_MASTER(pg, dbconn);
                if (dtdate != null && dtdate.Rows.Count > 0)
                {
                    if (dtdate.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtdate.Rows[0]["START_DATE"]) > new DateTime())
                    {
                        pg.STARTDATE = Convert.ToDateTime(dtdate.Rows[0]["START_DATE"]);
                        boolDate = true;
                    }
                    if (dtdate.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtdate.Rows[0]["END_DATE"]) > new DateTime())
                    {
                        pg.ENDDATE = Convert.ToDateTime(dtdate.Rows[0]["END_DATE"]);
                        boolDate = true;
                    }
                }
                dtdate = new DataTable();
                // The master row also supplies TOTALDAY, the number of day columns read from each
                // detail row in the loop below.
                dtdate = imdal.LOAD_PG_MASTER(pg, dbconn);
                if (dtdate != null && dtdate.Rows.Count > 0)
                {
                    DataRow r1 = dtdate.Rows[0];
                    pg.DAILYRATEFORMULA = r1["DAILYRATEFORMULA"].ToString();
                    pg.NPLFORMULA = r1["NPLFORMULA"].ToString();
                    pg.HOURWORKPERYEAR = r1["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(r1["HOURWORKPERYEAR"]) : 0;
                    pg.DAYWORKPERWEEK = r1["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(r1["DAYWORKPERWEEK"]) : 0;
                    pg.TOTALDAY = Convert.ToInt16(r1["TOTALDAY"]);
                    if (!boolDate)
                    {
                        pg.STARTDATE = Convert.ToDateTime(r1["STARTDATE"]);
                        pg.ENDDATE = Convert.ToDateTime(r1["ENDDATE"]);
                    }
                }
                CALENDAR_OBJ calp = new CALENDAR_OBJ();
                calp.DATE = pg.STARTDATE;
                pg.EMP_NO = imobj.EE_OBJ.EMP_NO;
                // The delete call receives pg, with the range and EMP_NO set, before any calendar
                // insert.
                imdal.DELETE_EMPCLD_BY_DATE_EMPNO(pg, dbconn);
                // Days are filled by cycling through the detail rows and, within each row, through
                // TOTALDAY work codes, one date per code, until ENDDATE is passed. With TOTALDAY
                // 5, two detail rows and a 12-day range, the first pass writes 10 days and the
                // second writes days 11 and 12; after that the date stops advancing and the loop
                // ends. Without the row-count and TOTALDAY checks the date would never advance.
                while (calp.DATE <= pg.ENDDATE && dt.Rows.Count > 0 && pg.TOTALDAY > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int j = 0; j < pg.TOTALDAY; j++)
                        {
                            // For cycles other than seven days, the work code is read by column
                            // position j. For seven-day cycles, the column comes from
                            // calp.DAY_OF_WEEK_START instead.
                            if (pg.TOTALDAY != 7)
                            {
                                calp.WORKCODE = dt.Rows[i][j].ToString();
                            }
                            else
                            {
                                calp.WORKCODE = dt.Rows[i][calp.DAY_OF_WEEK_START].ToString();
                            }
                            calp.EMP_NO = imobj.EE_OBJ.EMP_NO;

                            if (calp.DATE <= pg.ENDDATE)
                            {
                                imdal.INSERT_EMP_CLD(calp, dbconn);
                                calp.DATE = calp.DATE.AddDays(1);
                            }
                        }
                    }
                }
                #endregion
                #region Service
                // Service rows use the same period range as the cost centre rows. Pay group
                // transactions are loaded from the project start year, raised to 2010 when
                // earlier; for example, a start year of 2005 loads from 2010.
                List<String> period = new List<String>();
                int startyear1 = EmployeeBAL.ProjectStartYear(imobj.PERIOD.PROJECT_START_YEAR, imobj.EE_OBJ.HIRED_DATE);
                period = EmployeeBAL.PeriodInYearRange(startyear1, Convert.ToDateTime(DateTime.Now).Year);
                pg = new PAYGROUP_OBJ();
                pg.PAY_GROUP = imobj.EE_OBJ.PAY_GROUP;
                pg.YEAR = imobj.PERIOD.PROJECT_START_YEAR < 2010 ? 2010 : imobj.PERIOD.PROJECT_START_YEAR;
                DataTable dtpg = imdal.LOAD_PGRP_TRX_PAY_GROUP(pg, dbconn);
                DataTable dtrep;

                // The first progression row's pay effective date sets EE_OBJ.PERIOD as yyyyMM
                // before LOAD_EMPSERV_EMP_NO receives EE_OBJ. The loop then overwrites PERIOD for
                // each period.
                dtrep = imdal.LOAD_EMP_PROS_EMP_NO_DATE(imobj.EP_OBJ, accesstoken.Customize_Company, dbconn);
                if (dtrep != null && dtrep.Rows.Count > 0)
                {
                    DateTime dtPeriod = Convert.ToDateTime(dtrep.Rows[0]["PAY_EFFECTIVE_DATE"]);
                    imobj.EE_OBJ.PERIOD = dtPeriod.Year.ToString() + dtPeriod.Month.ToString().PadLeft(2, '0');
                }
                
                DataTable dtempser = imdal.LOAD_EMPSERV_EMP_NO(imobj.EE_OBJ, dbconn);
                // If the transaction table is empty, no period is processed and no service rows
                // are written.
                for (int y = 0; y < period.Count; y++)
                {
                    if (dtpg != null && dtpg.Rows.Count > 0)
                    {
                        DataTable dt2;
                        dt2 = new DataTable();
                         EMPPROS_OBJ emppros= new EMPPROS_OBJ();
                        emppros.PERIOD = period[y];
                        imobj.EE_OBJ.PERIOD = period[y];
                        emppros.AGE = imdal.GET_AGE_DOB(imobj.EE_OBJ.DOB, imobj.EE_OBJ.PERIOD);
                        // Every period in the range needs a pay group transaction row; otherwise
                        // the import stops with an exception naming that period.
                        DataRow[] r = dtpg.Select("PERIOD = '" + period[y] + "'");
                        if (r.Length > 0)
                            dt2 = r.CopyToDataTable();
                        else
                        {
                            throw new Exception(period[y] + " - PAY GROUP MASTER not found.");
                        }
                        emppros.END_DATE = Convert.ToDateTime(dt2.Rows[0]["END_DATE"]);
                        emppros.PERIOD = period[y];

                        // The first row this filter returns (progression rows whose pay effective
                        // date is on or before the period's end date) supplies the service values.
                        // A period with no such row is skipped.
                        r = dtrep.Select("PAY_EFFECTIVE_DATE <= '" + emppros.END_DATE + "'");
                        if (r.Length > 0)
                        {
                            dt2 = r.CopyToDataTable();
                            emppros.EMP_NO = imobj.EE_OBJ.EMP_NO;
                            emppros.CODE = dt2.Rows[0]["CODE"].ToString().Trim();
                            emppros.NEW_SALARY = string.IsNullOrEmpty(dt2.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["NEW_SALARY"]);
                            emppros.OLD_SALARY = string.IsNullOrEmpty(dt2.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["OLD_SALARY"]);
                            emppros.INCREMENT_AMT = string.IsNullOrEmpty(dt2.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["INCREMENT_AMT"]);
                            emppros.COSTCENTRE = dt2.Rows[0]["COST_CENTRE"].ToString();
                            emppros.CATEGORY = dt2.Rows[0]["CATEGORY"].ToString();
                            emppros.COMPANY = dt2.Rows[0]["COMPANYCODE"].ToString();
                            emppros.DEPARTMENT = dt2.Rows[0]["DEPARTMENT"].ToString();
                            emppros.OCCUPATION = dt2.Rows[0]["OCCUPATION"].ToString();
                            emppros.SECTION = dt2.Rows[0]["SECTION"].ToString();
                            emppros.DIVISION = dt2.Rows[0]["DIVISION"].ToString();
                            emppros.GRADE = dt2.Rows[0]["GRADE"].ToString();
                            emppros.JOBGRADE = dt2.Rows[0]["JOBGRADE"].ToString();
                            emppros.JOBLEVEL = dt2.Rows[0]["JOBLEVEL"].ToString();
                            emppros.GROSSWAGE = string.IsNullOrEmpty(dt2.Rows[0]["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["GROSS_WAGE"]);
                            emppros.PROGRESSION_DATE = string.IsNullOrEmpty(dt2.Rows[0]["PROGRESSION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dt2.Rows[0]["PROGRESSION_DATE"]);
                            emppros.PAY_EFFECTIVE_DATE = string.IsNullOrEmpty(dt2.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dt2.Rows[0]["PAY_EFFECTIVE_DATE"]);
                            emppros.CREATION_DATE = string.IsNullOrEmpty(dt2.Rows[0]["CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dt2.Rows[0]["CREATION_DATE"]);
                            // EmploymentType is copied for one customization code only.
                            if (accesstoken.Customize_Company == "LORREVEX")
                            {
                                emppros.EmploymentType = dt2.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                            }
                            // An existing service row for the period is updated, otherwise a new
                            // one is inserted. Either way, the service year and month are then
                            // refreshed for that period.
                            r = dtempser.Select("PERIOD = '" + period[y] + "'");
                            if (r.Length > 0)
                            {
                                imdal.UPDATE_EMPSERV(emppros, dbconn);
                            }
                            else
                            {
                                imdal.INSERT_EMPSERV(emppros, dbconn);
                            }

                            imdal.UPDATE_SERVICE_YEAR_AN_DMONTH(emppros.EMP_NO, period[y], dbconn);
                        }
                    }
                }
                #endregion

                // For the MALAYSIA token country, a default statutory pay item record is prepared
                // in oparams and inserted if the employee has none.
                if (accesstoken.Country == "MALAYSIA")
                {
                    EmpPayItemMyDAL dal = new EmpPayItemMyDAL();

                    Dictionary<string, object> oparams = new Dictionary<string, object>();
                    oparams.Add("EMP_NO", imobj.EE_OBJ.EMP_NO);
                    oparams.Add("EPF_CLASS", "CLASS1");

                    // TAX_STATUS follows MARITAL_STATUS: S gives 1, M gives 3, D, P, W or R give
                    // 4, and anything else, including empty, gives 1.
                    string TAX_STATUS = "1";

                    if (imobj.EE_OBJ.MARITAL_STATUS != string.Empty)
                    {
                        switch (imobj.EE_OBJ.MARITAL_STATUS)
                        {
                            case "S":
                                TAX_STATUS = "1";
                                break;
                            case "M":
                                TAX_STATUS = "3";
                                break;
                            case "D":
                            case "P":
                            case "W":
                            case "R":
                                TAX_STATUS = "4";
                                break;
                            default:
                                TAX_STATUS = "1";
                                break;
                        }

                    }

                    oparams.Add("TAX_STATUS", TAX_STATUS);
                    oparams.Add("NEW_IC", imobj.EE_OBJ.NEW_IC);
                    oparams.Add("OLD_IC", imobj.EE_OBJ.OLD_IC);
                    oparams.Add("EPFCHECK", "F");
                    oparams.Add("EPF_VOLNTRY_DESC", "0");
                    oparams.Add("SOCSO_CLASS", "1");
                    oparams.Add("IS_CHG_SOCSO", "1");
                    oparams.Add("IS_SOCSO_FIRST", "2");
                    oparams.Add("UNION_WORKER", "4");
                    oparams.Add("IS_EA_OLD", "1");
                    oparams.Add("IS_BNK_OLD", "1");
                    oparams.Add("IS_SOCSO_OLD", "1");
                    oparams.Add("IS_ASB_OLD", "1");
                    oparams.Add("IS_EPF_OLD", "1");
                    oparams.Add("IS_CP22A_OLD", "1");
                    oparams.Add("PCB_TYPE", "RESI");
                    oparams.Add("DISABLE_INDVIDUAL", "2");
                    oparams.Add("DISABLE_SPOUSE", "2");
                    oparams.Add("IS_PCB", "T");
                    oparams.Add("IS_EIS_OLD", "1");
                    oparams.Add("EIS_CLASS", "1");
                    oparams.Add("IS_FOREIGN_TAX", "F");
                    oparams.Add("IS_HRD", "T");

                    // Employees whose NATIONAL_CODE is not MY, MAL, MALA or MYS get a separate set
                    // of defaults, such as EPF_CLASS NONE, EIS_CLASS 3 and IS_HRD F, along with
                    // values of 3 or W for the IS_*_OLD entries.
                    if ((imobj.EE_OBJ.NATIONAL_CODE != "MY") && (imobj.EE_OBJ.NATIONAL_CODE != "MAL") && (imobj.EE_OBJ.NATIONAL_CODE != "MALA") && (imobj.EE_OBJ.NATIONAL_CODE != "MYS"))
                    {
                        oparams["IS_HRD"] = "F";
                        oparams["EPF_CLASS"] = "NONE";
                        oparams["EIS_CLASS"] = "3";
                        oparams["SOCSO_CLASS"] = "1";
                        oparams["IS_EPF_OLD"] = "3";
                        oparams["IS_SOCSO_OLD"] = "W";
                        oparams["IS_EIS_OLD"] = "3";
                        oparams["IS_EA_OLD"] = "3";
                        oparams["IS_BNK_OLD"] = "3";
                    }


                    // This test lists only MY and MAL, so for one customization code the MALA and
                    // MYS codes also receive SOCSO_CLASS 4, PCB_TYPE NRES and foreign tax T.
                    // TAX_STATUS for S and M is set to the values already mapped above.
                    if (accesstoken.Customize_Company == "DALTETRA-C")
                    {
                        if ((imobj.EE_OBJ.NATIONAL_CODE != "MY") && (imobj.EE_OBJ.NATIONAL_CODE != "MAL"))
                        {
                            oparams["EPF_CLASS"] = "NONE";
                            oparams["SOCSO_CLASS"] = "4";
                            oparams["EIS_CLASS"] = "3";
                            oparams["PCB_TYPE"] = "NRES";
                            oparams["IS_FOREIGN_TAX"] = "T";
                        }

                        if (imobj.EE_OBJ.MARITAL_STATUS == "S")
                        {
                            oparams["TAX_STATUS"] = "1";
                        }
                        else if (imobj.EE_OBJ.MARITAL_STATUS == "M")
                        {
                            oparams["TAX_STATUS"] = "3";
                        }

                    }

                    SQLDAL sqldal = new SQLDAL();

                    Search search = new Search();
                    List<Search> lstSearch = new List<Search>();
                    search.SearchParam = imobj.EE_OBJ.EMP_NO;
                    search.SearchType = "EMP_NO";
                    lstSearch.Add(search);
                    // The pay item row is inserted only when no EMP_PAYITEM_MY row exists for
                    // EMP_NO, so a re-import keeps the existing statutory settings.
                    if (!sqldal.HasRecord(dbconn, lstSearch, "EMP_PAYITEM_MY"))
                    {
                        dal.InsertEmpPayItemMal(dbconn, oparams);

                        // SOCSO_NO, EPF_AC_NO and INCO_NO are copied from the company's statutory
                        // row. The copy is skipped for the company codes ALL and NONE, or when no
                        // row is returned.
                        if (imobj.EE_OBJ.COMPANY_CODE != "ALL" && imobj.EE_OBJ.COMPANY_CODE != "NONE")
                        {
                            StatutoryDAL statut_dal = new StatutoryDAL();


                            DataRow emp_st_com = statut_dal.GetEmployerStatutoryByCompanyMY(dbconn, imobj.EE_OBJ.COMPANY_CODE);

                            if (emp_st_com != null)
                            {
                                
                                Dictionary<string, object> o_param_emp = new Dictionary<string, object>();

                                o_param_emp.Add("ER_SOCSO_AC_NO", emp_st_com["SOCSO_NO"].ToString());
                                o_param_emp.Add("ER_EPF_ACC", emp_st_com["EPF_AC_NO"].ToString());
                                o_param_emp.Add("ER_INCO_NO", emp_st_com["INCO_NO"].ToString());
                                o_param_emp.Add("EMP_NO", imobj.EE_OBJ.EMP_NO);

                                dal.UpdateEmployerStatutory(dbconn, o_param_emp);

                            }
                        }

                    }

                    // Child data is populated from the pay item table whether or not a row was
                    // just inserted.
                    dal.PopulateEmpChildFromEmpPayItemMy(dbconn, imobj.EE_OBJ.EMP_NO);
                    dal = null;
                    sqldal = null;
                    lstSearch = null;



                }
            }
            catch (Exception ex)
            {
                if (isError)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }

            return bnew;
        }
        #endregion
    }
    #endregion
}
