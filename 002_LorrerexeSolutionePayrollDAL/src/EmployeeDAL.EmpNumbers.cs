/*
 * Reads and writes the EMPLOYEE table. One method inserts a new employee under a caller-supplied
 * employee number and returns the new identity. The rest read employee numbers, IC-based lookups,
 * termination details, a count, and previous/next rows within a filtered, payment-date-bounded
 * set. Each method writes SQL with @ placeholders, swaps every @ for dbconn.ParamSyntax, keys a
 * parameter dictionary with that same prefix, and passes both with dbconn.dbTrans to DbConnect's
 * FillTable or ExecuteScalar. Most then turn a non-blank dbconn.ErrMsg into an exception that is
 * rethrown to the caller. The insert uses the class member param and clears it in its finally
 * block; the readers declare a local dictionary of the same name.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Perform Create, Archive, Show the list.
    /// Employee List, View All Employees' Information, Terminate,...
    /// </summary>
    public partial class EmployeeDAL
    {

        /// <summary>
        /// Insert Employee Information
        /// </summary>
        /// <param name="employee"></param>
        /// <param name="Identity"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public int InsertEmployeeLorrevexNoAutoGenerateEmpNo(Employee employee, ref int Identity, DbConnect dbconn)
        {
            // Stays 0 on success; the catch block sets it to 1 but then rethrows, so callers see
            // either 0 or an exception.
            int Result = 0;
            // The column list and the VALUES list must name the same columns in the same order.
            // PHOTOGRAPH is added to both only when EmpPhoto is non-null. The last slot depends on
            // LoginCountry: TAX_STATUS for INDONESIA, LOCAL_INDICATOR for MALAYSIA, nothing for
            // any other value. For example, a Malaysian login with no photo ends both lists with
            // MAIDEN_NAME followed by LOCAL_INDICATOR.
            string sqlCmd = "INSERT INTO EMPLOYEE\r\n " + //
                        "([EMP_NO],[HIRED_DATE],[ORI_HIRED_DATE],[EMP_NAME],[SURNAME],[MIDDLENAME],[FIRSTNAME],[EMP_ALIAS],[EMP_NATIVE_NAME],\r\n " + //
                        "[SEX],[SEX_TITLE],[RETIRE_AGE_DATE],[RETIRE_AGE],[MARITAL_STATUS],[EDUCATION_CODE],[RACE_CODE],[RELIGION_CODE],\r\n " + //
                        "[CITIZEN_CODE],[NATIONAL_CODE],[DOBCTRY],[PAY_TYPE],[DOB],[BLOOD_TYPE],[BATCH_NO],\r\n " + //
                        "[IS_EPF_OLD],[NEW_IC],[OLD_IC],[E_PASS],[FUND_AC_NO],[BATCH_GROUP],[WP_TYPE],[EP_TYPE],[INCOME_TAX_AC_NO],[FUND_LEVY],\r\n " + //
                        "[RFUND_CODE1],[RFUND_CODE2],[PASSPORT_NO],[PASSPORT_PLACE_ISSUE],[TERMINATION_STATUS],[PASSPORT_ISSUE_DATE],[PASSPORT_EXPIRE_DATE],\r\n " + //
                        "[SPOKEN_1],[SPOKEN_2],[SPOKEN_3],[WRITTEN_1],[WRITTEN_2],[WRITTEN_3],\r\n " + //
                        "[HOBBY_1],[HOBBY_2],[HOBBY_3],[COMPANYCODE],[COMPANY_CODE],\r\n " + //
                        "[PAY_GROUP],[DAYRATE_FMLR_CODE],[NPLRATE_FMLR_CODE],[HRS_WORK_PERYEAR],[DAY_WORK_PERWEEK],\r\n " + //
                        "[BONUS_FACTOR],[IS_SEMI_MTH],[NOTICE_PRD],[NOTICE_BY],[NK_NO],\r\n " + //
                        "[FUND_CLASS],[IS_CHG_FUND],[COST_CENTRE_CODE],[DEPARTMENT_CODE],[CATEGORY_CODE],\r\n " + //
                        "[OCCUPATION_CODE],[DIVISION_CODE],[SECTION_CODE],[GRADE],[CLASSIFICATION_CODE],\r\n " + //
                        "[BANK_ID],[BANK_BRANCH_CODE],[EMPLOYER_CPF_REF],[PROBATION_PRD],\r\n " + //
                        "[CONFIRM_ON_DATE],[CONFIRM_DUE_DATE],[IC_CHECK_NO],[LASTUPDATEDATE],[WIN_ID],[NEW_IC_EXPIRED_DATE],[MAIDEN_NAME]\r\n " + //
                     (employee.EmpPhoto != null ? ",[PHOTOGRAPH]" : "") + "\r\n " + //
                (employee.Esetup0.LoginCountry == "INDONESIA" ? ",[TAX_STATUS]" : (employee.Esetup0.LoginCountry == "MALAYSIA" ? ",[LOCAL_INDICATOR]" : "")) + ")\r\n " + //
            "Values \r\n" + //
            "(@EMP_NO,@HIRED_DATE,@ORI_HIRED_DATE,@EMP_NAME,@SURNAME,@MIDDLENAME,@FIRSTNAME,@EMP_ALIAS,@EMP_NATIVE_NAME, \r\n " + //
             "@SEX,@SEX_TITLE,@RETIRE_AGE_DATE,@RETIRE_AGE,@MARITAL_STATUS,@EDUCATION_CODE,@RACE_CODE,@RELIGION_CODE,\r\n " + //
             "@CITIZEN_CODE,@NATIONAL_CODE,@DOBCTRY,@PAY_TYPE,@DOB,@BLOOD_TYPE,@BATCH_NO,\r\n " + //
             "@IS_EPF_OLD,@NEW_IC,@OLD_IC,@E_PASS,@FUND_AC_NO,@BATCH_GROUP,@WP_TYPE,@EP_TYPE,@INCOME_TAX_AC_NO,@FUND_LEVY,\r\n " + //
             "@RFUND_CODE1,@RFUND_CODE2,@PASSPORT_NO,@PASSPORT_PLACE_ISSUE,@TERMINATION_STATUS,\r\n " + //
             "@PASSPORT_ISSUE_DATE,@PASSPORT_EXPIRE_DATE,\r\n " + //
             "@SPOKEN_1,@SPOKEN_2,@SPOKEN_3,@WRITTEN_1,@WRITTEN_2,@WRITTEN_3,\r\n " + //
             "@HOBBY_1,@HOBBY_2,@HOBBY_3,@COMPANYCODE,@COMPANY_CODE,\r\n " + //
             "@PAY_GROUP,@DAYRATE_FMLR_CODE,@NPLRATE_FMLR_CODE,@HRS_WORK_PERYEAR,@DAY_WORK_PERWEEK,\r\n " + //
             "@BONUS_FACTOR,@IS_SEMI_MTH,@NOTICE_PRD,@NOTICE_BY,@NK_NO,\r\n " + //
             "@FUND_CLASS,@IS_CHG_FUND,@COST_CENTRE_CODE,@DEPARTMENT_CODE,@CATEGORY_CODE,\r\n " + //
             "@OCCUPATION_CODE,@DIVISION_CODE,@SECTION_CODE,@GRADE,@CLASSIFICATION_CODE,\r\n " + //
             "@BANK_ID,@BANK_BRANCH_CODE,@EMPLOYER_CPF_REF,@PROBATION_PRD,\r\n " + //
             "@CONFIRM_ON_DATE,@CONFIRM_DUE_DATE,@IC_CHECK_NO,@LASTUPDATEDATE,@WIN_ID,@NEW_IC_EXPIRED_DATE,@MAIDEN_NAME\r\n " + //
            (employee.EmpPhoto != null ? ",@PHOTOGRAPH" : "") + "\r\n " + //
             (employee.Esetup0.LoginCountry == "INDONESIA" ? ",@TAX_STATUS" : (employee.Esetup0.LoginCountry == "MALAYSIA" ? ",@LOCAL_INDICATOR" : "")) + ")";

            // The batch's trailing SELECT returns the identity value generated by this INSERT in
            // the same scope. ExecuteScalar writes that value into the ref Identity argument.
            sqlCmd += ";SELECT CAST(scope_identity() AS int)";
            // Every @ in the text becomes the provider's prefix, so the dictionary keys below must
            // use the same prefix to match. If ParamSyntax were ":", @EMP_NO would become :EMP_NO
            // and the key ParamSyntax + "EMP_NO" would match it.
            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                // Reading .Value or .Code on the lookup objects needs each of them to be non-null,
                // or building the dictionary throws inside the try. COST_CENTRE_CODE and the two
                // bank fields use only the first entry of EmployeeCostCentre and Bank, so both
                // collections must hold at least one element. TAX_STATUS (filled from
                // MaritalStatus) and LOCAL_INDICATOR are always added; which of them the SQL
                // refers to depends on LoginCountry above. Hire dates, DOB and LASTUPDATEDATE are
                // sent as they are, without the empty-date check used below.
                param = new Dictionary<string, object>() {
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
                        {dbconn.ParamSyntax + "INCOME_TAX_AC_NO",employee.Income_tax_ac_no},
                        {dbconn.ParamSyntax + "FUND_LEVY", employee.Fund_levy}, 
                        {dbconn.ParamSyntax + "RFUND_CODE1",employee.Refund_code1},
                        {dbconn.ParamSyntax + "RFUND_CODE2", employee.Refund_code2},
                        {dbconn.ParamSyntax + "PASSPORT_NO", employee.Passport_no},
                        {dbconn.ParamSyntax + "PASSPORT_PLACE_ISSUE", employee.Passport_place_issue},
                        {dbconn.ParamSyntax + "TERMINATION_STATUS",employee.Termination_status},
                        {dbconn.ParamSyntax + "SPOKEN_1", employee.Spoken1.Value},
                        {dbconn.ParamSyntax + "SPOKEN_2", employee.Spoken2.Value},
                        {dbconn.ParamSyntax + "SPOKEN_3", employee.Spoken3.Value},
                        {dbconn.ParamSyntax + "WRITTEN_1",employee.Written1.Value}, 
                        {dbconn.ParamSyntax + "WRITTEN_2", employee.Written2.Value},
                        {dbconn.ParamSyntax + "WRITTEN_3",employee.Written3.Value},
                        {dbconn.ParamSyntax + "HOBBY_1", employee.Hobby1.Value},                                              
                        {dbconn.ParamSyntax + "HOBBY_2",employee.Hobby2.Value},
                        {dbconn.ParamSyntax + "HOBBY_3", employee.Hobby3.Value}, 
                        {dbconn.ParamSyntax + "COMPANYCODE",employee.Company.Code},
                        {dbconn.ParamSyntax + "COMPANY_CODE", employee.Company.Code},
                        {dbconn.ParamSyntax + "PAY_GROUP", employee.PayGroup.Code},
                        {dbconn.ParamSyntax + "DAYRATE_FMLR_CODE", employee.PayGroup.DailyRateFormula},
                        {dbconn.ParamSyntax + "NPLRATE_FMLR_CODE", employee.PayGroup.NplFormula},
                        {dbconn.ParamSyntax + "HRS_WORK_PERYEAR",employee.PayGroup.HourWorkPerYear},
                        {dbconn.ParamSyntax + "DAY_WORK_PERWEEK", employee.PayGroup.DayWorkPerWeek},                                        
                        {dbconn.ParamSyntax + "BONUS_FACTOR", employee.Bonus_factor}, 
                        {dbconn.ParamSyntax + "IS_SEMI_MTH", employee.Is_semi_month},
                        {dbconn.ParamSyntax + "NOTICE_PRD", employee.Notice_period}, 
                        {dbconn.ParamSyntax + "NOTICE_BY",employee.Notice_by},                            
                        {dbconn.ParamSyntax + "NK_NO", employee.Nk_no}, 
                        {dbconn.ParamSyntax + "FUND_CLASS", employee.Fund_class},
                        {dbconn.ParamSyntax + "IS_CHG_FUND",employee.Is_chg_fund},
                        {dbconn.ParamSyntax + "COST_CENTRE_CODE", employee.EmployeeCostCentre[0].CostCentre.Value},
                        {dbconn.ParamSyntax + "DEPARTMENT_CODE",employee.Department.Value}, 
                        {dbconn.ParamSyntax + "CATEGORY_CODE",employee.Category.Value},
                        {dbconn.ParamSyntax + "OCCUPATION_CODE",employee.Occupation.Value},
                        {dbconn.ParamSyntax + "DIVISION_CODE", employee.Division.Value},
                        {dbconn.ParamSyntax + "SECTION_CODE", employee.Section.Value},
                        {dbconn.ParamSyntax + "GRADE",employee.Grade.Value},
                        {dbconn.ParamSyntax + "CLASSIFICATION_CODE", employee.Classification.Value},                       
                        {dbconn.ParamSyntax + "BANK_ID", employee.Bank[0].ID},
                        {dbconn.ParamSyntax + "BANK_BRANCH_CODE", employee.Bank[0].Bank_Branch}, 
                        {dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.Employer_cpf_ref},                            
                        {dbconn.ParamSyntax + "PROBATION_PRD", employee.Probation_period},                            
                        {dbconn.ParamSyntax + "IC_CHECK_NO", employee.Ic_check_no},                                                                         
                        {dbconn.ParamSyntax + "LASTUPDATEDATE", employee.Lastupdate_date},
                        {dbconn.ParamSyntax + "WIN_ID", employee.Win_Id},
                        {dbconn.ParamSyntax + "MAIDEN_NAME", employee.MAIDEN_NAME},                            
                        {dbconn.ParamSyntax + "TAX_STATUS",employee.MaritalStatus.Value},
                        {dbconn.ParamSyntax + "LOCAL_INDICATOR",employee.LocalForeigner},
                        {dbconn.ParamSyntax + "OLD_IC",employee.Old_IC}};

                // This entry is added under the same condition that put the PHOTOGRAPH column and
                // placeholder into the SQL, so the two stay in step.
                if (employee.EmpPhoto != null)
                {
                    param.Add(dbconn.ParamSyntax + "PHOTOGRAPH", employee.EmpPhoto);
                }

                // A DateTime left at its default value is treated as "not set" and stored as NULL
                // instead of that value. The same check follows for the retire-age, passport, and
                // confirmation dates.
                if (employee.NEW_IC_EXPIRED_DATE == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", employee.NEW_IC_EXPIRED_DATE);
                }

                // Same default-to-NULL rule, applied to the retirement date.
                if (employee.Retired_age_date == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.Retired_age_date);
                }

                // Same rule for the passport issue date.
                if (employee.PassportIssueDate == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", employee.PassportIssueDate);
                }

                // Same rule for the passport expiry date.
                if (employee.PassportExpiredDate == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", employee.PassportExpiredDate);
                }

                // Same rule for the confirmation date.
                if (employee.Confirm_on_date == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.Confirm_on_date);
                }

                // Same rule for the confirmation due date.
                if (employee.Confirm_due_date == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.Confirm_due_date);
                }

                // This check runs after the parameters are built but before anything is sent to
                // the database. Trim means a number made only of spaces is rejected as well; a
                // null number makes Trim throw instead.
                if (employee.No.Trim() == string.Empty)
                    throw new Exception("Employee number cannot be empty.");
                // Runs the INSERT and the identity SELECT as one batch under the connection's
                // dbTrans, and places the scalar result in Identity.
                dbconn.ExecuteScalar(sqlCmd, dbconn.dbTrans, ref Identity, param);

                // DbConnect reports failures through ErrMsg, so a non-blank message is turned into
                // an exception here. ErrMsg must be non-null for Trim to work.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // The rethrow below means this value is never returned.
                Result = 1;
                throw ex;
            }
            finally
            {
                // Clears the shared member after every call, whether it succeeded or failed.
                param = null;
            }

            // Reached only when no exception occurred, so the value is 0.
            return Result;
        }

        /// <summary>
        /// Get Resigned employee info by NewIC
        /// </summary>
        /// <param name="Nric"></param>
        /// <returns></returns>
        public DataTable GetReasonTerminationCodeAndDateByIC(string Nric, string CustomizeCompany, DbConnect dbconn)
        {
            // Overwritten by the initializer below; the finally block clears it either way.
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // The join keeps only termination rows whose TERMINATION_DATE equals the
                // employee's current TERMINATION_DATE. Rows are ordered by highest T.ID first. The
                // BLACKLIST column appears only when CustomizeCompany equals the literal code, so
                // callers must check that the column exists before reading it. If no employee with
                // the IC has a matching termination row, the table is empty.
                string sqlCmd = "SELECT E.EMP_NO,E.EMP_NAME,E.HIRED_DATE,E.DEPARTMENT_CODE, T.REASON_TERMINATE_CODE,T.TERMINATION_DATE " + (CustomizeCompany == "LORREVEX" ? ",BLACKLIST" : "") + " FROM TERMINATION T,EMPLOYEE E \r\n" +
                     " WHERE T.EMP_NO = E.EMP_NO AND T.TERMINATION_DATE = E.TERMINATION_DATE AND NEW_IC =@NEW_IC ORDER BY T.ID DESC";
                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "NEW_IC",Nric}
                };
                // Fills dt through the ref argument inside the connection's dbTrans.
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Get Employee number by NewIC
        /// </summary>
        /// <param name="Nric"></param>
        /// <returns></returns>
        public DataTable GetEmpNoByIC(string Nric,DbConnect dbconn)
        {
            // Overwritten by the initializer below; the finally block clears it either way.
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // Nothing in the query limits matches to one, so every employee sharing the NEW_IC
                // comes back as a separate row. An unmatched IC gives an empty table.
                string sqlCmd = "SELECT EMP_NO FROM EMPLOYEE WHERE NEW_IC =@NEW_IC";
                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "NEW_IC",Nric}
                };
                // Fills dt through the ref argument.
                dbconn.FillTable(sqlCmd,dbconn.dbTrans, ref dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Returns every employee row with its category, cost centre, classification and job grade
        /// codes, in no specified order.
        /// </summary>
        public DataTable GetAllEmployee2(DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // RTRIM strips trailing spaces from EMP_NO and keeps the column name EMP_NO, so
                // callers can compare numbers without padding. The other columns are returned
                // untrimmed.
                string sqlCmd = "SELECT RTRIM(EMP_NO)EMP_NO,EMP_NAME,CATEGORY_CODE,COST_CENTRE_CODE,CLASSIFICATION_CODE,JOB_GRADE_CODE FROM EMPLOYEE";
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Lighter form of GetAllEmployee2 that returns only the trimmed number and the name of
        /// every employee, in no specified order.
        /// </summary>
        public DataTable GetAllEmployee(DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // No WHERE clause, so rows with any termination status are included.
                string sqlCmd = "SELECT RTRIM(EMP_NO)EMP_NO,EMP_NAME FROM EMPLOYEE";
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// For Employee Number checking
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllEmployeeNumberWithNaturalSort(DbConnect dbconn)
        {
            // Returns only the trimmed employee numbers, ordered for number checking.
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // Ordering uses the database function dbo.fnNaturalSort on the trimmed number, so
                // that function must exist in the target database.
                string sqlCmd = "SELECT RTRIM(EMP_NO)EMP_NO FROM EMPLOYEE ORDER BY dbo.fnNaturalSort(RTRIM(EMP_NO))";
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// For Employee Number checking
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllOldEmployeeNumber(DbConnect dbconn)
        {
            // Pairs each employee's current number with its old number.
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // Rows whose OLD_EMP_NO is NULL are left out. Both numbers are trimmed, so they
                // can be compared directly with trimmed numbers from the other lookups.
                string sqlCmd = "SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(OLD_EMP_NO)OLD_EMP_NO FROM EMPLOYEE WHERE OLD_EMP_NO IS NOT NULL";
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// To get New IC by EmpNo from Employee 
        /// </summary>
        /// <param name="EmpNo"></param>
        /// <returns></returns>
        public string GetNewIcbyEmpNo(string EmpNo, DbConnect dbconn)
        {
            // Returns NEW_IC for one employee number through a scalar query.
            Dictionary<string, object> param = new Dictionary<string, object>();
            string empnewic = string.Empty;
            try
            {
                // If EMP_NO is not unique, the scalar takes the first row the database returns.
                string sqlCmd = "SELECT NEW_IC FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "EMP_NO", EmpNo}, 
                };
                // empnewic starts as string.Empty and is passed by ref, so the method returns
                // whatever value ExecuteScalar leaves in it.
                Boolean IsScalarFound = dbconn.ExecuteScalar(sqlCmd, dbconn.dbTrans, ref empnewic, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return empnewic;
        }

        /// <summary>
        /// Returns either one arbitrary employee or one specific employee, limited by the caller's
        /// filters and a payment-date window.
        /// </summary>
        public DataTable LoadTopOneEmployeeForAutoComplete(EmployeeSearchParam obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string sqlCmd = string.Empty;
                // Only an exactly empty EmpNo selects the TOP 1 branch. A null EmpNo goes to the
                // exact-match branch.
                if (obj.EmpNo == string.Empty)
                {
                    // TOP 1 has no ORDER BY, so which qualifying employee is returned is left to
                    // the database. XQuery and UQuery are pasted in as raw SQL right after the
                    // first condition, so each must begin with its own AND or OR. The date test
                    // keeps employees whose last payment falls between StartDate and EndDate, is
                    // NULL, equals the sentinel literal, or lies in a year later than Year.
                    sqlCmd = "SELECT TOP 1 RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP "
                    + " FROM EMPLOYEE\r\n WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + "\r\n AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL \r\n"
                    + " OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";
                }
                else
                {
                    // The same filters apply, but the row must also match EMP_NO exactly; the
                    // result is empty if that employee fails the payment-date test.
                    sqlCmd = "SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP "
                    + " FROM EMPLOYEE\r\n WHERE EMP_NO=@EMPNO " + obj.XQuery + obj.UQuery + "\r\n AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL \r\n"
                    + " OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";
                }



                // This runs after XQuery and UQuery have been concatenated, so any @ inside those
                // fragments is rewritten to the provider prefix too.
                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
                // EMPNO is always supplied, even in the TOP 1 branch, which does not refer to it.
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Year", obj.Year},
                    {dbconn.ParamSyntax + "StartDate", obj.StartDate}, 
                    {dbconn.ParamSyntax + "EndDate", obj.EndDate},
                    {dbconn.ParamSyntax + "EMPNO",obj.EmpNo}
                };
                // This call passes dt without ref and fills the table in place.
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Counts the employees that LoadTopOneEmployeeForAutoComplete's first branch would choose
        /// from, using the same filters.
        /// </summary>
        public int GetEmpCoutForLORREVEX(EmployeeSearchParam obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            int EmpCount = 0;
            try
            {
                // COUNT(ID) counts rows with a non-null ID. The WHERE clause matches the TOP 1
                // query text, including the raw XQuery and UQuery fragments.
                string sqlCmd = "SELECT COUNT(ID) FROM EMPLOYEE\r\n WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + "\r\n AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL \r\n OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";
                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() {
                            {dbconn.ParamSyntax + "Year", obj.Year},
                            {dbconn.ParamSyntax + "StartDate", obj.StartDate}, 
                            {dbconn.ParamSyntax + "EndDate", obj.EndDate}};
                // The count is written into EmpCount by ref. If an error is reported, the
                // exception below replaces the return value.
                dbconn.ExecuteScalar(sqlCmd, dbconn.dbTrans, ref EmpCount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return EmpCount;
        }

        /// <summary>
        /// Finds the employee just before obj.EmpNo within the filtered set, for record-by-record
        /// navigation.
        /// </summary>
        public DataTable GetPreviousEmpNo(EmployeeSearchParam obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // The CTE numbers the filtered employees by plain EMP_NO order, not by
                // fnNaturalSort. The outer query picks the row whose RowNo is one less than that
                // of obj.EmpNo. For example, with filtered numbers A1, A2, A3 and EmpNo A2 at
                // RowNo 2, the target RowNo is 1 and A1 is returned. For the first employee the
                // target is 0, so the table is empty. If EmpNo is outside the filtered set, the
                // subquery yields NULL and no row matches.
                string sqlCmd = "WITH tbl AS( \r\n SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO) AS [RowNo],EMP_NO,EMP_NAME,TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, \r\n HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP FROM dbo.EMPLOYEE \r\n WHERE EMP_NO<>''  " + obj.XQuery + obj.UQuery + "\r\n AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL \r\n OR LAST_PAYMENT_DATE = '1900-01-01' OR @YEAR <YEAR(LAST_PAYMENT_DATE)) \r\n ) \r\n SELECT * FROM tbl \r\n WHERE tbl.RowNo = (SELECT (tbl.RowNo) - 1 FROM tbl WHERE tbl.EMP_NO=@EMP_NO) ";

                // The placeholder here is @YEAR, so the dictionary key must be spelled YEAR,
                // unlike the Year key in the other queries.
                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { 
                            {dbconn.ParamSyntax + "YEAR", obj.Year},
                            {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo},
                            {dbconn.ParamSyntax + "StartDate", obj.StartDate}, 
                            {dbconn.ParamSyntax + "EndDate", obj.EndDate}};
                // Fills dt through the ref argument; a single row or an empty table is expected.
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Mirror of GetPreviousEmpNo that finds the employee just after obj.EmpNo within the same
        /// filtered, EMP_NO-ordered set.
        /// </summary>
        public DataTable GetNextEmpNo(EmployeeSearchParam obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // Adds 1 to the current RowNo. With filtered numbers A1, A2, A3 and EmpNo A2,
                // RowNo 3 (A3) is returned; for A3 the target is 4 and the table is empty.
                string sqlCmd = "WITH tbl AS( \r\n SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO) AS [RowNo],EMP_NO,EMP_NAME,TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, \r\n HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP FROM dbo.EMPLOYEE \r\n WHERE EMP_NO<>''  " + obj.XQuery + obj.UQuery + "\r\n AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL \r\n OR LAST_PAYMENT_DATE = '1900-01-01' OR @YEAR <YEAR(LAST_PAYMENT_DATE)) \r\n ) \r\n SELECT * FROM tbl \r\n WHERE tbl.RowNo = (SELECT (tbl.RowNo) + 1 FROM tbl WHERE tbl.EMP_NO=@EMP_NO) ";

                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { 
                            {dbconn.ParamSyntax + "YEAR", obj.Year},
                            {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo},
                            {dbconn.ParamSyntax + "StartDate", obj.StartDate}, 
                            {dbconn.ParamSyntax + "EndDate", obj.EndDate}};
                // Fills dt through the ref argument.
                dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
    }
}
