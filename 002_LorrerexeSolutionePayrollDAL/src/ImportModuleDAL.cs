/*
 * Reads and writes employee payroll records during an import. It fetches an employee row by
 * number, updates most EMPLOYEE columns from an EMPLOYEE_OBJ, inserts progression, miscellaneous
 * and bank rows, and counts EMPMISC rows for an employee. Each method writes SQL with @ markers,
 * rewrites them to dbconn.ParamSyntax, builds a dictionary keyed by the same prefixed names, runs
 * it on dbconn.dbTrans, then raises a non-blank dbconn.ErrMsg as an exception. Statements join
 * whatever transaction the caller holds on dbconn, and nothing here opens or commits one. Salary
 * amounts are spliced into the SQL text through Query.Encrypt or Query.Encrypt_Audit with
 * dbconn.IsEncrypt, and most methods share the param field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class ImportModuleDAL
    {
        /// <summary>
        /// Parameter dictionary shared by the instance methods. Each method that uses it assigns a
        /// new dictionary before executing and sets it back to null in finally, so it holds nothing
        /// between calls.
        /// </summary>
        Dictionary<string, object> param;

        Dictionary<string, object> param2; 

        public ImportModuleDAL()
        { }

        /// <summary>
        /// Returns every EMPLOYEE column for rows whose EMP_NO equals obj.EMP_NO, as a DataTable
        /// that stays empty when nothing matches. Only EMP_NO is read from obj.
        /// </summary>
        public DataTable LOAD_EMPLOYEE_ALL_BY_EMPNO(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            // This local shadows the param field, so this method leaves the shared field
            // untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string query = @"SELECT * FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
                // Rewrites @ to the connection's marker. If ParamSyntax were ':', the text would
                // read ':EMP_NO', matching the dictionary key built next. SQL and keys must carry
                // the same prefix or the value will not bind.
                query = query.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax+"EMP_NO", obj.EMP_NO }
                };
                // Runs on dbconn.dbTrans, the same transaction object the write methods below
                // pass.
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                // A non-blank ErrMsg after the call is raised as an exception, so callers see it
                // as a thrown error instead of having to inspect dbconn.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Clears the local dictionary on both the success and the failure path.
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Overwrites the import-controlled columns of the EMPLOYEE row matching EMP_NO.
        /// customize_company defaults to empty, and only 'TELRIREX' or 'PELBENOR' also set
        /// SEX_TITLE. Branch and location are written only for the listed NATIONAL_CODE values.
        /// </summary>
        public void UPDATE_EMPLOYEE(EMPLOYEE_OBJ employee, DbConnect dbconn, string customize_company = "")
        {
            string branchField = string.Empty;
            // Non-short-circuit | evaluates all five comparisons but gives the same result as ||.
            // This list must stay identical to the one guarding the BRANCH and LOCATION parameters
            // below, or the SQL would reference markers with no bound value.
            if (employee.NATIONAL_CODE == "MY" | employee.NATIONAL_CODE == "MSIA"
                 | employee.NATIONAL_CODE == "MALA" | employee.NATIONAL_CODE == "MAL"
                 | employee.NATIONAL_CODE == "MYS")
            {
                branchField = @" BRANCH_CODE = @BRANCH,
 LOCATION_CODE = @LOCATION,";
            }

            // Template for string.Format: {0} takes the optional branch/location assignments, {1}
            // the wage SQL fragment, {2} the optional SEX_TITLE assignment. Each optional fragment
            // ends with its own comma, so the SET list stays valid whether the fragment is
            // inserted or empty. The single @COMPANY_CODE value feeds both the COMPANY_CODE and
            // COMPANYCODE columns.
            string query = @"UPDATE EMPLOYEE SET 
 PAY_GROUP = @PAY_GROUP,
 HIRED_DATE = @HIRED_DATE,
 ORI_HIRED_DATE =@ORI_HIRED_DATE,
 EDUCATION_CODE = @EDUCATION_CODE,
 RACE_CODE = @RACE_CODE,
 RELIGION_CODE = @RELIGION_CODE,
 CITIZEN_CODE = @CITIZEN_CODE,
 NATIONAL_CODE = @NATIONAL_CODE,
 DOBCTRY = @DOBCTRY,
 BLOOD_TYPE = @BLOOD_TYPE,
 SPOKEN_1 = @SPOKEN_1,
 SPOKEN_2 = @SPOKEN_2,
 SPOKEN_3 = @SPOKEN_3,
 WRITTEN_1 = @WRITTEN_1,
 WRITTEN_2 = @WRITTEN_2,
 WRITTEN_3 = @WRITTEN_3,
 HOBBY_1 = @HOBBY_1,
 HOBBY_2 = @HOBBY_2,
 HOBBY_3 = @HOBBY_3,
 ISLANG_SHOW = @ISLANG_SHOW,
 LASTUPDATEDATE = @LASTUPDATEDATE,
 COMPANY_CODE = @COMPANY_CODE
,COMPANYCODE = @COMPANY_CODE
 ,
 FUND_AC_NO = @FUND_AC_NO,
 INCOME_TAX_AC_NO = @INCOME_TAX_AC_NO,
 FUND_LEVY = @FUND_LEVY,
 RFUND_CODE1 = @RFUND_CODE1,
 RFUND_CODE2 = @RFUND_CODE2,
 RETIRE_AGE = @RETIRE_AGE,
 PROBATION_PRD = @PROBATION_PRD,
 EMPLOYER_CPF_REF = @EMPLOYER_CPF_REF,
 RETIRE_AGE_DATE = @RETIRE_AGE_DATE,
 BATCH_GROUP = @BATCH_GROUP,
 WP_TYPE = @WP_TYPE,
 EP_TYPE = @EP_TYPE,
{0}
 DAYRATE_FMLR_CODE = @DAYRATE_FMLR_CODE,
 NPLRATE_FMLR_CODE = @NPLRATE_FMLR_CODE,
 HRS_WORK_PERYEAR = @HRS_WORK_PERYEAR,
 DAY_WORK_PERWEEK = @DAY_WORK_PERWEEK,
 BONUS_FACTOR = @BONUS_FACTOR,
 IS_SEMI_MTH = @IS_SEMI_MTH,
 MID_MTH_PERCENT=@MID_MTH_PERCENT,
 NOTICE_PRD = @NOTICE_PRD,
 NOTICE_BY = @NOTICE_BY,
 NK_NO = @NK_NO,
 FUND_CLASS = @FUND_CLASS,
 IS_CHG_FUND = @IS_CHG_FUND,
 COST_CENTRE_CODE = @COST_CENTRE_CODE,
 DEPARTMENT_CODE = @DEPARTMENT_CODE,
 CATEGORY_CODE = @CATEGORY_CODE,
 OCCUPATION_CODE = @OCCUPATION_CODE,
 DIVISION_CODE = @DIVISION_CODE,
 SECTION_CODE = @SECTION_CODE,
 GRADE = @GRADE,
 CLASSIFICATION_CODE = @CLASSIFICATION_CODE,
 JOB_GRADE_CODE = @JOB_GRADE_CODE,
 BASE_WAGE = {1},
{2}
 E_PASS = @E_PASS, 
 IC_CHECK_NO = @IC_CHECK_NO, 
 FCURR_CODE = @FCURR_CODE,LEAVE_SCHEME=@LEAVE_SCHEME, 
 JOBLEVEL=@JOBLEVEL, 
 EMP_NAME=@EMP_NAME 
 WHERE [EMP_NO] = @EMP_NO";

            // Format must run before the @ replacement on the next line, because the inserted
            // fragments contain @BRANCH, @LOCATION and @SEX_TITLE markers that also need
            // rewriting. BASE_WAGE is not a parameter: its text goes through Query.Encrypt with
            // dbconn.IsEncrypt and the result becomes part of the SQL.
            query = string.Format(query, branchField, 
                Query.Encrypt(employee.BASE_WAGE.ToString(), dbconn.IsEncrypt),
                ((customize_company == "TELRIREX" || customize_company == "PELBENOR") ? @"
 SEX_TITLE = @SEX_TITLE," : ""));
            query = query.Replace("@", dbconn.ParamSyntax);
            // Keys must match the rewritten markers exactly. The JOB_GRADE_CODE key is filled from
            // employee.JOB_GRADE.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+"EMP_NO", employee.EMP_NO},
                {dbconn.ParamSyntax+"HIRED_DATE", employee.HIRED_DATE},
                {dbconn.ParamSyntax+"EDUCATION_CODE", employee.EDUCATION_CODE},
                {dbconn.ParamSyntax+"RACE_CODE", employee.RACE_CODE},
                {dbconn.ParamSyntax+"RELIGION_CODE", employee.RELIGION_CODE},
                {dbconn.ParamSyntax+"CITIZEN_CODE", employee.CITIZEN_CODE},
                {dbconn.ParamSyntax+"NATIONAL_CODE", employee.NATIONAL_CODE},
                {dbconn.ParamSyntax+"DOBCTRY", employee.DOBCTRY},
                {dbconn.ParamSyntax+"BLOOD_TYPE", employee.BLOOD_TYPE},
                {dbconn.ParamSyntax+"SPOKEN_1", employee.SPOKEN_1},
                {dbconn.ParamSyntax+"SPOKEN_2", employee.SPOKEN_2},
                {dbconn.ParamSyntax+"SPOKEN_3", employee.SPOKEN_3},
                {dbconn.ParamSyntax+"WRITTEN_1", employee.WRITTEN_1},
                {dbconn.ParamSyntax+"WRITTEN_2", employee.WRITTEN_2},
                {dbconn.ParamSyntax+"WRITTEN_3", employee.WRITTEN_3},
                {dbconn.ParamSyntax+"HOBBY_1", employee.HOBBY_1},
                {dbconn.ParamSyntax+"HOBBY_2", employee.HOBBY_2},
                {dbconn.ParamSyntax+"HOBBY_3", employee.HOBBY_3},
                {dbconn.ParamSyntax+"ISLANG_SHOW", employee.ISLANG_SHOW},
                {dbconn.ParamSyntax+"COMPANYCODE", employee.COMPANY_CODE},
                {dbconn.ParamSyntax+"COMPANY_CODE", employee.COMPANY_CODE},
                {dbconn.ParamSyntax+"LASTUPDATEDATE", employee.LASTUPDATEDATE},
                {dbconn.ParamSyntax+"WIN_ID", employee.WIN_ID},// Window User
                {dbconn.ParamSyntax+"MAIDEN_NAME", employee.MAIDEN_NAME},//Women's Maiden Name
                {dbconn.ParamSyntax+"E_PASS", employee.E_PASS},
                {dbconn.ParamSyntax+"PAY_GROUP", employee.PAY_GROUP},
                {dbconn.ParamSyntax+"FUND_AC_NO", employee.FUND_AC_NO},
                {dbconn.ParamSyntax+"INCOME_TAX_AC_NO", employee.INCOME_TAX_AC_NO},
                {dbconn.ParamSyntax+"FUND_LEVY", employee.FUND_LEVY},
                {dbconn.ParamSyntax+"RFUND_CODE1", employee.RFUND_CODE1},
                {dbconn.ParamSyntax+"RFUND_CODE2", employee.RFUND_CODE2},
                {dbconn.ParamSyntax+"EMPLOYER_CPF_REF", employee.EMPLOYER_CPF_REF},
                {dbconn.ParamSyntax+"PROBATION_PRD", employee.PROBATION_PRD},
                {dbconn.ParamSyntax+"RETIRE_AGE", employee.RETIRE_AGE},
                {dbconn.ParamSyntax+"BATCH_GROUP", employee.BATCH_GROUP},
                {dbconn.ParamSyntax+"WP_TYPE", employee.WP_TYPE},
                {dbconn.ParamSyntax+"EP_TYPE", employee.EP_TYPE},
                {dbconn.ParamSyntax+"DAYRATE_FMLR_CODE", employee.DAYRATE_FMLR_CODE},
                {dbconn.ParamSyntax+"NPLRATE_FMLR_CODE", employee.NPLRATE_FMLR_CODE},
                {dbconn.ParamSyntax+"HRS_WORK_PERYEAR", employee.HRS_WORK_PERYEAR},
                {dbconn.ParamSyntax+"DAY_WORK_PERWEEK", employee.DAY_WORK_PERWEEK},
                {dbconn.ParamSyntax+"BONUS_FACTOR", employee.BONUS_FACTOR},
                {dbconn.ParamSyntax+"IS_SEMI_MTH", employee.IS_SEMI_MTH},
                {dbconn.ParamSyntax+"NOTICE_PRD", employee.NOTICE_PRD},
                {dbconn.ParamSyntax+"NOTICE_BY", employee.NOTICE_BY},
                {dbconn.ParamSyntax+"NK_NO", employee.NK_NO},
                {dbconn.ParamSyntax+"FUND_CLASS", employee.FUND_CLASS},
                {dbconn.ParamSyntax+"IS_CHG_FUND", employee.IS_CHG_FUND},
                {dbconn.ParamSyntax+"COST_CENTRE_CODE", employee.COST_CENTRE_CODE},
                {dbconn.ParamSyntax+"DEPARTMENT_CODE", employee.DEPARTMENT_CODE},
                {dbconn.ParamSyntax+"CATEGORY_CODE", employee.CATEGORY_CODE},
                {dbconn.ParamSyntax+"OCCUPATION_CODE", employee.OCCUPATION_CODE},
                {dbconn.ParamSyntax+"DIVISION_CODE", employee.DIVISION_CODE},
                {dbconn.ParamSyntax+"SECTION_CODE", employee.SECTION_CODE},
                {dbconn.ParamSyntax+"GRADE", employee.GRADE},
                {dbconn.ParamSyntax+"JOB_GRADE_CODE", employee.JOB_GRADE},
                {dbconn.ParamSyntax+"CLASSIFICATION_CODE", employee.CLASSIFICATION_CODE},
                {dbconn.ParamSyntax+"IC_CHECK_NO", employee.IC_CHECK_NO},
                {dbconn.ParamSyntax+"FCURR_CODE", employee.FCURR_CODE},
                {dbconn.ParamSyntax+"LEAVE_SCHEME", employee.LEAVE_SCHEME},
                {dbconn.ParamSyntax+"JOBLEVEL", employee.JOBLEVEL},
                {dbconn.ParamSyntax+"EMP_NAME", employee.EMP_NAME}
            };
            // MID_MTH_PERCENT is written as 0 unless IS_SEMI_MTH is exactly 'T', a case-sensitive
            // test. For example, 'F' or 't' store 0 whatever MID_MTH_PERCENT holds.
            if (employee.IS_SEMI_MTH == "T")
                param.Add(dbconn.ParamSyntax + "MID_MTH_PERCENT", employee.MID_MTH_PERCENT);
            else
                param.Add(dbconn.ParamSyntax + "MID_MTH_PERCENT", 0);

            // Same NATIONAL_CODE test as the branchField choice above, so BRANCH and LOCATION are
            // bound exactly when those columns are in the SET list.
            if (employee.NATIONAL_CODE == "MY" | employee.NATIONAL_CODE == "MSIA"
                 | employee.NATIONAL_CODE == "MALA" | employee.NATIONAL_CODE == "MAL"
                 | employee.NATIONAL_CODE == "MYS")
            {
                param.Add(dbconn.ParamSyntax + "BRANCH", employee.BRANCH);
                param.Add(dbconn.ParamSyntax + "LOCATION", employee.LOCATION);
            }

            // DateTime.MinValue, the default of an unset DateTime, stands for no date and is sent
            // as DBNull rather than as year 1.
            if (employee.DOB == DateTime.MinValue)
{                 param.Add(dbconn.ParamSyntax+"DOB", DBNull.Value);
}
            else
            {                 param.Add(dbconn.ParamSyntax+"DOB", employee.DOB);

            }

            // RETIRE_AGE_DATE, and ORI_HIRED_DATE below, follow the same MinValue-to-NULL rule.
            if (employee.RETIRE_AGE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.RETIRE_AGE_DATE);

            if (employee.ORI_HIRED_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "ORI_HIRED_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "ORI_HIRED_DATE", employee.ORI_HIRED_DATE);

            // Must match the customize_company test used for the {2} fragment, so @SEX_TITLE is
            // bound exactly when it appears in the SQL.
            if (customize_company == "TELRIREX" || customize_company == "PELBENOR")
                param.Add(dbconn.ParamSyntax + "SEX_TITLE", employee.SEX_TITLE);

            try
            {
                // The affected-row count is not examined here, so the only failure signals are an
                // exception or a non-blank ErrMsg.
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs whether execution succeeded or threw, so the shared field never keeps this
                // call's values.
                param = null;
            }
        }

        /// <summary>
        /// Inserts one EMP_PROS progression row for an employee. Amount columns arrive as inline
        /// SQL text from Query.Encrypt, with SALARY_SCALE from Query.Encrypt_Audit, and the other
        /// columns are parameters.
        /// </summary>
        public void INSERT_EMPPROS(EMPPROS_OBJ emppros, DbConnect dbconn)
        {
            // The column list is built in pieces that each end in a comma. The optional
            // LOCATION/BRANCH pair is appended next and the closing DIVISION column last, so the
            // list ends without a trailing comma.
            string query = @"INSERT INTO EMP_PROS
        ([EMP_NO],[CODE],[PROGRESSION_DATE],[PAY_EFFECTIVE_DATE],[PERCENTAMT],[SALARY_SCALE],[IS_DELETE],
        [COMPANYCODE],[CLASSIFICATION_CODE],[CREATION_DATE],[PAY_GROUP],[LASTUPDATEDATE],
        [NEW_SALARY],[OLD_SALARY],[INCREMENT_AMT],[NVC],
        [NVCACCUM],[NVCPERCENT],[ANNUALINC],[AIPERCENT],[NVCMAX],
 [DEPARTMENT],
 [SECTION],
 [JOBGRADE],
 [CATEGORY],
 [OCCUPATION],
 [GRADE],
 [JOBLEVEL],
 [COST_CENTRE],";
            // Only a COUNTRY of exactly 'MALAYSIA' adds LOCATION and BRANCH. The same test on the
            // VALUES side must stay in step, because columns and values pair up by position.
            if (emppros.COUNTRY == "MALAYSIA")
            {
                query += @"
 [LOCATION],
 [BRANCH],";
            }
            // VALUES follow the column order above one-for-one, with each encrypted amount at its
            // column's position. For example, NEW_SALARY's fragment is the first after
            // @LASTUPDATEDATE, matching [NEW_SALARY].
            query = query + @"
 [DIVISION])
  VALUES(@EMP_NO,@CODE,@PROGRESSION_DATE,@PAY_EFFECTIVE_DATE,@PERCENTAMT, 
" +Query.Encrypt_Audit(emppros.SALARY_SCALE.ToString(), dbconn.IsEncrypt) + @",
 @IS_DELETE,
 @COMPANYCODE,@CLASSIFICATION_CODE,@CREATION_DATE, @PAY_GROUP,@LASTUPDATEDATE,
" + Query.Encrypt(emppros.NEW_SALARY.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.OLD_SALARY.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.INCREMENT_AMT.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.NVC.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.NVCACCUM.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.NVCPERCENT.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.ANNUALINC.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.AIPERCENT.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.NVCMAX.ToString(), dbconn.IsEncrypt) + @",
 @DEPARTMENT,@SECTION,@JOBGRADE,@CATEGORY,@OCCUPATION,@GRADE,@JOBLEVEL,@COST_CENTRE,";
            
            // With COUNTRY 'MALAYSIA' the tail reads [COST_CENTRE],[LOCATION],[BRANCH],[DIVISION]
            // against @COST_CENTRE,@LOCATION,@BRANCH,@DIVISION. Otherwise it reads
            // [COST_CENTRE],[DIVISION] against @COST_CENTRE,@DIVISION.
            if (emppros.COUNTRY == "MALAYSIA")
            {
                query += @"
 @LOCATION,
 @BRANCH,";
            }

            query += @"
 @DIVISION)";

            // Done once on the finished text, so markers in every appended piece are rewritten
            // together.
            query = query.Replace("@", dbconn.ParamSyntax);
            // The COST_CENTRE key is bound from emppros.COSTCENTRE.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+"EMP_NO", emppros.EMP_NO},
                {dbconn.ParamSyntax+"CODE", emppros.CODE},
                {dbconn.ParamSyntax+"PERCENTAMT", emppros.PERCENTAMT},
                {dbconn.ParamSyntax+"IS_DELETE", emppros.IS_DELETE},
                {dbconn.ParamSyntax+"COMPANYCODE", emppros.COMPANYCODE},
                {dbconn.ParamSyntax+"CLASSIFICATION_CODE", emppros.CLASSIFICATION_CODE},
                {dbconn.ParamSyntax+"CREATION_DATE", emppros.CREATION_DATE},
                {dbconn.ParamSyntax+"PAY_GROUP", emppros.PAY_GROUP},
                {dbconn.ParamSyntax+"LASTUPDATEDATE", emppros.LASTUPDATEDATE},
                {dbconn.ParamSyntax+"DEPARTMENT", emppros.DEPARTMENT},
                {dbconn.ParamSyntax+"SECTION", emppros.SECTION},
                {dbconn.ParamSyntax+"JOBGRADE", emppros.JOBGRADE},
                {dbconn.ParamSyntax+"CATEGORY", emppros.CATEGORY},
                {dbconn.ParamSyntax+"OCCUPATION", emppros.OCCUPATION},
                {dbconn.ParamSyntax+"GRADE", emppros.GRADE},
                {dbconn.ParamSyntax+"COST_CENTRE", emppros.COSTCENTRE},
                {dbconn.ParamSyntax+"DIVISION", emppros.DIVISION},
                {dbconn.ParamSyntax+"LOCATION", emppros.LOCATION},
                {dbconn.ParamSyntax+"JOBLEVEL", emppros.JOBLEVEL},
                {dbconn.ParamSyntax+"BRANCH", emppros.BRANCH}
            };

            // Unset (MinValue) progression and pay-effective dates are stored as NULL.
            if (emppros.PROGRESSION_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax+"PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax+"PROGRESSION_DATE", emppros.PROGRESSION_DATE);
            }

            if (emppros.PAY_EFFECTIVE_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax+"PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax+"PAY_EFFECTIVE_DATE", emppros.PAY_EFFECTIVE_DATE);
            }
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Counts the EMPMISC rows for obj.EMP_NO rather than loading them. A result of 0 means the
        /// employee has no EMPMISC row.
        /// </summary>
        public int LOAD_EMPMISC(EMPMISC_OBJ obj, DbConnect dbconn)
        {
            // Starts at 0 and is passed by reference for ExecuteScalar to fill.
            int ret = 0;
            string query = @"SELECT COUNT(*) FROM EMPMISC WHERE EMP_NO = @EMP_NO";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"EMP_NO", obj.EMP_NO }
            };
            try
            {
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref ret, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return ret;
        }

        /// <summary>
        /// Adds one EMPMISC row with the five listed columns. It does not look for an existing row
        /// first; LOAD_EMPMISC gives that count.
        /// </summary>
        public void INSERT_EMPMISC(EMPMISC_OBJ empmisc, DbConnect dbconn)
        {
            string query = @"INSERT INTO EMPMISC
        ([EMP_NO],[IR21],[DEMERIT_INDICATOR],[NO_SDF],[LASTUPDATEDATE])
  VALUES(@EMP_NO,@IR21,@DEMERIT_INDICATOR,@NO_SDF, @LASTUPDATEDATE)";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+"EMP_NO", empmisc.EMP_NO},
                {dbconn.ParamSyntax+"IR21", empmisc.IR21},
                {dbconn.ParamSyntax+"DEMERIT_INDICATOR", empmisc.DEMERIT_INDICATOR},
                {dbconn.ParamSyntax+"NO_SDF", empmisc.NO_SDF},
                {dbconn.ParamSyntax+"LASTUPDATEDATE", empmisc.LASTUPDATEDATE}
            };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Inserts one EMP_BNK row. Every column, including AMOUNT and PERCENT_, is bound as a
        /// parameter rather than passed through Query.Encrypt as the salary amounts are elsewhere
        /// in this class.
        /// </summary>
        public void INSERT_BANK(BANK_OBJ bank, DbConnect dbconn)
        {
            string query = @"INSERT INTO EMP_BNK
(
[BANK_ID],
[BANK_BRANCH],
[MULTI_CURR_FLAG],
[CURR_CODE],
[EMP_NO],
[AMOUNT],
[PERCENT_],
[REFERENCE_NO],
[PARTICULAR],
[IS_DELETE],
[IS_DEFAULT],
[BANK_AC_NO]
)
Values
(
@BANK_ID,
@BANK_BRANCH,
@MULTI_CURR_FLAG,
@CURR_CODE,
@EMP_NO,
@AMOUNT,
@PERCENT_,
@REFERENCE_NO,
@PARTICULAR,
@IS_DELETE,
@IS_DEFAULT,
@BANK_AC_NO
)";
            // All twelve markers are rewritten at once, and the dictionary below supplies one key
            // for each.
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+"BANK_ID", bank.BANK_ID},
                {dbconn.ParamSyntax+"BANK_BRANCH", bank.BANK_BRANCH},
                {dbconn.ParamSyntax+"MULTI_CURR_FLAG", bank.MULTI_CURR_FLAG},
                {dbconn.ParamSyntax+"CURR_CODE", bank.CURR_CODE},
                {dbconn.ParamSyntax+"EMP_NO", bank.EMP_NO},
                {dbconn.ParamSyntax+"AMOUNT", bank.AMOUNT},
                {dbconn.ParamSyntax+"PERCENT_", bank.PERCENT_},
                {dbconn.ParamSyntax+"REFERENCE_NO", bank.REFERENCE_NO},
                {dbconn.ParamSyntax+"PARTICULAR", bank.PARTICULAR},
                {dbconn.ParamSyntax+"IS_DELETE", bank.IS_DELETE},
                {dbconn.ParamSyntax+"IS_DEFAULT", bank.IS_DEFAULT},
                {dbconn.ParamSyntax+"BANK_AC_NO", bank.BANK_AC_NO}
            };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }
    }
}
