/*
 * Reads and writes rows of the EMPLOYEE table and related payroll tables through a shared
 * DbConnect, always on its current transaction (dbconn.dbTrans). Most methods write SQL with "@"
 * markers, swap each "@" for the connection's ParamSyntax, and pass a dictionary whose keys carry
 * the same prefix so names line up. The exception is UpdateEmpCol, which sends its statement and
 * the caller's dictionary unchanged. After each call the connection's ErrMsg is checked, and a
 * non-empty message is raised as an exception. LoadNonActiveEmployees and InsertEmployeeLorrevex
 * use the class-level param field rather than a local, and clear it to null in their finally
 * blocks.
 */
using System;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using System.Data.OleDb;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// check non-active employees exceed the cutoff date range
        /// </summary>
        public DataTable LoadNonActiveEmployees( DateTime TerminationDate, DbConnect dbconn)
        {
            // Filled by reference below; stays an empty table when no employee matches the cutoff.
            DataTable dt = new DataTable();

            // An employee qualifies if either the termination date or the last payment date is on
            // or before the cutoff. Within each test, rows holding the 1900-01-01 placeholder are
            // skipped, so that value alone never makes an employee match.
            string sqlResult = "SELECT EMP_NO FROM EMPLOYEE WHERE (TERMINATION_DATE <= @TERMINATION_DATE AND TERMINATION_DATE <> '1900-01-01' )\r\n" +
                " OR (LAST_PAYMENT_DATE <= @TERMINATION_DATE AND LAST_PAYMENT_DATE <> '1900-01-01')";
            // Every "@" in the text is replaced, so the SQL must hold no "@" other than parameter
            // markers. For example, with a ParamSyntax of ":" the marker becomes
            // ":TERMINATION_DATE".
            sqlResult = sqlResult.Replace("@", dbconn.ParamSyntax);

            // The key is built with the same prefix as the rewritten marker so the provider can
            // bind it. This assigns the shared field, not a local.
            param = new Dictionary<string, object>(){
                { dbconn.ParamSyntax+"TERMINATION_DATE", TerminationDate}
            };

            try
            {
                // This call passes the table by ref, unlike the later methods. It reports failure
                // through ErrMsg rather than by throwing, hence the check that follows.
                dbconn.FillTable(sqlResult, dbconn.dbTrans, ref dt,param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {

                // Any failure, including the one raised from ErrMsg, goes to the caller; the
                // finally block still runs first.
                throw ex;
            }
            finally
            {
                // Clears the shared field so a later call cannot pick up this cutoff value by
                // mistake.
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Load Current EMP_NO
        /// </summary>
        public DataTable LoadCurrentYearEmpNo(BO.Period period, Lorrerex.DbUtil.DbConnect dbconn)
        {
            // This local shadows the class field, so the finally block here clears only the local
            // and leaves the field untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();

            try
            {
                // RTRIM drops trailing spaces from EMP_NO, and blank numbers are excluded. A row
                // is kept if it was last paid inside the period's year, was never paid (NULL or
                // 1900-01-01), or was last paid in a later year. For example, with Year Y, a last
                // payment in Y+1 passes the third test, while one in Y-1 fails all of them.
                var sql = "SELECT RTRIM(EMP_NO)EMP_NO, LAST_PAYMENT_DATE  FROM EMPLOYEE\r\n" +
                    " WHERE EMP_NO<>'' \r\n" +
                    " AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL \r\n" +
                    " OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";
                // Rewrites @Year, @StartDate and @EndDate together. The literal '1900-01-01'
                // contains no "@", so it is left alone.
                sql = sql.Replace("@", dbconn.ParamSyntax);

                // Replaces the empty dictionary created above. FirstDateOfYear and LastDateOfYear
                // set the inclusive BETWEEN range.
                param = new Dictionary<string, object>(){
                {dbconn.ParamSyntax+ "Year", period.Year },
                { dbconn.ParamSyntax + "StartDate",period.FirstDateOfYear },
                { dbconn.ParamSyntax + "EndDate",period.LastDateOfYear }
                };

                // This overload takes the table without ref; errors are still reported only
                // through ErrMsg.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Get Date Of Hired By Employee Number
        /// </summary>
        public DateTime GetHiredDateByEmpNo(string EMP_NO, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();

            try
            {
                // If several rows share the number, only the first returned row is used below.
                string sql = "SELECT HIRED_DATE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>(){
                { dbconn.ParamSyntax + "EMP_NO",EMP_NO}
                };

                // Runs on the caller's transaction, so it can see uncommitted changes made earlier
                // on the same connection.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {

                // Failures propagate before the row is read, so the conversion below runs only
                // after a clean fill.
                throw ex;
            }
            finally
            {
                param = null;
            }
            // With no matching row, Rows[0] throws IndexOutOfRangeException. A NULL HIRED_DATE
            // makes Convert.ToDateTime throw InvalidCastException.
            return Convert.ToDateTime(dt.Rows[0][0]);
        }

        /// <summary>
        /// Get Date Of Hired, Pay Group And Company Code By Employee Number
        /// </summary>
        public DataTable GetHiredDatePayGroupByEmpNo(string EMP_NO, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();

            try
            {
                // Returns all matching rows with three columns. Unlike GetHiredDateByEmpNo it does
                // not index a row, so an unknown number gives an empty table instead of an
                // exception.
                string sql = "SELECT HIRED_DATE,PAY_GROUP,COMPANY_CODE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>(){
                { dbconn.ParamSyntax + "EMP_NO",EMP_NO}
                };

                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        public void UpdateEmpCol(Dictionary<string, object> param, DbConnect dbconn)
        {

            // Runs two UPDATEs in one batch, first on EMPLOYEE and then on EMP_PAYITEM_MY. Each
            // copies DEDUCT_MID_CPF into IS_MID_DEDUCT_EPF and DEDUCT_MID_SOCSO into
            // IS_MID_DEDUCT_SOCSO. No condition links PAYPARA1 to the employee, so the copied
            // values come from PAYPARA1 regardless of which employee is updated.
            string stmt = "UPDATE\n    dbo.EMPLOYEE\n" +
                          "SET\n    IS_MID_DEDUCT_EPF = dbo.PAYPARA1.DEDUCT_MID_CPF,\n" +
                          "    IS_MID_DEDUCT_SOCSO = dbo.PAYPARA1.DEDUCT_MID_SOCSO\n" +
                          "FROM\n    dbo.PAYPARA1\n" +
                          "WHERE\n    dbo.EMPLOYEE.EMP_NO = @EMP_NO\n\n\n\n" +
                          "UPDATE\n    dbo.EMP_PAYITEM_MY\n" +
                          "SET\n    IS_MID_DEDUCT_EPF = dbo.PAYPARA1.DEDUCT_MID_CPF,\n" +
                "    IS_MID_DEDUCT_SOCSO = dbo.PAYPARA1.DEDUCT_MID_SOCSO\n" +
                          "FROM\n    dbo.PAYPARA1\n" +
                          "WHERE\n    dbo.EMP_PAYITEM_MY.EMP_NO = @EMP_NO";

            // There is no try block here: exceptions from the call, and the one raised for ErrMsg,
            // go straight to the caller, and the dictionary is left as the caller passed it.
            dbconn.ExecuteNonQuery(stmt, dbconn.dbTrans, param);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }

        /// <summary>
        /// GetEmployeeNumberByIC
        /// </summary>
        public string GetEmployeeNumberByIC(int identity, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Receives the scalar result by ref and is returned as is. It starts as an empty
            // string.
            string EMP_NO = string.Empty;

            try
            {

                // Looks up by the ID column, taking an int, rather than by employee number.
                string sql = "SELECT EMP_NO FROM EMPLOYEE WHERE ID =@ID";
                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>(){
                { dbconn.ParamSyntax + "ID",identity},
                };

                // Writes the first column of the first result row into EMP_NO through the ref
                // argument.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref EMP_NO, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                param = null;
            }

            return EMP_NO;
        }

        /// <summary>
        /// Inserts one employee and passes the new row's identity back through the ref Identity.
        /// Returns 0 on success; on any failure it throws, so the caller never receives a non-zero
        /// value.
        /// </summary>
        public int InsertEmployeeLorrevex(Employee employee, ref int Identity, Lorrerex.DbUtil.DbConnect dbconn)
        {
            // Set to 1 only just before the rethrow in the catch block, so the return statement
            // always sees 0.
            int res = 0;

            #region Sql statement

            // The column list and the VALUES list must keep the same order and count. Each
            // optional tail is appended to both under the same condition. PHOTOGRAPH is added only
            // when EmpPhoto is non-null. TAX_STATUS is added for an INDONESIA login,
            // LOCAL_INDICATOR for MALAYSIA, and neither otherwise. For example, a MALAYSIA login
            // with a photo ends the columns with "[MAIDEN_NAME],[PHOTOGRAPH],[LOCAL_INDICATOR]".
            // Esetup0 must be non-null.
            string strSql = @"INSERT INTO EMPLOYEE
 ([HIRED_DATE],[ORI_HIRED_DATE],[EMP_NAME],[SURNAME],[MIDDLENAME],[FIRSTNAME],[EMP_ALIAS],[EMP_NATIVE_NAME],
 [SEX],[SEX_TITLE],[RETIRE_AGE_DATE],[RETIRE_AGE],[MARITAL_STATUS],[EDUCATION_CODE],[RACE_CODE],[RELIGION_CODE],
 [CITIZEN_CODE],[NATIONAL_CODE],[DOBCTRY],[PAY_TYPE],[DOB],[BLOOD_TYPE],[BATCH_NO],
 [IS_EPF_OLD],[NEW_IC],[OLD_IC],[E_PASS],[FUND_AC_NO],[BATCH_GROUP],[WP_TYPE],[EP_TYPE],[INCOME_TAX_AC_NO],[FUND_LEVY],
 [RFUND_CODE1],[RFUND_CODE2],[PASSPORT_NO],[PASSPORT_PLACE_ISSUE],[TERMINATION_STATUS],[PASSPORT_ISSUE_DATE],[PASSPORT_EXPIRE_DATE],
 [SPOKEN_1],[SPOKEN_2],[SPOKEN_3],[WRITTEN_1],[WRITTEN_2],[WRITTEN_3],
 [HOBBY_1],[HOBBY_2],[HOBBY_3],[COMPANYCODE],[COMPANY_CODE],
 [PAY_GROUP],[DAYRATE_FMLR_CODE],[NPLRATE_FMLR_CODE],[HRS_WORK_PERYEAR],[DAY_WORK_PERWEEK],
 [BONUS_FACTOR],[IS_SEMI_MTH],[NOTICE_PRD],[NOTICE_BY],[NK_NO],
 [FUND_CLASS],[IS_CHG_FUND],[COST_CENTRE_CODE],[DEPARTMENT_CODE],[CATEGORY_CODE],
 [OCCUPATION_CODE],[DIVISION_CODE],[SECTION_CODE],[GRADE],[JOB_GRADE_CODE],[CLASSIFICATION_CODE],
 [BANK_ID],[BANK_BRANCH_CODE],[EMPLOYER_CPF_REF],[PROBATION_PRD],
 [CONFIRM_ON_DATE],[CONFIRM_DUE_DATE],[IC_CHECK_NO],[LASTUPDATEDATE],[WIN_ID],[NEW_IC_EXPIRED_DATE],[MAIDEN_NAME]
 " + (employee.EmpPhoto != null ? ",[PHOTOGRAPH]" : "")
             + @"
 " + (employee.Esetup0.LoginCountry == "INDONESIA" ? ",[TAX_STATUS]" : employee.Esetup0.LoginCountry == "MALAYSIA" ? ",[LOCAL_INDICATOR]" : "")
 + ")" +
 @"
 Values 
(@HIRED_DATE,@ORI_HIRED_DATE,@EMP_NAME,@SURNAME,@MIDDLENAME,@FIRSTNAME,@EMP_ALIAS,@EMP_NATIVE_NAME, 
 @SEX,@SEX_TITLE,@RETIRE_AGE_DATE,@RETIRE_AGE,@MARITAL_STATUS,@EDUCATION_CODE,@RACE_CODE,@RELIGION_CODE,
 @CITIZEN_CODE,@NATIONAL_CODE,@DOBCTRY,@PAY_TYPE,@DOB,@BLOOD_TYPE,@BATCH_NO,
 @IS_EPF_OLD,@NEW_IC,@OLD_IC,@E_PASS,@FUND_AC_NO,@BATCH_GROUP,@WP_TYPE,@EP_TYPE,@INCOME_TAX_AC_NO,@FUND_LEVY,
 @RFUND_CODE1,@RFUND_CODE2,@PASSPORT_NO,@PASSPORT_PLACE_ISSUE,@TERMINATION_STATUS,
 @PASSPORT_ISSUE_DATE,@PASSPORT_EXPIRE_DATE,
 @SPOKEN_1,@SPOKEN_2,@SPOKEN_3,@WRITTEN_1,@WRITTEN_2,@WRITTEN_3,
 @HOBBY_1,@HOBBY_2,@HOBBY_3,@COMPANYCODE,@COMPANY_CODE,
 @PAY_GROUP,@DAYRATE_FMLR_CODE,@NPLRATE_FMLR_CODE,@HRS_WORK_PERYEAR,@DAY_WORK_PERWEEK,
 @BONUS_FACTOR,@IS_SEMI_MTH,@NOTICE_PRD,@NOTICE_BY,@NK_NO,
 @FUND_CLASS,@IS_CHG_FUND,@COST_CENTRE_CODE,@DEPARTMENT_CODE,@CATEGORY_CODE,
 @OCCUPATION_CODE,@DIVISION_CODE,@SECTION_CODE,@GRADE,@JOB_GRADE_CODE,@CLASSIFICATION_CODE,
 @BANK_ID,@BANK_BRANCH_CODE,@EMPLOYER_CPF_REF,@PROBATION_PRD,
 @CONFIRM_ON_DATE,@CONFIRM_DUE_DATE,@IC_CHECK_NO,@LASTUPDATEDATE,@WIN_ID,@NEW_IC_EXPIRED_DATE,@MAIDEN_NAME
 " + (employee.EmpPhoto != null ? ",@PHOTOGRAPH" : "")
             + @"
 " + (employee.Esetup0.LoginCountry == "INDONESIA" ? ",@TAX_STATUS" : employee.Esetup0.LoginCountry == "MALAYSIA" ? ",@LOCAL_INDICATOR" : "")
 + ")";

            #endregion

            // A second statement in the same batch returns SCOPE_IDENTITY(), the identity
            // generated in this scope, cast to int. ExecuteScalar reads that value into Identity.
            strSql += ";SELECT CAST(scope_identity() AS int)";
            // The replacement runs after both appends, so the conditional markers are rewritten
            // too. The bracketed column names hold no "@", so they are unaffected.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            // TAX_STATUS and LOCAL_INDICATOR are always added, even when the statement has no
            // marker for them. TAX_STATUS takes the marital status value. Each lookup object
            // dereferenced here (Sex, PayType, Company, PayGroup and the rest) must be non-null.
            // EmployeeCostCentre and Bank each need at least one entry, and only the first entry
            // of each is stored.
            param = new Dictionary<string, object>(){
                { dbconn.ParamSyntax + "HIRED_DATE",employee.Hireddate},
                { dbconn.ParamSyntax + "ORI_HIRED_DATE",employee.OriginalHireddate },
                { dbconn.ParamSyntax + "EMP_NAME", employee.EmpName },
                { dbconn.ParamSyntax + "SURNAME", employee.SurName },
                { dbconn.ParamSyntax + "MIDDLENAME", employee.MiddleName },
                { dbconn.ParamSyntax + "FIRSTNAME", employee.FirstName },
                { dbconn.ParamSyntax + "EMP_ALIAS", employee.EmpAlias },
                { dbconn.ParamSyntax + "EMP_NATIVE_NAME", employee.EmpNativeName },
                { dbconn.ParamSyntax + "SEX", employee.Sex.Value },
                { dbconn.ParamSyntax + "SEX_TITLE", employee.SexTitle.Value },
                { dbconn.ParamSyntax + "RETIRE_AGE", employee.Retired_age },
                { dbconn.ParamSyntax + "MARITAL_STATUS", employee.MaritalStatus.Value },
                { dbconn.ParamSyntax + "EDUCATION_CODE", employee.Education.Value },
                { dbconn.ParamSyntax + "RACE_CODE",  employee.RaceCode.Value },
                { dbconn.ParamSyntax + "RELIGION_CODE", employee.Religion.Value },
                { dbconn.ParamSyntax + "CITIZEN_CODE", employee.Citizen.Value },
                { dbconn.ParamSyntax + "NATIONAL_CODE", employee.Nationality.Value },
                { dbconn.ParamSyntax + "DOBCTRY", employee.CountryOfBirth.Value },
                { dbconn.ParamSyntax + "PAY_TYPE", employee.PayType.Code },
                { dbconn.ParamSyntax + "DOB", employee.DateOfBirth },
                { dbconn.ParamSyntax + "BLOOD_TYPE",  employee.BloodType.Value},
                { dbconn.ParamSyntax + "BATCH_NO",  employee.BatchNo},

                { dbconn.ParamSyntax + "IS_EPF_OLD",  employee.Is_epf_old},
                { dbconn.ParamSyntax + "NEW_IC",  employee.Nric},
                { dbconn.ParamSyntax + "E_PASS",  employee.EPass},
                { dbconn.ParamSyntax + "FUND_AC_NO",  employee.Fund_ac_no},
                { dbconn.ParamSyntax + "BATCH_GROUP",  employee.Batch_group},
                { dbconn.ParamSyntax + "WP_TYPE",  employee.Wptype},
                { dbconn.ParamSyntax + "EP_TYPE",  employee.Eptype},
                { dbconn.ParamSyntax + "INCOME_TAX_AC_NO",  employee.Income_tax_ac_no},

                { dbconn.ParamSyntax + "FUND_LEVY",  employee.Fund_levy},
                { dbconn.ParamSyntax + "RFUND_CODE1",  employee.Refund_code1},
                { dbconn.ParamSyntax + "RFUND_CODE2",  employee.Refund_code2},

                { dbconn.ParamSyntax + "PASSPORT_NO",  employee.Passport_no},
                { dbconn.ParamSyntax + "PASSPORT_PLACE_ISSUE",  employee.Passport_place_issue},
                { dbconn.ParamSyntax + "TERMINATION_STATUS",  employee.Termination_status},
                { dbconn.ParamSyntax + "SPOKEN_1",  employee.Spoken1.Value},
                { dbconn.ParamSyntax + "SPOKEN_2",  employee.Spoken2.Value},
                { dbconn.ParamSyntax + "SPOKEN_3",  employee.Spoken3.Value},
                { dbconn.ParamSyntax + "WRITTEN_1",  employee.Written1.Value},
                { dbconn.ParamSyntax + "WRITTEN_2",  employee.Written2.Value},
                { dbconn.ParamSyntax + "WRITTEN_3",  employee.Written3.Value},
                { dbconn.ParamSyntax + "HOBBY_1",  employee.Hobby1.Value},
                { dbconn.ParamSyntax + "HOBBY_2",  employee.Hobby2.Value},
                { dbconn.ParamSyntax + "HOBBY_3",  employee.Hobby3.Value},
                { dbconn.ParamSyntax + "COMPANYCODE",  employee.Company.Code},
                { dbconn.ParamSyntax + "COMPANY_CODE",  employee.Company.Code},
                { dbconn.ParamSyntax + "PAY_GROUP",  employee.PayGroup.Code},

                { dbconn.ParamSyntax + "DAYRATE_FMLR_CODE",  employee.PayGroup.DailyRateFormula},
                { dbconn.ParamSyntax + "NPLRATE_FMLR_CODE",  employee.PayGroup.NplFormula},
                { dbconn.ParamSyntax + "HRS_WORK_PERYEAR",  employee.PayGroup.HourWorkPerYear},
                { dbconn.ParamSyntax + "DAY_WORK_PERWEEK",  employee.PayGroup.DayWorkPerWeek},

                { dbconn.ParamSyntax + "BONUS_FACTOR",  employee.Bonus_factor},
                { dbconn.ParamSyntax + "IS_SEMI_MTH",  employee.Is_semi_month},
                { dbconn.ParamSyntax + "NOTICE_PRD",  employee.Notice_period},
                { dbconn.ParamSyntax + "NOTICE_BY",  employee.Notice_by},
                { dbconn.ParamSyntax + "NK_NO",  employee.Nk_no},
                { dbconn.ParamSyntax + "FUND_CLASS",  employee.Fund_class},
                { dbconn.ParamSyntax + "IS_CHG_FUND",  employee.Is_chg_fund},
                { dbconn.ParamSyntax + "COST_CENTRE_CODE",  employee.EmployeeCostCentre[0].CostCentre.Value},
                { dbconn.ParamSyntax + "DEPARTMENT_CODE",  employee.Department.Value},
                { dbconn.ParamSyntax + "CATEGORY_CODE",  employee.Category.Value},
                { dbconn.ParamSyntax + "OCCUPATION_CODE",  employee.Occupation.Value},
                { dbconn.ParamSyntax + "DIVISION_CODE",  employee.Division.Value},
                { dbconn.ParamSyntax + "SECTION_CODE", employee.Section.Value},
                { dbconn.ParamSyntax + "GRADE",  employee.Grade.Value},
                { dbconn.ParamSyntax + "JOB_GRADE_CODE",  employee.JobGrade.Value},
                { dbconn.ParamSyntax + "CLASSIFICATION_CODE",  employee.Classification.Value},
                { dbconn.ParamSyntax + "BANK_ID", employee.Bank[0].ID},
                { dbconn.ParamSyntax + "BANK_BRANCH_CODE", employee.Bank[0].Bank_Branch},
                { dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.Employer_cpf_ref},
                { dbconn.ParamSyntax + "PROBATION_PRD", employee.Probation_period},
                { dbconn.ParamSyntax + "IC_CHECK_NO", employee.Ic_check_no},
                { dbconn.ParamSyntax + "LASTUPDATEDATE",employee.Lastupdate_date },
                 { dbconn.ParamSyntax + "WIN_ID",employee.Win_Id },
                { dbconn.ParamSyntax + "MAIDEN_NAME",employee.MAIDEN_NAME },
                { dbconn.ParamSyntax + "TAX_STATUS",employee.MaritalStatus.Value },
                { dbconn.ParamSyntax + "LOCAL_INDICATOR",employee.LocalForeigner },
                { dbconn.ParamSyntax + "OLD_IC",employee.Old_IC }
           };
            // Matches the condition that added the PHOTOGRAPH column and marker, so the marker
            // always has a value to bind.
            if (employee.EmpPhoto != null)
            {
                param.Add(dbconn.ParamSyntax + "PHOTOGRAPH", employee.EmpPhoto);
            }

            // DateTime.MinValue counts as "no date" and is sent as DBNull, which stores NULL. The
            // same rule is applied to the five optional dates below.
            if (employee.NEW_IC_EXPIRED_DATE == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", employee.NEW_IC_EXPIRED_DATE);
            }

            // A RETIRE_AGE_DATE left at MinValue becomes NULL, while RETIRE_AGE above is always
            // sent as given.
            if (employee.Retired_age_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.Retired_age_date);
            }

            // Passport issue and expiry dates are checked separately, so either one can be NULL
            // while the other is stored.
            if (employee.PassportIssueDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", employee.PassportIssueDate);
            }

            if (employee.PassportExpiredDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", employee.PassportExpiredDate);
            }

            // Confirmation dates follow the same rule; MinValue is never written to these columns.
            if (employee.Confirm_on_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.Confirm_on_date);
            }

            if (employee.Confirm_due_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.Confirm_due_date);
            }


            try
            {
                // Runs the insert and the identity select as one command on the caller's
                // transaction. Identity is changed only by this call.
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref Identity, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception e)
            {
                // Marks failure just before the rethrow. Because the method then leaves by
                // exception, this value is never returned.
                res = 1;
                throw e;
            }
            finally
            {
                // Clears the shared field after both success and failure.
                param = null;
            }

            return res;
        }

    }

}
