/*
 * Writes employee rows to the EMPLOYEE table through a DbConnect connection. One method inserts a
 * full row, one updates the personal, identity and passport columns, and two set or clear the
 * photograph. Each method builds SQL with '@' markers, swaps them for the connection's parameter
 * prefix, fills the shared param dictionary with keys carrying that same prefix, and runs the
 * statement under dbconn.dbTrans. Columns that depend on Esetup0.LoginCountry, on a photo being
 * present or on Customize_Company are spliced into the text, and unset dates are sent as DBNull.
 * After execution a non-blank dbconn.ErrMsg becomes an exception, and param is cleared in a
 * finally block.
 */
using System;
using Lorrerex.DbUtil;
using System.Collections.Generic;

using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {

        /// <summary>
        /// Holds the parameters of the call in progress. Each method assigns a fresh dictionary
        /// here and sets it back to null in its finally block, so its contents are meaningful only
        /// during a single method call.
        /// </summary>
        Dictionary<string, object> param;
        /// <summary>
        /// Table name constant; it has the same value as the table named in each statement below.
        /// </summary>
        public const string tablename = "EMPLOYEE";

        /// <summary>
        /// This method insert employee record
        /// it return integer value, zero = record inserted
        /// </summary>
        public int InsertEmployee(Employee employee, DbConnect dbconn)
        {
            // Only 0 ever reaches the caller. The catch block sets 1 but then rethrows, so a
            // failed insert is reported by the exception, not by the return value.
            int result = 0;
            // These two fragments go into matching spots of the column list and the VALUES list,
            // so they must name the same columns in the same order. They default to a bare line
            // break, which means logins other than Malaysia and Singapore add no columns through
            // them.
            string sqlcountry = "\r\n";
            string sql1country = "\r\n";
            // LoginCountry is compared with ==, so the match is exact and case-sensitive; a value
            // such as "Malaysia" takes the default path and leaves out the Malaysian columns.
            if (employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                // Malaysia adds currency, branch, passport-issue country and GL entity columns.
                // Their values are added in the Malaysian block after the date parameters, where
                // currency and branch are fixed strings.
                sqlcountry = "\r\n ,[FCURR_CODE],[BRANCH_CODE],[PASSPORT_COUNTRY_ISSUE], [GL_ENTITY_CODE]";
                sql1country = "\r\n ,@FCURR_CODE,@BRANCH, @PASSPORT_COUNTRY_ISSUE, @GL_ENTITY_CODE";
            }
            else if (employee.Esetup0.LoginCountry == "SINGAPORE")
            {
                // Singapore adds only PERFORMING_HR, whose value is added in the matching else-if
                // branch further down.
                sqlcountry = "\r\n ,[PERFORMING_HR]";
                sql1country = "\r\n ,@PERFORMING_HR";
            }
            // The column list and the VALUES list are written in the same order, and every
            // optional part is appended to both under the same condition, so each column lines up
            // with its parameter. With LoginCountry "MALAYSIA" and a photo, both lists gain, in
            // order, the four Malaysian columns, PHOTOGRAPH, LOCAL_INDICATOR and
            // BANKRESIDENTSTATUS. For "INDONESIA" without a photo, they gain only TAX_STATUS and
            // TAX_REFUND. A column added to one list must be added to the other at the same
            // position.
            string _sql = "INSERT INTO EMPLOYEE\r\n " +
                                        "([EMP_NO],[HIRED_DATE],[ORI_HIRED_DATE],[EMP_NAME],[SURNAME],[MIDDLENAME],[FIRSTNAME],[EMP_ALIAS],[EMP_NATIVE_NAME],\r\n" +
                                        " [SEX],[SEX_TITLE],[RETIRE_AGE_DATE],[RETIRE_AGE],[MARITAL_STATUS],[EDUCATION_CODE],[RACE_CODE],[RELIGION_CODE],\r\n" +
                                        " [CITIZEN_CODE],[NATIONAL_CODE],[DOBCTRY],[PAY_TYPE],[DOB],[BLOOD_TYPE],[BATCH_NO],\r\n" +
                                        " [IS_EPF_OLD],[NEW_IC],[OLD_IC],[E_PASS],[FUND_AC_NO],[BATCH_GROUP],[WP_TYPE],[EP_TYPE],[INCOME_TAX_AC_NO],[FUND_LEVY],\r\n" +
                                        " [RFUND_CODE1],[RFUND_CODE2],[PASSPORT_NO],[PASSPORT_PLACE_ISSUE],[TERMINATION_STATUS],[PASSPORT_ISSUE_DATE],[PASSPORT_EXPIRE_DATE],\r\n" +
                                        " [SPOKEN_1],[SPOKEN_2],[SPOKEN_3],[WRITTEN_1],[WRITTEN_2],[WRITTEN_3],\r\n" +
                                        " [HOBBY_1],[HOBBY_2],[HOBBY_3],[COMPANYCODE],[COMPANY_CODE],\r\n" +
                                        " [PAY_GROUP],[DAYRATE_FMLR_CODE],[NPLRATE_FMLR_CODE],[HRS_WORK_PERYEAR],[DAY_WORK_PERWEEK],\r\n" +
                                        " [BONUS_FACTOR],[IS_SEMI_MTH],[MID_MTH_PERCENT],[NOTICE_PRD],[NOTICE_BY],[NK_NO],\r\n" +
                                        " [FUND_CLASS],[IS_CHG_FUND],[COST_CENTRE_CODE],[DEPARTMENT_CODE],[CATEGORY_CODE],\r\n" +
                                        " [OCCUPATION_CODE],[DIVISION_CODE],[SECTION_CODE],[GRADE],[CLASSIFICATION_CODE],\r\n" +
                                        " [BANK_ID],[BANK_BRANCH_CODE],[EMPLOYER_CPF_REF],[PROBATION_PRD],WORKER_TYPE,\r\n" +
                                        " [CONFIRM_ON_DATE],[CONFIRM_DUE_DATE],[IC_CHECK_NO],[LASTUPDATEDATE],[WIN_ID],[NEW_IC_EXPIRED_DATE],[MAIDEN_NAME],[PROFESSION_CODE],[JOB_BAND_CODE]" + sqlcountry + "\r\n " +
                                         (employee.EmpPhoto != null ? ",[PHOTOGRAPH]" : "") + "\r\n " +
                                         (employee.Esetup0.LoginCountry == "INDONESIA" ? ",[TAX_STATUS],[TAX_REFUND]" : employee.Esetup0.LoginCountry == "MALAYSIA" ? ",[LOCAL_INDICATOR]" : "") +
                                         (employee.Esetup0.LoginCountry == "MALAYSIA" ? ",[BANKRESIDENTSTATUS]" : "") + ")\r\n" +
                                           " Values \r\n" +
                                        "(@EMP_NO,@HIRED_DATE,@ORI_HIRED_DATE,@EMP_NAME,@SURNAME,@MIDDLENAME,@FIRSTNAME,@EMP_ALIAS,@EMP_NATIVE_NAME, \r\n" +
                                        " @SEX,@SEX_TITLE,@RETIRE_AGE_DATE,@RETIRE_AGE,@MARITAL_STATUS,@EDUCATION_CODE,@RACE_CODE,@RELIGION_CODE,\r\n" +
                                        " @CITIZEN_CODE,@NATIONAL_CODE,@DOBCTRY,@PAY_TYPE,@DOB,@BLOOD_TYPE,@BATCH_NO,\r\n" +
                                        " @IS_EPF_OLD,@NEW_IC,@OLD_IC,@E_PASS,@FUND_AC_NO,@BATCH_GROUP,@WP_TYPE,@EP_TYPE,@INCOME_TAX_AC_NO,@FUND_LEVY,\r\n" +
                                        " @RFUND_CODE1,@RFUND_CODE2,@PASSPORT_NO,@PASSPORT_PLACE_ISSUE,@TERMINATION_STATUS,\r\n" +
                                        " @PASSPORT_ISSUE_DATE,@PASSPORT_EXPIRE_DATE,\r\n" +
                                        " @SPOKEN_1,@SPOKEN_2,@SPOKEN_3,@WRITTEN_1,@WRITTEN_2,@WRITTEN_3,\r\n" +
                                        " @HOBBY_1,@HOBBY_2,@HOBBY_3,@COMPANYCODE,@COMPANY_CODE,\r\n" +
                                        " @PAY_GROUP,@DAYRATE_FMLR_CODE,@NPLRATE_FMLR_CODE,@HRS_WORK_PERYEAR,@DAY_WORK_PERWEEK,\r\n" +
                                        " @BONUS_FACTOR,@IS_SEMI_MTH,@MID_MTH_PERCENT,@NOTICE_PRD,@NOTICE_BY,@NK_NO,\r\n" +
                                        " @FUND_CLASS,@IS_CHG_FUND,@COST_CENTRE_CODE,@DEPARTMENT_CODE,@CATEGORY_CODE,\r\n" +
                                        " @OCCUPATION_CODE,@DIVISION_CODE,@SECTION_CODE,@GRADE,@CLASSIFICATION_CODE,\r\n" +
                                        " @BANK_ID,@BANK_BRANCH_CODE,@EMPLOYER_CPF_REF,@PROBATION_PRD,@WORKER_TYPE,\r\n" +
                                        " @CONFIRM_ON_DATE,@CONFIRM_DUE_DATE,@IC_CHECK_NO,@LASTUPDATEDATE,@WIN_ID,@NEW_IC_EXPIRED_DATE,@MAIDEN_NAME,@PROFESSION_CODE,@JOB_BAND_CODE" + sql1country + "\r\n " +
                                         (employee.EmpPhoto != null ? ",@PHOTOGRAPH" : "") + "\r\n " +
                                         (employee.Esetup0.LoginCountry == "INDONESIA" ? ",@TAX_STATUS,@TAX_REFUND" : employee.Esetup0.LoginCountry == "MALAYSIA" ? ",@LOCAL_INDICATOR" : "") +
                                         (employee.Esetup0.LoginCountry == "MALAYSIA" ? ",@DefaultBankResidentStatus" : "") + ")";
            // Every '@' in the text is a parameter marker, so this replaces each one with the
            // connection's prefix. With a prefix of ':', "@EMP_NO" becomes ":EMP_NO", which
            // matches the keys built below. A literal '@' placed in the SQL text would be
            // rewritten as well.
            _sql = _sql.Replace("@", dbconn.ParamSyntax);

            // Keys are the prefix plus the bare parameter name. Besides the parameters used on
            // every path, the initializer holds TAX_STATUS, TAX_REFUND, LOCAL_INDICATOR and
            // DefaultBankResidentStatus, which the statement names only for Indonesia or Malaysia.
            // Values are read right away, so a null lookup object such as Sex or Progression, or
            // an empty EmployeeCostCentre or Bank collection read at [0], throws here before any
            // SQL runs. The initializer calls Add, so a key repeated here or in the later Add
            // calls throws ArgumentException.
            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "EMP_NO", employee.No},
                    {dbconn.ParamSyntax + "HIRED_DATE", employee.Hireddate},
                    {dbconn.ParamSyntax + "ORI_HIRED_DATE", employee.OriginalHireddate},
                    {dbconn.ParamSyntax + "EMP_NAME", employee.EmpName},
                    {dbconn.ParamSyntax + "SURNAME", employee.SurName},
                    {dbconn.ParamSyntax + "MIDDLENAME", employee.MiddleName},
                    {dbconn.ParamSyntax + "FIRSTNAME", employee.FirstName},
                    {dbconn.ParamSyntax + "EMP_ALIAS", employee.EmpAlias},
                    {dbconn.ParamSyntax + "EMP_NATIVE_NAME", employee.EmpNativeName},
                    {dbconn.ParamSyntax + "SEX", employee.Sex.Value},
                    {dbconn.ParamSyntax + "SEX_TITLE", employee.SexTitle.Value},
                    {dbconn.ParamSyntax + "RETIRE_AGE", employee.Retired_age},
                    {dbconn.ParamSyntax + "MARITAL_STATUS", employee.MaritalStatus.Value},
                    {dbconn.ParamSyntax + "EDUCATION_CODE", employee.Education.Value},
                    {dbconn.ParamSyntax + "RACE_CODE", employee.RaceCode.Value},
                    {dbconn.ParamSyntax + "RELIGION_CODE", employee.Religion.Value},
                    {dbconn.ParamSyntax + "CITIZEN_CODE", employee.Citizen.Value},
                    {dbconn.ParamSyntax + "NATIONAL_CODE", employee.Nationality.Value},
                    {dbconn.ParamSyntax + "DOBCTRY", employee.CountryOfBirth.Value},
                    {dbconn.ParamSyntax + "PAY_TYPE", employee.PayType.Code},
                    {dbconn.ParamSyntax + "DOB", employee.DateOfBirth},
                    {dbconn.ParamSyntax + "BLOOD_TYPE", employee.BloodType.Value},
                    {dbconn.ParamSyntax + "BATCH_NO", employee.BatchNo},
                    {dbconn.ParamSyntax + "IS_EPF_OLD", employee.Is_epf_old},
                    {dbconn.ParamSyntax + "NEW_IC", employee.Nric},
                    {dbconn.ParamSyntax + "E_PASS", employee.EPass},
                    {dbconn.ParamSyntax + "FUND_AC_NO", employee.Fund_ac_no},
                    {dbconn.ParamSyntax + "BATCH_GROUP", employee.Batch_group},
                    {dbconn.ParamSyntax + "WP_TYPE", employee.Wptype},
                    {dbconn.ParamSyntax + "EP_TYPE", employee.Eptype},
                    {dbconn.ParamSyntax + "INCOME_TAX_AC_NO", employee.Income_tax_ac_no},
                    {dbconn.ParamSyntax + "FUND_LEVY", employee.Fund_levy},
                    {dbconn.ParamSyntax + "RFUND_CODE1", employee.Refund_code1},
                    {dbconn.ParamSyntax + "RFUND_CODE2", employee.Refund_code2},
                    {dbconn.ParamSyntax + "PASSPORT_NO", employee.Passport_no},
                    {dbconn.ParamSyntax + "PASSPORT_PLACE_ISSUE", employee.Passport_place_issue},
                    {dbconn.ParamSyntax + "TERMINATION_STATUS", employee.Termination_status},
                    {dbconn.ParamSyntax + "SPOKEN_1", employee.Spoken1.Value},
                    {dbconn.ParamSyntax + "SPOKEN_2", employee.Spoken2.Value},
                    {dbconn.ParamSyntax + "SPOKEN_3", employee.Spoken3.Value},
                    {dbconn.ParamSyntax + "WRITTEN_1", employee.Written1.Value},
                    {dbconn.ParamSyntax + "WRITTEN_2", employee.Written2.Value},
                    {dbconn.ParamSyntax + "WRITTEN_3", employee.Written3.Value},
                    {dbconn.ParamSyntax + "HOBBY_1", employee.Hobby1.Value},
                    {dbconn.ParamSyntax + "HOBBY_2", employee.Hobby2.Value},
                    {dbconn.ParamSyntax + "HOBBY_3", employee.Hobby3.Value},
                    {dbconn.ParamSyntax + "COMPANYCODE", employee.Company.Code},
                    {dbconn.ParamSyntax + "COMPANY_CODE", employee.Company.Code},
                    {dbconn.ParamSyntax + "PAY_GROUP", employee.PayGroup.Code},
                    {dbconn.ParamSyntax + "DAYRATE_FMLR_CODE", employee.PayGroup.DailyRateFormula},
                    {dbconn.ParamSyntax + "NPLRATE_FMLR_CODE", employee.PayGroup.NplFormula},
                    {dbconn.ParamSyntax + "HRS_WORK_PERYEAR", employee.PayGroup.HourWorkPerYear},
                    {dbconn.ParamSyntax + "DAY_WORK_PERWEEK", employee.PayGroup.DayWorkPerWeek},
                    {dbconn.ParamSyntax + "BONUS_FACTOR", employee.Bonus_factor},
                    {dbconn.ParamSyntax + "IS_SEMI_MTH", employee.Is_semi_month},
                    {dbconn.ParamSyntax + "MID_MTH_PERCENT", employee.MidMonthPercent},
                    {dbconn.ParamSyntax + "NOTICE_PRD", employee.Notice_period},
                    {dbconn.ParamSyntax + "NOTICE_BY", employee.Notice_by},
                    {dbconn.ParamSyntax + "NK_NO", employee.Nk_no},
                    {dbconn.ParamSyntax + "FUND_CLASS", employee.Fund_class},
                    {dbconn.ParamSyntax + "IS_CHG_FUND", employee.Is_chg_fund},
                    {dbconn.ParamSyntax + "COST_CENTRE_CODE", employee.EmployeeCostCentre[0].CostCentre.Value},
                    {dbconn.ParamSyntax + "DEPARTMENT_CODE", employee.Department.Value},
                    {dbconn.ParamSyntax + "CATEGORY_CODE", employee.Category.Value},
                    {dbconn.ParamSyntax + "OCCUPATION_CODE", employee.Occupation.Value},
                    {dbconn.ParamSyntax + "DIVISION_CODE", employee.Division.Value},
                    {dbconn.ParamSyntax + "SECTION_CODE", employee.Section.Value},
                    {dbconn.ParamSyntax + "GRADE", employee.Grade.Value},
                    {dbconn.ParamSyntax + "CLASSIFICATION_CODE", employee.Classification.Value},
                    {dbconn.ParamSyntax + "BANK_ID", employee.Bank[0].ID},
                    {dbconn.ParamSyntax + "BANK_BRANCH_CODE", employee.Bank[0].Bank_Branch},
                    {dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.Employer_cpf_ref},
                    {dbconn.ParamSyntax + "PROBATION_PRD", employee.Probation_period},
                    {dbconn.ParamSyntax + "WORKER_TYPE", employee.WorkType},
                    {dbconn.ParamSyntax + "IC_CHECK_NO", employee.Ic_check_no},
                    {dbconn.ParamSyntax + "LASTUPDATEDATE", employee.Lastupdate_date},
                    {dbconn.ParamSyntax + "WIN_ID", employee.Win_Id},
                    {dbconn.ParamSyntax + "MAIDEN_NAME", employee.MAIDEN_NAME},
                    {dbconn.ParamSyntax + "TAX_STATUS", employee.MaritalStatus.Value},
                    {dbconn.ParamSyntax + "TAX_REFUND", employee.TaxRefund},
                    {dbconn.ParamSyntax + "LOCAL_INDICATOR", employee.LocalForeigner},
                    {dbconn.ParamSyntax + "DefaultBankResidentStatus", "T"},
                    {dbconn.ParamSyntax + "OLD_IC", employee.Old_IC},
                    {dbconn.ParamSyntax + "PROFESSION_CODE", employee.Progression.PROFESSION_CODE},
                    {dbconn.ParamSyntax + "JOB_BAND_CODE", employee.Progression.JOB_BAND_CODE}
                };

            // PHOTOGRAPH is bound only when the statement names it, under the same EmpPhoto !=
            // null test used for the column list.
            if (employee.EmpPhoto != null)
            {
                param.Add(dbconn.ParamSyntax + "PHOTOGRAPH", employee.EmpPhoto);
            }

            // A DateTime left at its default (0001-01-01 00:00) counts as not entered and is
            // stored as NULL instead of that date. Each optional date below follows the same rule.
            if (employee.NEW_IC_EXPIRED_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", employee.NEW_IC_EXPIRED_DATE);
            }

            // RETIRE_AGE_DATE is checked on its own, separately from RETIRE_AGE, which is always
            // bound as given.
            if (employee.Retired_age_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.Retired_age_date);
            }

            // Passport issue and expiry dates are tested separately, so one can be NULL while the
            // other is stored.
            if (employee.PassportIssueDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", employee.PassportIssueDate);
            }

            if (employee.PassportExpiredDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", employee.PassportExpiredDate);
            }
            // Mirrors the country test that built sqlcountry and sql1country, so the Malaysian or
            // Singaporean parameters exist exactly when the statement names them.
            if (employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                // Currency and branch are fixed values for every Malaysian insert and are not
                // taken from the employee.
                param.Add(dbconn.ParamSyntax + "FCURR_CODE", "MYR");
                param.Add(dbconn.ParamSyntax + "BRANCH", "NONE");
                param.Add(dbconn.ParamSyntax + "PASSPORT_COUNTRY_ISSUE", employee.Issued_Country);
                // For Malaysian logins GlEntityCode must be non-null, because its Value is read
                // here.
                param.Add(dbconn.ParamSyntax + "GL_ENTITY_CODE", employee.GlEntityCode.Value);
            }
            else if (employee.Esetup0.LoginCountry == "SINGAPORE")
                param.Add(dbconn.ParamSyntax + "PERFORMING_HR", employee.Performing_HR);

            // Confirmation dates use the same default-to-NULL rule, and the confirmed date and the
            // due date are handled independently.
            if (employee.Confirm_on_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.Confirm_on_date);
            }

            if (employee.Confirm_due_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.Confirm_due_date);
            }

            // Parameter building above runs outside this try, so exceptions from it propagate
            // without passing through the catch. The caller sees the same outcome either way,
            // because the catch rethrows.
            try
            {
                // The employee-number check runs only after all parameters are built. Trim makes
                // whitespace-only numbers count as empty, while a null No throws
                // NullReferenceException from Trim instead of this message.
                if (employee.No.Trim() == String.Empty)
                    throw new Exception("Employee number cannot be empty.");

                // Runs under whatever transaction dbconn.dbTrans holds. This class neither begins
                // nor commits it, so the caller controls commit and rollback.
                dbconn.ExecuteNonQuery(_sql, dbconn.dbTrans, param);

                // A non-blank dbconn.ErrMsg after execution is treated as failure. ErrMsg must not
                // be null here, because Trim is called on it.
                if (dbconn.ErrMsg.Trim() != string.Empty)
                {
                    // The exception carries only the trimmed ErrMsg text; the SQL and its
                    // parameter values are not included.
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
               
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike, so no parameter values stay on the
                // instance after the call.
                param = null;
            }

            // Reached only when no exception occurred, so result is still 0 here.
            return result;
        }
        /// <summary>
        /// Updates the row whose EMP_NO matches employee.No. Pay group, company, organisation, bank
        /// and employment-term columns are not in the SET list and keep their stored values. Unlike
        /// the insert, there is no empty-number check, and the affected row count isn't examined,
        /// so a number that matches no row changes nothing without an error from this method. Like
        /// the insert, it returns 0 or throws.
        /// </summary>
        public int UpdateEmployee(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            // NEW_IC is updated only for Indonesia and Malaysia; for other countries it is left as
            // stored. The LORREVEX medical and re-employment columns are written only when
            // Customize_Company is "LORREVEX".
            string _sql = "UPDATE EMPLOYEE SET \r\n" +
                                        " [HIRED_DATE] = @HIRED_DATE,\r\n" +
                                        " [EMP_NAME] = @EMP_NAME,\r\n" +
                                        " [SURNAME] = @SURNAME,\r\n" +
                                        " [MIDDLENAME] = @MIDDLENAME,\r\n" +
                                        " [FIRSTNAME] = @FIRSTNAME,\r\n" +
                                        " [EMP_ALIAS] = @EMP_ALIAS,\r\n" +
                                        " [EMP_NATIVE_NAME] = @EMP_NATIVE_NAME,\r\n" +
                                        " [SEX_TITLE] = @SEX_TITLE,\r\n" +
                                        " [SEX] = @SEX,\r\n" +
                                        " [MARITAL_STATUS] = @MARITAL_STATUS,\r\n" +
                                        " [EDUCATION_CODE] = @EDUCATION_CODE,\r\n" +
                                        " [RACE_CODE] = @RACE_CODE,\r\n" +
                                        " [RELIGION_CODE] = @RELIGION_CODE,\r\n" +
                                        " [CITIZEN_CODE] = @CITIZEN_CODE,\r\n" +
                                        " [NATIONAL_CODE] = @NATIONAL_CODE,\r\n" +
                                        " [DOBCTRY] = @DOBCTRY,\r\n" +
                                        " [DOB] = @DOB,\r\n" +
                                        " [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE,\r\n" +
                                        " [RETIRE_AGE] = @RETIRE_AGE,\r\n" +
                                        " [BLOOD_TYPE] = @BLOOD_TYPE,\r\n" +
                                        " [BATCH_NO] = @BATCH_NO,\r\n" +
                                        " [IS_EPF_OLD] = @IS_EPF_OLD,\r\n" +
                                        " [PASSPORT_NO] = @PASSPORT_NO,\r\n" +
                                        " [PASSPORT_PLACE_ISSUE] = @PASSPORT_PLACE_ISSUE,\r\n" +
                                        " [PASSPORT_ISSUE_DATE] = @PASSPORT_ISSUE_DATE,\r\n" +
                                        " [PASSPORT_EXPIRE_DATE] = @PASSPORT_EXPIRE_DATE,\r\n" +
                                        " [SPOKEN_1] = @SPOKEN_1,\r\n" +
                                        " [SPOKEN_2] = @SPOKEN_2,\r\n" +
                                        " [SPOKEN_3] = @SPOKEN_3,\r\n" +
                                        " [WRITTEN_1] = @WRITTEN_1,\r\n" +
                                        " [WRITTEN_2] = @WRITTEN_2,\r\n" +
                                        " [WRITTEN_3] = @WRITTEN_3,\r\n" +
                                        " [HOBBY_1] = @HOBBY_1,\r\n" +
                                        " [HOBBY_2] = @HOBBY_2,\r\n" +
                                        " [HOBBY_3] = @HOBBY_3,\r\n" +
                                        " [LASTUPDATEDATE] = @LASTUPDATEDATE,\r\n" +
                                        " [ISLANG_SHOW] = @ISLANG_SHOW, \r\n" +
                                        " [WIN_ID] = @WIN_ID, \r\n" +
                                        " [MAIDEN_NAME] = @MAIDEN_NAME, \r\n" +
                                        " [NEW_IC_EXPIRED_DATE] = @NEW_IC_EXPIRED_DATE, \r\n" +
                                        " [OLD_IC] =@OLD_IC \r\n " +
                                        (employee.Esetup0.LoginCountry == "INDONESIA" ? ",NEW_IC = @NEW_IC" : employee.Esetup0.LoginCountry == "MALAYSIA" ? ",[LOCAL_INDICATOR]=@LOCAL_INDICATOR,[NEW_IC]=@NEW_IC,[PASSPORT_COUNTRY_ISSUE]=@PASSPORT_COUNTRY_ISSUE, [GL_ENTITY_CODE]=@GL_ENTITY_CODE" : "") + "\r\n " +
                                         (employee.Esetup0.LoginCountry == "SINGAPORE" ? ",[PERFORMING_HR] = @PERFORMING_HR" : "") + "\r\n " +
                                         (employee.Customize_Company == "LORREVEX" ? ",MED_CHECKUP_DATE=@MED_CHECKUP_DATE,MED_STATUS=@MED_STATUS,DATE_RE_EMPLOYMENT=@DATE_RE_EMPLOYMENT" : "") + "\r\n" +
                                        " WHERE [EMP_NO] = @EMP_NO";

            // Same '@'-to-prefix swap as in the insert; the keys below carry the same prefix.
            _sql = _sql.Replace("@", dbconn.ParamSyntax);

            // LOCAL_INDICATOR, NEW_IC and MED_STATUS are always in the dictionary, although the
            // statement names them only for Malaysia or Indonesia, or when the Customize_Company
            // test matches. Reading SexTitle.Value and the other lookups throws if any of those
            // objects is null.
            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "EMP_NO", employee.No},
                    {dbconn.ParamSyntax + "HIRED_DATE", employee.Hireddate},
                    {dbconn.ParamSyntax + "EMP_NAME", employee.EmpName},
                    {dbconn.ParamSyntax + "SURNAME", employee.SurName},
                    {dbconn.ParamSyntax + "MIDDLENAME", employee.MiddleName},
                    {dbconn.ParamSyntax + "FIRSTNAME", employee.FirstName},
                    {dbconn.ParamSyntax + "EMP_ALIAS", employee.EmpAlias},
                    {dbconn.ParamSyntax + "EMP_NATIVE_NAME", employee.EmpNativeName},
                    {dbconn.ParamSyntax + "SEX_TITLE", employee.SexTitle.Value},
                    {dbconn.ParamSyntax + "SEX", employee.Sex.Value},
                    {dbconn.ParamSyntax + "MARITAL_STATUS", employee.MaritalStatus.Value},
                    {dbconn.ParamSyntax + "EDUCATION_CODE", employee.Education.Value},
                    {dbconn.ParamSyntax + "RACE_CODE", employee.RaceCode.Value},
                    {dbconn.ParamSyntax + "RELIGION_CODE", employee.Religion.Value},
                    {dbconn.ParamSyntax + "CITIZEN_CODE", employee.Citizen.Value},
                    {dbconn.ParamSyntax + "NATIONAL_CODE", employee.Nationality.Value},
                    {dbconn.ParamSyntax + "DOBCTRY", employee.CountryOfBirth.Value},
                    {dbconn.ParamSyntax + "DOB", employee.DateOfBirth},
                    {dbconn.ParamSyntax + "RETIRE_AGE", employee.Retired_age},
                    {dbconn.ParamSyntax + "BLOOD_TYPE", employee.BloodType.Value},
                    {dbconn.ParamSyntax + "BATCH_NO", employee.BatchNo},
                    {dbconn.ParamSyntax + "IS_EPF_OLD", employee.Is_epf_old},
                    {dbconn.ParamSyntax + "PASSPORT_NO", employee.Passport_no},
                    {dbconn.ParamSyntax + "PASSPORT_PLACE_ISSUE", employee.Passport_place_issue},
                    {dbconn.ParamSyntax + "SPOKEN_1", employee.Spoken1.Value},
                    {dbconn.ParamSyntax + "SPOKEN_2", employee.Spoken2.Value},
                    {dbconn.ParamSyntax + "SPOKEN_3", employee.Spoken3.Value},
                    {dbconn.ParamSyntax + "WRITTEN_1", employee.Written1.Value},
                    {dbconn.ParamSyntax + "WRITTEN_2", employee.Written2.Value},
                    {dbconn.ParamSyntax + "WRITTEN_3", employee.Written3.Value},
                    {dbconn.ParamSyntax + "HOBBY_1", employee.Hobby1.Value},
                    {dbconn.ParamSyntax + "HOBBY_2", employee.Hobby2.Value},
                    {dbconn.ParamSyntax + "HOBBY_3", employee.Hobby3.Value},
                    {dbconn.ParamSyntax + "ISLANG_SHOW", employee.IsShow},
                    {dbconn.ParamSyntax + "WIN_ID", employee.Win_Id},
                    {dbconn.ParamSyntax + "MAIDEN_NAME", employee.MAIDEN_NAME},
                    {dbconn.ParamSyntax + "LASTUPDATEDATE", employee.Lastupdate_date},
                    {dbconn.ParamSyntax + "LOCAL_INDICATOR", employee.LocalForeigner},
                    {dbconn.ParamSyntax + "OLD_IC", employee.Old_IC},
                    {dbconn.ParamSyntax + "NEW_IC", employee.Nric},
                    {dbconn.ParamSyntax + "MED_STATUS", employee.MedicalCheckStatus}
                };

            // Medical check-up and re-employment dates are always supplied. An unset date becomes
            // NULL, but the statement uses these dates only for the LORREVEX customisation.
            if (employee.MedicalCheckupDate == default(DateTime))
                param.Add(dbconn.ParamSyntax + "MED_CHECKUP_DATE", System.DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "MED_CHECKUP_DATE", employee.MedicalCheckupDate);

            // The re-employment date follows the same default-to-NULL rule.
            if (employee.ReEmploymentDate == default(DateTime))
                param.Add(dbconn.ParamSyntax + "DATE_RE_EMPLOYMENT", System.DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "DATE_RE_EMPLOYMENT", employee.ReEmploymentDate);

            // PERFORMING_HR is added under the same exact, case-sensitive Singapore test that put
            // it in the SET list.
            if (employee.Esetup0.LoginCountry == "SINGAPORE")
                param.Add(dbconn.ParamSyntax + "PERFORMING_HR", employee.Performing_HR);

            // The optional identity-expiry, retirement and passport dates below follow the same
            // default-to-NULL rule as in the insert, each tested on its own.
            if (employee.NEW_IC_EXPIRED_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", employee.NEW_IC_EXPIRED_DATE);
            }

            if (employee.Retired_age_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.Retired_age_date);
            }

            if (employee.PassportIssueDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", employee.PassportIssueDate);
            }

            if (employee.PassportExpiredDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", employee.PassportExpiredDate);
            }
            // Unlike the insert, no currency or branch values are added here. The Malaysian SET
            // fragment updates LOCAL_INDICATOR, NEW_IC, PASSPORT_COUNTRY_ISSUE and GL_ENTITY_CODE;
            // the last two are bound only here, and GlEntityCode must be non-null.
            if (employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_COUNTRY_ISSUE", employee.Issued_Country);
                param.Add(dbconn.ParamSyntax + "GL_ENTITY_CODE", employee.GlEntityCode.Value);
            }
            try
            {
                // Runs under dbconn.dbTrans as the insert does, and ErrMsg is checked the same way
                // afterwards.
                dbconn.ExecuteNonQuery(_sql, dbconn.dbTrans, param);

                if (dbconn.ErrMsg.Trim() != string.Empty)
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // As in the insert, 1 is set but the exception is rethrown, so callers only ever
                // see 0 returned.
                result = 1;
                throw ex;
            }
            finally
            {
                // Leaves param null whether the update succeeded or threw.
                param = null;
            }

            return result;
        }
        /// <summary>
        /// Replaces only the PHOTOGRAPH column of the row with EMP_NO equal to employee.No, binding
        /// EmpPhoto as the value. To clear the photo instead, UpdatePhotoNull writes a literal NULL
        /// and needs only the employee number.
        /// </summary>
        public int UpdatePhoto(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            string _sql = "UPDATE EMPLOYEE SET \r\n" +
                                        " [PHOTOGRAPH]=@PHOTOGRAPH\r\n" +
                                        " WHERE [EMP_NO] = @EMP_NO";

            _sql = _sql.Replace("@", dbconn.ParamSyntax);

            // If EmpPhoto is null, this entry holds a null value. Clearing the photo explicitly is
            // done by UpdatePhotoNull, which binds no photo parameter.
            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "PHOTOGRAPH", employee.EmpPhoto},
                    {dbconn.ParamSyntax + "EMP_NO", employee.No}
                };

            try
            {
                // Same execute-then-check-ErrMsg sequence as the other methods, under
                // dbconn.dbTrans.
                dbconn.ExecuteNonQuery(_sql, dbconn.dbTrans, param);

                if (dbconn.ErrMsg.Trim() != string.Empty)
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                result = 1;
                // Returns 0 on success; any failure leaves through the rethrown exception.
                throw ex;
            }
            finally
            {
                param = null;
            }

            return result;
        }
        /// <summary>
        /// Sets PHOTOGRAPH to NULL for the row matching employee.No. NULL is written into the SQL
        /// text, so only EMP_NO is bound and EmpPhoto is never read.
        /// </summary>
        public int UpdatePhotoNull(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            string _sql = "UPDATE EMPLOYEE SET \r\n" +
                                        " [PHOTOGRAPH]= NULL\r\n" +
                                        " WHERE [EMP_NO] = @EMP_NO";

            // Only the EMP_NO marker is affected by the swap, since the NULL literal contains no
            // '@'.
            _sql = _sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "EMP_NO", employee.No}
                };

            try
            {
                // Runs under dbconn.dbTrans like the other statements; the ErrMsg check follows.
                dbconn.ExecuteNonQuery(_sql, dbconn.dbTrans, param);

                if (dbconn.ErrMsg.Trim() != string.Empty)
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                // Leaves param null once this returns or throws, matching the other methods.
                param = null;
            }

            return result;
        }
    }
}
