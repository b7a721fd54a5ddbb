/*
 * Reads employee rows for payroll screens and inserts new EMPLOYEE rows, all through a DbConnect
 * that supplies the parameter prefix, dbTrans and ErrMsg. Each method writes its SQL with @
 * placeholders, rewrites every @ to dbconn.ParamSyntax, and builds a dictionary whose keys carry
 * the same prefix, then hands both to FillTable or ExecuteNonQuery. After the call it turns a
 * non-blank dbconn.ErrMsg into an exception and clears its dictionary in finally. Several methods,
 * including the insert, use the shared this.param field: each sets it just before the call and
 * nulls it afterwards. Some filters arrive as SQL fragments that are concatenated into the text
 * rather than bound.
 */
using System;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL {
    public partial class EmployeeDAL {
        #region Get Data From Database
        /// <summary>
        /// Lists each employee (trimmed number and name) that has P_HTRX rows for the given period
        /// and cycle, narrowed by the trial-run flag and by caller-supplied SQL fragments; the
        /// table has no rows when nothing matches.
        /// </summary>
        public DataTable GetProcessEmployeeByPeriodAndCycle(EmployeeQueryItem obj, DbConnect dbconn) {
            DataTable dtEmployee = new DataTable();
            // {QUERY} is a text token, not a bound parameter; it is swapped for Xquery + Uquery
            // further down and follows EMP_NO<> '' directly, so a non-empty fragment has to start
            // with its own AND.
            string sqlQuery = " SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME \r\n" +
                " FROM P_HTRX,EMPLOYEE \r\n" +
                " WHERE P_HTRX.EMPCODE = EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO<> '' {QUERY}\r\n" +
                " AND P_HTRX.PERIOD = @PERIOD AND CYCLE=@CYCLE ";
            // Exactly one of these two branches applies: "T" keeps only trial-run rows, while any
            // other value, null included, keeps rows whose TRIAL_RUN is anything but 'T', counting
            // NULL as not trial.
            if(obj.TrialRun != "T")
            {
                sqlQuery += "\r\n AND(TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)";
			}
            if (obj.TrialRun == "T")
            {
				sqlQuery += "\r\n AND TRIAL_RUN='T' ";
			}
            // Employees matched by EMP_NO<>'' plus Wquery are excluded through NOT IN; only an
            // exactly empty string skips this. The fragment is appended before the @ rewrite
            // below, so any @ inside it is rewritten as well.
            if (obj.Wquery != string.Empty) sqlQuery = sqlQuery + " AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + obj.Wquery + ")";
            // Grouping collapses the many P_HTRX rows one employee can have in a period and cycle
            // into a single output row, sorted by employee number.
            sqlQuery += "\r\n GROUP BY P_HTRX.EMPCODE,EMP_NAME,EMP_NO \r\n" +
            " ORDER BY EMP_NO ";

            // Placeholders such as @PERIOD take the connection's prefix here so they match the
            // dictionary keys built next; with a prefix of "@" the text comes out unchanged.
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>() {
               { dbconn.ParamSyntax + "PERIOD", obj.Period },
               { dbconn.ParamSyntax + "CYCLE", obj.Cycle },
               { dbconn.ParamSyntax + "QUERY", (obj.Xquery + obj.Uquery) }
            };
            // This substitution runs after the @ rewrite, so any @ in Xquery or Uquery reaches the
            // database as written. The QUERY entry stays in the dictionary passed to FillTable
            // even though no placeholder for it remains in the text.
            sqlQuery = sqlQuery.Replace("{QUERY}", this.param[dbconn.ParamSyntax + "QUERY"].ToString());
            try
            {
                // dtEmployee is filled in place and returned below; the prefixed keys in
                // this.param line up with the rewritten @PERIOD and @CYCLE.
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dtEmployee, this.param);
                // FillTable's failure is read from dbconn.ErrMsg; without this check the table
                // would be returned as if the query had succeeded.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                // Runs on success and on failure alike, so the dictionary built for this query
                // does not outlive the call.
                this.param = null;
            }
            return dtEmployee;
        }

        /// <summary>
        /// Returns the distinct COMPANYCODE values of employees matching the caller's XQuery and
        /// UQuery fragments, concatenated as raw SQL after EMP_NO&lt;&gt;''; with both fragments
        /// empty it lists the company code of every employee with a non-empty number.
        /// </summary>
        public DataTable LoadCompanyAccessNONE(Query query, DbConnect dbconn) {
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            DataTable dt = new DataTable();
            try
            {
                string sqlQuery = "SELECT DISTINCT COMPANYCODE  FROM EMPLOYEE\r\n" +
                " WHERE EMP_NO<>'' " + query.XQuery + query.UQuery;
                // The fragments are already part of the string, so any @ inside them is rewritten
                // to the prefix too.
                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                // FillTable is called without a parameter dictionary, so the fragments have to
                // carry literal values rather than placeholders.
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Loads one employee's organisational fields (department, cost centre, category, company,
        /// section, division, classification) plus hire date and employer CPF reference; an unknown
        /// number gives a table with no rows.
        /// </summary>
        public DataTable LoadCareerDataForModifyPage(string empNo, DbConnect dbconn) {
            DataTable datedHistory = new DataTable();
            string sqlQuery = " SELECT DEPARTMENT_CODE,COST_CENTRE_CODE,CATEGORY_CODE,HIRED_DATE, \r\n" +
                " COMPANY_CODE,EMPLOYER_CPF_REF,SECTION_CODE,DIVISION_CODE,CLASSIFICATION_CODE \r\n" +
                " FROM EMPLOYEE WHERE EMP_NO=@EMP_NO ";
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            this.param = new Dictionary<string, object>() {
               { dbconn.ParamSyntax + "EMP_NO", empNo }
            };
            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, datedHistory, this.param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                this.param = null;
            }
            return datedHistory;
        }

        /// <summary>
        /// Fetches only DOB and EMPLOYER_CPF_REF for one employee number, bound through the
        /// prefixed EMP_NO key in the shared field.
        /// </summary>
        public DataTable LoadDobAndCpfReference(string empNo, DbConnect dbconn) {
            DataTable dob = new DataTable();
            string sqlQuery = " SELECT DOB, EMPLOYER_CPF_REF \r\n" +
                " FROM EMPLOYEE WHERE EMP_NO=@EMP_NO ";
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            this.param = new Dictionary<string, object>() {
               { dbconn.ParamSyntax + "EMP_NO", empNo }
            };
            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dob, this.param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                this.param = null;
            }
            return dob;
        }

        /// <summary>
        /// Loads the personal-detail columns for one employee, PHOTOGRAPH and TERMINATION_DATE
        /// included. The local param shadows the field, so this method leaves this.param untouched.
        /// </summary>
        public DataTable LoadEmployeeByEmpNo(string EmpNo, DbConnect dbconn) {
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            DataTable dt = new DataTable();
            try
            {
                string sqlQuery = "SELECT HIRED_DATE, ORI_HIRED_DATE, EMP_NAME, SURNAME, MIDDLENAME, FIRSTNAME, EMP_ALIAS, EMP_NATIVE_NAME, BATCH_NO, IS_EPF_OLD, SEX, SEX_TITLE, MARITAL_STATUS, DOB, PHOTOGRAPH, DOBCTRY, EDUCATION_CODE, BLOOD_TYPE, RACE_CODE, RELIGION_CODE, CITIZEN_CODE, NATIONAL_CODE, NEW_IC, PASSPORT_NO, PASSPORT_PLACE_ISSUE, PASSPORT_ISSUE_DATE, PASSPORT_EXPIRE_DATE, ISLANG_SHOW, SPOKEN_1, SPOKEN_2, SPOKEN_3, WRITTEN_1, WRITTEN_2, WRITTEN_3, HOBBY_1, HOBBY_2, HOBBY_3, WIN_ID,MAIDEN_NAME,NEW_IC_EXPIRED_DATE, PAY_GROUP,TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, Object>{
                { dbconn.ParamSyntax + "EMP_NO" , EmpNo }
            };

                // The filled dt is returned as-is, with zero rows when no employee has this
                // number.
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        #endregion

        /// <summary>
        /// Inserts one EMPLOYEE row from an EmployeeInserItem: EItem supplies the personal data,
        /// the item's own members the payroll, fund, bank and organisational settings. A photo
        /// column is written only when one is supplied, and TAX_STATUS only when the country is
        /// Indonesia.
        /// </summary>
        public void InsertEmployeeDB(EmployeeInserItem employee, string country, DbConnect dbconn) {
            // Column list and VALUES list are kept in the same order, and their conditional tails
            // use the same tests: EmpPhoto non-null adds PHOTOGRAPH, and country.ToUpper() equal
            // to "INDONESIA" adds TAX_STATUS, so "Indonesia" or "indonesia" also qualify. A new
            // column needs both a name here and a placeholder below.
            string sqlQuery = "INSERT INTO EMPLOYEE\r\n" +
                " ([EMP_NO],[HIRED_DATE],[ORI_HIRED_DATE],[EMP_NAME],[SURNAME],[MIDDLENAME],[FIRSTNAME],[EMP_ALIAS],[EMP_NATIVE_NAME],\r\n" +
                " [SEX],[SEX_TITLE],[RETIRE_AGE_DATE],[RETIRE_AGE],[MARITAL_STATUS],[EDUCATION_CODE],[RACE_CODE],[RELIGION_CODE],\r\n" +
                " [CITIZEN_CODE],[NATIONAL_CODE],[DOBCTRY],[PAY_TYPE],[DOB],[BLOOD_TYPE],[BATCH_NO],\r\n" +
                " [IS_EPF_OLD],[NEW_IC],[E_PASS],[FUND_AC_NO],[WP_TYPE],[EP_TYPE],[INCOME_TAX_AC_NO],[FUND_LEVY],\r\n" +
                " [RFUND_CODE1],[RFUND_CODE2],[PASSPORT_NO],[PASSPORT_PLACE_ISSUE],[TERMINATION_STATUS],[PASSPORT_ISSUE_DATE],[PASSPORT_EXPIRE_DATE],\r\n" +
                " [SPOKEN_1],[SPOKEN_2],[SPOKEN_3],[WRITTEN_1],[WRITTEN_2],[WRITTEN_3],\r\n" +
                " [HOBBY_1],[HOBBY_2],[HOBBY_3],[COMPANYCODE],[COMPANY_CODE],\r\n" +
                " [PAY_GROUP],[DAYRATE_FMLR_CODE],[NPLRATE_FMLR_CODE],[HRS_WORK_PERYEAR],[DAY_WORK_PERWEEK],\r\n" +
                " [BONUS_FACTOR],[IS_SEMI_MTH],[NOTICE_PRD],[NOTICE_BY],[NK_NO],\r\n" +
                " [FUND_CLASS],[IS_CHG_FUND],[COST_CENTRE_CODE],[DEPARTMENT_CODE],[CATEGORY_CODE],\r\n" +
                " [OCCUPATION_CODE],[DIVISION_CODE],[SECTION_CODE],[GRADE],[CLASSIFICATION_CODE],\r\n" +
                " [BANK_ID],[BANK_BRANCH_CODE],[EMPLOYER_CPF_REF],[PROBATION_PRD],\r\n" +
                " [CONFIRM_ON_DATE],[CONFIRM_DUE_DATE],[IC_CHECK_NO],[LASTUPDATEDATE],[WIN_ID],[NEW_IC_EXPIRED_DATE],[MAIDEN_NAME]\r\n " +
                (employee.EItem.EmpPhoto != null ? ",[PHOTOGRAPH]" : string.Empty) + "\r\n " + //photo
                (country.ToUpper() == "INDONESIA" ? ",[TAX_STATUS]" : string.Empty) + ")\r\n" +
                " Values \r\n(@EMP_NO,@HIRED_DATE,@ORI_HIRED_DATE,@EMP_NAME,@SURNAME,@MIDDLENAME,@FIRSTNAME,@EMP_ALIAS,@EMP_NATIVE_NAME, \r\n" +
                " @SEX,@SEX_TITLE,@RETIRE_AGE_DATE,@RETIRE_AGE,@MARITAL_STATUS,@EDUCATION_CODE,@RACE_CODE,@RELIGION_CODE,\r\n" +
                " @CITIZEN_CODE,@NATIONAL_CODE,@DOBCTRY,@PAY_TYPE,@DOB,@BLOOD_TYPE,@BATCH_NO,\r\n" +
                " @IS_EPF_OLD,@NEW_IC,@E_PASS,@FUND_AC_NO,@WP_TYPE,@EP_TYPE,@INCOME_TAX_AC_NO,@FUND_LEVY,\r\n" +
                " @RFUND_CODE1,@RFUND_CODE2,@PASSPORT_NO,@PASSPORT_PLACE_ISSUE,@TERMINATION_STATUS,\r\n" +
                " @PASSPORT_ISSUE_DATE,@PASSPORT_EXPIRE_DATE,\r\n" +
                " @SPOKEN_1,@SPOKEN_2,@SPOKEN_3,@WRITTEN_1,@WRITTEN_2,@WRITTEN_3,\r\n" +
                " @HOBBY_1,@HOBBY_2,@HOBBY_3,@COMPANYCODE,@COMPANY_CODE,\r\n" +
                " @PAY_GROUP,@DAYRATE_FMLR_CODE,@NPLRATE_FMLR_CODE,@HRS_WORK_PERYEAR,@DAY_WORK_PERWEEK,\r\n" +
                " @BONUS_FACTOR,@IS_SEMI_MTH,@NOTICE_PRD,@NOTICE_BY,@NK_NO,\r\n" +
                " @FUND_CLASS,@IS_CHG_FUND,@COST_CENTRE_CODE,@DEPARTMENT_CODE,@CATEGORY_CODE,\r\n" +
                " @OCCUPATION_CODE,@DIVISION_CODE,@SECTION_CODE,@GRADE,@CLASSIFICATION_CODE,\r\n" +
                " @BANK_ID,@BANK_BRANCH_CODE,@EMPLOYER_CPF_REF,@PROBATION_PRD,\r\n" +
                " @CONFIRM_ON_DATE,@CONFIRM_DUE_DATE,@IC_CHECK_NO,@LASTUPDATEDATE,@WIN_ID,@NEW_IC_EXPIRED_DATE,@MAIDEN_NAME\r\n " +
                (employee.EItem.EmpPhoto != null ? ",@PHOTOGRAPH" : string.Empty) + "\r\n " + //photo
                (country.ToUpper() == "INDONESIA" ? ",@TAX_STATUS" : string.Empty) + ")"; //TAX Status

            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            // Assigns the shared this.param field, since no local is declared. COMPANYCODE and
            // COMPANY_CODE both take employee.CompanyCode, NOTICE_PRD and NOTICE_BY are fixed at
            // "0" and "" for every new row, and TAX_STATUS, set from EItem.MaritalStatus, is in
            // the dictionary even when the column was left out.
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "EMP_NO", employee.EItem.EmpNo },
                { dbconn.ParamSyntax + "HIRED_DATE", employee.EItem.Hireddate },
                { dbconn.ParamSyntax + "ORI_HIRED_DATE", employee.EItem.OriginalHireddate },
                { dbconn.ParamSyntax + "EMP_NAME", employee.EItem.EmpName },
                { dbconn.ParamSyntax + "SURNAME", employee.EItem.SurName },
                { dbconn.ParamSyntax + "MIDDLENAME", employee.EItem.MiddleName },
                { dbconn.ParamSyntax + "FIRSTNAME", employee.EItem.FirstName },
                { dbconn.ParamSyntax + "EMP_ALIAS", employee.EItem.EmpAlias },
                { dbconn.ParamSyntax + "EMP_NATIVE_NAME", employee.EItem.EmpNativeName },
                { dbconn.ParamSyntax + "SEX", employee.EItem.Sex },
                { dbconn.ParamSyntax + "SEX_TITLE", employee.EItem.SexTitle },
                { dbconn.ParamSyntax + "RETIRE_AGE", employee.RetiredAge },
                { dbconn.ParamSyntax + "MARITAL_STATUS", employee.EItem.MaritalStatus },
                { dbconn.ParamSyntax + "EDUCATION_CODE", employee.EItem.Education },
                { dbconn.ParamSyntax + "RACE_CODE", employee.EItem.RaceCode },
                { dbconn.ParamSyntax + "RELIGION_CODE", employee.EItem.Religion },
                { dbconn.ParamSyntax + "CITIZEN_CODE", employee.EItem.Citizen },
                { dbconn.ParamSyntax + "NATIONAL_CODE", employee.EItem.Nationality },
                { dbconn.ParamSyntax + "DOBCTRY", employee.EItem.CountryOfBirth },
                { dbconn.ParamSyntax + "PAY_TYPE", employee.PayType },
                { dbconn.ParamSyntax + "DOB", employee.EItem.DateOfBirth },
                { dbconn.ParamSyntax + "BLOOD_TYPE", employee.EItem.BloodType },
                { dbconn.ParamSyntax + "BATCH_NO", employee.EItem.BatchNo },
                { dbconn.ParamSyntax + "IS_EPF_OLD", employee.EItem.Is_epf_old },
                { dbconn.ParamSyntax + "NEW_IC", employee.EItem.Nric },
                { dbconn.ParamSyntax + "E_PASS", employee.EPass },
                { dbconn.ParamSyntax + "FUND_AC_NO", employee.FundAccNo },
                { dbconn.ParamSyntax + "WP_TYPE", employee.Wptype },
                { dbconn.ParamSyntax + "EP_TYPE", employee.Eptype },
                { dbconn.ParamSyntax + "INCOME_TAX_AC_NO", employee.IncomeTaxAccNo },
                { dbconn.ParamSyntax + "FUND_LEVY", employee.FundLevy },
                { dbconn.ParamSyntax + "RFUND_CODE1", employee.RfundCode1 },
                { dbconn.ParamSyntax + "RFUND_CODE2", employee.RfundCode2 },
                { dbconn.ParamSyntax + "PASSPORT_NO", employee.EItem.PassportNumber },
                { dbconn.ParamSyntax + "PASSPORT_PLACE_ISSUE", employee.EItem.PassportPlaceIssue },
                { dbconn.ParamSyntax + "TERMINATION_STATUS", employee.TerminationStatus },
                { dbconn.ParamSyntax + "SPOKEN_1", employee.EItem.Spoken1 },
                { dbconn.ParamSyntax + "SPOKEN_2", employee.EItem.Spoken2 },
                { dbconn.ParamSyntax + "SPOKEN_3", employee.EItem.Spoken3 },
                { dbconn.ParamSyntax + "WRITTEN_1", employee.EItem.Written1 },
                { dbconn.ParamSyntax + "WRITTEN_2", employee.EItem.Written2 },
                { dbconn.ParamSyntax + "WRITTEN_3", employee.EItem.Written3 },
                { dbconn.ParamSyntax + "HOBBY_1", employee.EItem.Hobby1 },
                { dbconn.ParamSyntax + "HOBBY_2", employee.EItem.Hobby2 },
                { dbconn.ParamSyntax + "HOBBY_3", employee.EItem.Hobby3 },
                { dbconn.ParamSyntax + "COMPANYCODE", employee.CompanyCode },
                { dbconn.ParamSyntax + "COMPANY_CODE", employee.CompanyCode },
                { dbconn.ParamSyntax + "PAY_GROUP", employee.PayGroup },
                { dbconn.ParamSyntax + "DAYRATE_FMLR_CODE", employee.DailyRateFormula },
                { dbconn.ParamSyntax + "NPLRATE_FMLR_CODE", employee.NplFormula },
                { dbconn.ParamSyntax + "HRS_WORK_PERYEAR", employee.HourWorkPerYear },
                { dbconn.ParamSyntax + "DAY_WORK_PERWEEK", employee.DayWorkPerWeek },
                { dbconn.ParamSyntax + "BONUS_FACTOR", employee.BonusFactor },
                { dbconn.ParamSyntax + "IS_SEMI_MTH", employee.DefaultSemiMonth },
                { dbconn.ParamSyntax + "NOTICE_PRD", "0" },
                { dbconn.ParamSyntax + "NOTICE_BY", "" },
                { dbconn.ParamSyntax + "NK_NO", employee.NkNo },
                { dbconn.ParamSyntax + "FUND_CLASS", employee.FundClass },
                { dbconn.ParamSyntax + "IS_CHG_FUND", employee.IsChgangeFund },
                { dbconn.ParamSyntax + "COST_CENTRE_CODE", employee.CostCentre },
                { dbconn.ParamSyntax + "DEPARTMENT_CODE", employee.Department },
                { dbconn.ParamSyntax + "CATEGORY_CODE", employee.Category },
                { dbconn.ParamSyntax + "OCCUPATION_CODE", employee.Occupation },
                { dbconn.ParamSyntax + "DIVISION_CODE", employee.Division },
                { dbconn.ParamSyntax + "SECTION_CODE", employee.Section },
                { dbconn.ParamSyntax + "GRADE", employee.Grade },
                { dbconn.ParamSyntax + "CLASSIFICATION_CODE", employee.Classification },
                { dbconn.ParamSyntax + "BANK_ID", employee.BankID },
                { dbconn.ParamSyntax + "BANK_BRANCH_CODE", employee.BankBranch },
                { dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.EItem.EmployerCpfReference },
                { dbconn.ParamSyntax + "PROBATION_PRD", employee.ProbationPeriod },
                { dbconn.ParamSyntax + "IC_CHECK_NO", employee.IcCheckNo },
                { dbconn.ParamSyntax + "LASTUPDATEDATE", employee.LastupdateDate },
                { dbconn.ParamSyntax + "WIN_ID", employee.EItem.Win_Id },
                { dbconn.ParamSyntax + "MAIDEN_NAME", employee.EItem.MiddleName },
                { dbconn.ParamSyntax + "TAX_STATUS", employee.EItem.MaritalStatus }
            };
            // Added under the same non-null test that put PHOTOGRAPH into the column list.
            // Dictionary.Add throws ArgumentException on a repeated key, so the keys added from
            // here on must not also appear in the initializer above.
            if (employee.EItem.EmpPhoto != null)
            {
                param.Add(dbconn.ParamSyntax + "PHOTOGRAPH", employee.EItem.EmpPhoto);
            }
            // A DateTime left at its default (0001-01-01 00:00:00) means not set and is stored as
            // NULL, while any real date passes through; for example, an employee with no IC expiry
            // gets DBNull here. The same rule covers the retire, passport and confirmation dates
            // below.
            if (employee.EItem.NEW_IC_EXPIRED_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", employee.EItem.NEW_IC_EXPIRED_DATE);
            }
            if (employee.RetiredAgeDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.RetiredAgeDate);
            }
            if (employee.EItem.PassportIssueDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", employee.EItem.PassportIssueDate);
            }
            if (employee.EItem.PassportExpiredDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", employee.EItem.PassportExpiredDate);
            }
            if (employee.ConfirmOnDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.ConfirmOnDate);
            }
            if (employee.ConfirmDueDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.ConfirmDueDate);
            }
            try
            {
                // The check runs after every parameter is built but before any database call; a
                // number of "" or only spaces, such as "   ", stops the insert with this message.
                if (employee.EItem.EmpNo.Trim() == string.Empty) throw new Exception("Employee number cannot be empty.");
                // Nothing is read back and the method returns nothing, so success shows only as
                // the absence of an exception.
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                // Nulls the shared field whether the insert succeeded or threw.
                param = null;
            }
        }
    }
}
