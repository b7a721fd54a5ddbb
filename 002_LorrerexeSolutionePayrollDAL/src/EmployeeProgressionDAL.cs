/*
 * Reads and writes employee progression rows in the EMP_PROS table through a DbConnect, which
 * supplies the parameter prefix, the current transaction (dbTrans) and an ErrMsg error slot. Each
 * method builds SQL text with '@' placeholders, swaps them for dbconn.ParamSyntax, fills the
 * shared param dictionary with keys carrying the same prefix, and runs the statement inside
 * dbconn.dbTrans. Which columns appear is decided per call from the employee's setup
 * (Customize_Company, LoginCountry, IsHideWage, IsEmsSubCode). Salary-related values go through
 * Query.Encrypt or Query.Encrypt_Audit and are spliced into the text, unset DateTime fields are
 * stored as NULL, and a non-empty ErrMsg after execution is raised as an exception.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using System.Data.SqlClient;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeProgressionDAL
    {
        /// <summary>
        /// Parameter map shared by all methods of an instance. Each method replaces it with a fresh
        /// dictionary, and most set it back to null in their finally block, so two calls on the
        /// same instance must not overlap.
        /// </summary>
        Dictionary<string, object> param;
        public const string tablename = "EMP_PROS";
        public EmployeeProgressionDAL()
        {

        }
        /// <summary>
        /// Inserts one EMP_PROS row. The column list and the VALUES list are built by two matching
        /// sequences of company checks, so any column added to one branch needs its value added at
        /// the same position in the other branch. Returns 0 when the insert completes; failures
        /// reach the caller as exceptions.
        /// </summary>
        public int InsertDefaultProgression(EmployeeProgression emppros, DbConnect dbconn)
        {
            Employee emp = new Employee();
            int ret = 0;
            string strSql = @"INSERT INTO EMP_PROS
        ([EMP_NO],[CODE],[PROGRESSION_DATE],[PAY_EFFECTIVE_DATE],[INCRE_REVIEW_DATE],[NEXT_INCR_DATE],[PERCENTAMT],[SALARY_SCALE],[IS_DELETE],
        [COMPANYCODE],[CLASSIFICATION_CODE],[CREATION_DATE],[PAY_GROUP],[LASTUPDATEDATE],PROFESSION_CODE,JOB_BAND_CODE";
            // This customization adds SCHEME and COMPUTED_AMT. The branch at 53 adds their
            // placeholders in the same order.
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                strSql += @"
 ,[SCHEME]
 ,[COMPUTED_AMT]";
            }

            // This customization adds CUSTOM1 and CUSTOM2, matched by the branch at 60.
            if (emppros.Employee.Esetup0.Customize_Company == "ZENNETOR")
            {
                strSql += @"
 ,[CUSTOM1]
 ,[CUSTOM2]";
            }
            // These two customizations add REF_SALARY, whose value is spliced in as encrypted text
            // at 66 rather than passed as a parameter.
            if (emppros.Employee.Esetup0.Customize_Company == "AAPC" || emppros.Employee.Esetup0.Customize_Company == "QANTAS")
            {
                strSql += @"
,[REF_SALARY]";
            }
            strSql += @"
,[JOBLEVEL]";
            // Closes the column list and opens VALUES. SALARY_SCALE takes the text returned by
            // Query.Encrypt_Audit for SalarRange.Value instead of a placeholder, so its position
            // between @PERCENTAMT and @IS_DELETE must line up with the column order above.
            strSql += @"
 ,[NVC],[NVCACCUM],[NVCPERCENT],[AIPERCENT],[ANNUALINC],[NVCMAX])
  VALUES(@EMP_NO,@CODE,@PROGRESSION_DATE,@PAY_EFFECTIVE_DATE,@INCRE_REVIEW_DATE,@NEXT_INCR_DATE,@PERCENTAMT, 
" + Query.Encrypt_Audit(emppros.SalarRange.Value.ToString(), dbconn.IsEncrypt) + @",
 @IS_DELETE,
 @COMPANYCODE,@CLASSIFICATION_CODE,@CREATION_DATE, @PAY_GROUP,@LASTUPDATEDATE,@PROFESSION_CODE,@JOB_BAND_CODE";
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                strSql += @"
 ,@SCHEME
 ,@COMPUTED_AMT";
            }

            if (emppros.Employee.Esetup0.Customize_Company == "ZENNETOR")
            {
                strSql += @"
 ,@CUSTOM1
 ,@CUSTOM2";
            }
            if (emppros.Employee.Esetup0.Customize_Company == "AAPC" || emppros.Employee.Esetup0.Customize_Company == "QANTAS")
            {
                strSql += @"," + Query.Encrypt(emppros.RefSalary.ToString(), dbconn.IsEncrypt);
            }
            strSql += @"
,@JOBLEVEL";
            // The six NVC-related amounts from emppros.Mvc are each passed through Query.Encrypt
            // and written as literal text, in the same order as the NVC..NVCMAX columns, and the
            // closing parenthesis ends the VALUES list.
            strSql += "," + Query.Encrypt(emppros.Mvc.nvc.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.nvcaccum.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.nvcpercent.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.annualIncPer.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.annualAmt.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.nvcmax.ToString(), dbconn.IsEncrypt) + ")";

            // Placeholders are rewritten only after the text is complete, so every '@' added by
            // the branches is converted. For example, with a ParamSyntax of ":" the text "@EMP_NO"
            // becomes ":EMP_NO", which matches the dictionary key built as ParamSyntax + "EMP_NO".
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            // The dictionary is built the same way for every customization, including SCHEME,
            // COMPUTED_AMT, CUSTOM1 and CUSTOM2. The branches above decide which of these entries
            // the SQL text actually names.
            param = new Dictionary<string, object>() {
                 { dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No},
                 { dbconn.ParamSyntax + "CODE", emppros.Code},
                 { dbconn.ParamSyntax + "PERCENTAMT", emppros.Percent},
                 { dbconn.ParamSyntax + "IS_DELETE", emppros.Isdelete},
                 { dbconn.ParamSyntax + "COMPANYCODE", emppros.Employee.Company.Code},
                 { dbconn.ParamSyntax + "CLASSIFICATION_CODE", emppros.Employee.Classification.Value},
                 { dbconn.ParamSyntax + "CREATION_DATE", emppros.CreationDate},
                 { dbconn.ParamSyntax + "PAY_GROUP", emppros.Employee.PayGroup.Code},
                 { dbconn.ParamSyntax + "LASTUPDATEDATE", emppros.LastupdateDate},
                 { dbconn.ParamSyntax + "SCHEME", emppros.Scheme},
                 { dbconn.ParamSyntax + "COMPUTED_AMT", emppros.ComputedAmount},
                 { dbconn.ParamSyntax + "PROFESSION_CODE", emppros.PROFESSION_CODE},
                 { dbconn.ParamSyntax + "JOB_BAND_CODE", emppros.JOB_BAND_CODE},
                 { dbconn.ParamSyntax + "CUSTOM1", emppros.CUSTOM1},
                 { dbconn.ParamSyntax + "CUSTOM2", emppros.CUSTOM2},
                 { dbconn.ParamSyntax + "JOBLEVEL", emppros.Employee.JobLevel.Value},
            };
            // A DateTime left at default(DateTime) (midnight on 1 January of year 1) is treated as
            // "not set" and written as SQL NULL. The same test follows for the other three dates.
            if (emppros.ProgressionDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", emppros.ProgressionDate);
            }

            if (emppros.PayeffectiveDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            }

            if (emppros.NextincrementDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", emppros.NextincrementDate);
            }
            if (emppros.IncrementReviewDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", emppros.IncrementReviewDate);
            }



            try
            {
                // DbConnect reports failure through ErrMsg. A trimmed, non-empty message after
                // execution is turned into an exception so the caller, and any transaction
                // handling around it, sees the failure.
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                ret = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return ret;
        }
        /// <summary>
        /// Counts EMP_PROS rows for the employee and code whose progression and pay-effective dates
        /// match obj. The count lands in ret through ExecuteScalar's ref argument, so 0 means no
        /// such row exists.
        /// </summary>
        public int LoadRecordByDateCodeAndEmpNo(EmployeeProgression obj, DbConnect dbconn)
        {
            // Plain '=' never matches NULL in SQL, so each date test also accepts the case where
            // both the parameter and the column are NULL. For example, an unset ProgressionDate is
            // sent as NULL and then matches only rows whose PROGRESSION_DATE is NULL.
            string strSql = @"SELECT COUNT(EMP_NO)FROM EMP_PROS 
 WHERE EMP_NO=@EMP_NO AND CODE=@CODE AND (PROGRESSION_DATE = @PROGRESSION_DATE OR (@PROGRESSION_DATE IS NULL AND PROGRESSION_DATE IS NULL)) AND (PAY_EFFECTIVE_DATE = @PAY_EFFECTIVE_DATE OR (@PAY_EFFECTIVE_DATE IS NULL AND PAY_EFFECTIVE_DATE IS NULL))";
            int ret = 0;
            // Dates use the same default-means-NULL rule as the insert, so a record inserted with
            // unset dates can be found again by this count.
            param = new Dictionary<string, object>() {
                 { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
                 { dbconn.ParamSyntax + "CODE", obj.Code},
                 { dbconn.ParamSyntax + "PROGRESSION_DATE", obj.ProgressionDate == default(DateTime) ? (object)DBNull.Value : obj.ProgressionDate},
                 { dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.PayeffectiveDate == default(DateTime) ? (object)DBNull.Value : obj.PayeffectiveDate}

            };
            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref ret, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Resets the employee's progression row with code "FJOIN". The hired date becomes both the
        /// increment review date and the next increment date, the pay group is set, the scale is
        /// set to "NONE", the percentage to 100, the delete flag to "0", and the annual increment
        /// amount and percentage to 0.
        /// </summary>
        public void UpdateEmpProsMos(DateTime hired_date, string pay_group, string emp_no, DbConnect dbconn)
        {
            string strSql = @"
 UPDATE EMP_PROS
 SET    [INCRE_REVIEW_DATE] = @INCRE_REVIEW_DATE,
        [NEXT_INCR_DATE] = @NEXT_INCR_DATE,
        [PAY_GROUP] = @PAY_GROUP,
        [SALARY_SCALE] = @SALARY_SCALE,
        [PERCENT] = @PERCENT,
        [IS_DELETE] = @IS_DELETE,
        [ANNUALINC] = @ANNUALINC,
        [AIPERCENT] = @AIPERCENT
 WHERE  CODE = @CODE AND EMPCODE = @EMPCODE";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
				{ dbconn.ParamSyntax + "CODE", "FJOIN"},         
				{ dbconn.ParamSyntax + "EMPCODE", emp_no},       
				{ dbconn.ParamSyntax + "INCRE_REVIEW_DATE", hired_date},         
				{ dbconn.ParamSyntax + "NEXT_INCR_DATE", hired_date},         
				{ dbconn.ParamSyntax + "PAY_GROUP", pay_group},      
				{ dbconn.ParamSyntax + "SALARY_SCALE", "NONE"},      
				{ dbconn.ParamSyntax + "PERCENT", 100},         
				{ dbconn.ParamSyntax + "IS_DELETE", "0"},      
				{ dbconn.ParamSyntax + "ANNUALINC", 0},         
				{ dbconn.ParamSyntax + "AIPERCENT", 0}      
			};
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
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
        }

        /// <summary>
        /// function to update employee progression
        /// </summary>
        /// <param name="emppros"></param>
        /// <param name="dbconn"></param>
        public void UpdateEmpPros(EmployeeProgression emppros, DbConnect dbconn)
        {
            string strSql = @"UPDATE EMP_PROS
  SET [CODE] = @CODE,
  [DEPARTMENT] = @DEPARTMENT,
  [SALARY_SCALE] = " + Query.Encrypt_Audit(emppros.SalarRange.Value.ToString(), dbconn.IsEncrypt) + @",
  [SECTION] = @SECTION,
  [JOBGRADE] = @JOBGRADE,
  [CATEGORY] = @CATEGORY,
  [OCCUPATION] = @OCCUPATION,
  [GRADE] = @GRADE,
  [COST_CENTRE] = @COST_CENTRE,
  [DIVISION] = @DIVISION,
  [CLASSIFICATION_CODE] = @CLASSIFICATION_CODE,
  [COMPANYCODE] = @COMPANYCODE,";
            // When the employee's wages are hidden, the old, increment and new salary columns are
            // left out of the SET list, so their stored values stay as they are. Their values are
            // encrypted text spliced into the statement.
            if (!emppros.Employee.IsHideWage)
            {
                strSql += @"
  [OLD_SALARY] = " + Query.Encrypt(emppros.Oldsalary.ToString(), dbconn.IsEncrypt) + @",
  [INCREMENT_AMT] = " + Query.Encrypt(emppros.Incrementsalary.ToString(), dbconn.IsEncrypt) + @",
  [NEW_SALARY] = " + Query.Encrypt(emppros.Newslary.ToString(), dbconn.IsEncrypt) + @",";
            }
            if (emppros.Employee.IsEmsSubCode)
            {
                strSql += @"
  [SUB_PRO_CODE] = @SUB_PRO_CODE,";
            }

            // Today's date is taken at midnight by turning DateTime.Now into a short date string
            // and back. CREATION_DATE is written only when CreationDate equals it exactly, so a
            // value carrying a time of day never matches. The same test at 373 adds the matching
            // parameter and has to stay identical to this one.
            if (emppros.CreationDate == Convert.ToDateTime(DateTime.Now.ToShortDateString()))
            {
                strSql += @"
[CREATION_DATE ]=@CREATION_DATE,";
            }

            // LOCATION and BRANCH are set only for this login country, though their parameters are
            // always supplied below.
            if (emppros.Employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                strSql += @"
[LOCATION]=@LOCATION,
[BRANCH]=@BRANCH,";
            }
            // SUPERVISOR_CODE is written only for this customization.
            if (emppros.Employee.Esetup0.Customize_Company == "CHEERS")
            {
                strSql += @"
[SUPERVISOR_CODE]=@SUPERVISOR_CODE,";
            }
            // This customization updates its own set of eleven columns, including the AWS dates,
            // whose NULL handling is at 413 and 421.
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                strSql += @"
[EMPLOYMENT_TYPE]=@EMPLOYMENT_TYPE,
[COMPUTED_AMT]=@COMPUTED_AMT,
[SCHEME]=@SCHEME,
[WORKGROUP]=@WORKGROUP,
[AWS_DATE]=@AWS_DATE,
[NEXT_AWS_DATE]=@NEXT_AWS_DATE,
[IS_AWS]=@IS_AWS,
[PRO_TYPE]=@PRO_TYPE,
[OLD_COST_CENTRE]=@OLD_COST_CENTRE,
[OLD_OCCUPATION]=@OLD_OCCUPATION,";
            }
            // The FTE salary columns depend on both the customization and the hidden-wage flag,
            // while CUSTOM1 and CUSTOM2 at 294 depend only on the customization.
            if (emppros.Employee.Esetup0.Customize_Company == "ZENNETOR" && !emppros.Employee.IsHideWage)
            {
                strSql += @"
[FTE_EMP_TYPE]=@FTE_EMP_TYPE,
[FTE_INC_TYPE]=@FTE_INC_TYPE,
[FTE_INC_AMT]=@FTE_INC_AMT,
[FTE_NEW_SAL]=@FTE_NEW_SAL,
[FTE_OLD_SAL]=@FTE_OLD_SAL,
[FTE_PT_HR]=@FTE_PT_HR,
[FTE_FT_HR]=@FTE_FT_HR,";
            }
            if (emppros.Employee.Esetup0.Customize_Company == "ZENNETOR")
            {
                strSql += @"
[CUSTOM1]=@CUSTOM1,
[CUSTOM2]=@CUSTOM2,";
            }

            strSql += @"
[JOBLEVEL]=@JOBLEVEL,";

            // REF_SALARY is written only for these two customizations and only when wages are
            // visible. Its encrypted value goes directly into the text.
            if ((emppros.Employee.Esetup0.Customize_Company == "AAPC" || emppros.Employee.Esetup0.Customize_Company == "QANTAS") && !emppros.Employee.IsHideWage)
            {
                strSql += @"
  [REF_SALARY] = " + Query.Encrypt(emppros.RefSalary.ToString(), dbconn.IsEncrypt) + @",";
            }
            strSql += @"
  [SALTYPE] = @SALTYPE,
  [PERCENTAMT] = @PERCENTAMT,
  [REASONS] = @REASONS,
  [REMARKS] = @REMARKS,
  [LASTUPDATEDATE] = @LASTUPDATEDATE,
  [PAY_GROUP] = @PAY_GROUP,
  [PROGRESSION_DATE] = @PROGRESSION_DATE,
  [PAY_EFFECTIVE_DATE] = @PAY_EFFECTIVE_DATE,
  [INCRE_REVIEW_DATE] = @INCRE_REVIEW_DATE,
  [NEXT_INCR_DATE] = @NEXT_INCR_DATE,
  [PROFESSION_CODE]=@PROFESSION_CODE,
  [JOB_BAND_CODE]=@JOB_BAND_CODE,
  [STEP]=@STEP
   WHERE  [CAREERID] = @CAREERID ";

            // The '@' swap runs once, after every fragment is added, and the key "@CAREERID"
            // becomes ParamSyntax + "CAREERID".
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            // All optional parameters are listed whatever the branches chose. Only CREATION_DATE
            // is added conditionally, and the nullable dates are added below.
            param = new Dictionary<string, object>()
            {       
                 { dbconn.ParamSyntax + "CODE", emppros.Code},
                 { dbconn.ParamSyntax + "DEPARTMENT", emppros.Employee.Department.Value},
                 { dbconn.ParamSyntax + "SECTION", emppros.Employee.Section.Value},
                 { dbconn.ParamSyntax + "JOBGRADE", emppros.Employee.JobGrade.Value},
                 { dbconn.ParamSyntax + "CATEGORY", emppros.Employee.Category.Value},
                 { dbconn.ParamSyntax + "OCCUPATION", emppros.Employee.Occupation.Value},
                 { dbconn.ParamSyntax + "GRADE", emppros.Employee.Grade.Value},
                 { dbconn.ParamSyntax + "COST_CENTRE", emppros.Employee.CostCenter.Value},
                 { dbconn.ParamSyntax + "DIVISION", emppros.Employee.Division.Value},
                 { dbconn.ParamSyntax + "CLASSIFICATION_CODE", emppros.Employee.Classification.Value},
                 { dbconn.ParamSyntax + "COMPANYCODE", emppros.Employee.Company.Code},
                 { dbconn.ParamSyntax + "SALTYPE", emppros.SalaryType.Value},
                 { dbconn.ParamSyntax + "PERCENTAMT", emppros.Percent},
                 { dbconn.ParamSyntax + "REASONS", emppros.Reason},
                 { dbconn.ParamSyntax + "REMARKS", emppros.Remark},
                 { dbconn.ParamSyntax + "LASTUPDATEDATE", emppros.LastupdateDate},
                 { dbconn.ParamSyntax + "PAY_GROUP", emppros.Employee.PayGroup.Code},       
                 { dbconn.ParamSyntax + "BRANCH", emppros.Employee.Branch.Value},
                 { dbconn.ParamSyntax + "LOCATION", emppros.Employee.LocationCode.Value},
                 { dbconn.ParamSyntax + "CAREERID", emppros.AutoID},
                 { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", emppros.EmploymentType},
                 { dbconn.ParamSyntax + "WORKGROUP", emppros.WorkGroup},
                 { dbconn.ParamSyntax + "SCHEME", emppros.Scheme},
                 { dbconn.ParamSyntax + "COMPUTED_AMT", emppros.ComputedAmount},
                 { dbconn.ParamSyntax + "IS_AWS", emppros.IS_AWS},             
                 { dbconn.ParamSyntax + "PRO_TYPE", emppros.ProgressionType},
                 { dbconn.ParamSyntax + "JOB_BAND_CODE", emppros.JOB_BAND_CODE},
                 { dbconn.ParamSyntax + "PROFESSION_CODE", emppros.PROFESSION_CODE},
                 { dbconn.ParamSyntax + "FTE_EMP_TYPE", emppros.FTE_EMP_TYPE},
                 { dbconn.ParamSyntax + "FTE_INC_TYPE", emppros.FTE_INC_TYPE},
                 { dbconn.ParamSyntax + "FTE_INC_AMT", emppros.FTE_INC_AMT},
                 { dbconn.ParamSyntax + "FTE_NEW_SAL", emppros.FTE_NEW_SAL},
                 { dbconn.ParamSyntax + "FTE_OLD_SAL", emppros.FTE_OLD_SAL},
                 { dbconn.ParamSyntax + "FTE_PT_HR", emppros.FTE_PT_HR},
                 { dbconn.ParamSyntax + "FTE_FT_HR", emppros.FTE_FT_HR},
                 { dbconn.ParamSyntax + "OLD_COST_CENTRE", emppros.OldCostCenter},
                 { dbconn.ParamSyntax + "OLD_OCCUPATION", emppros.OldOccupation},
                 { dbconn.ParamSyntax + "SUPERVISOR_CODE", emppros.Employee.SupervisorCode.Value},
                 { dbconn.ParamSyntax + "SUB_PRO_CODE", emppros.SubCode},
                 { dbconn.ParamSyntax + "CUSTOM1", emppros.CUSTOM1},
                 { dbconn.ParamSyntax + "CUSTOM2", emppros.CUSTOM2},
                 { dbconn.ParamSyntax + "STEP", emppros.SalaryStep},
                 { dbconn.ParamSyntax + "JOBLEVEL", emppros.Employee.JobLevel.Value},
            };

            if (emppros.CreationDate == Convert.ToDateTime(DateTime.Now.ToShortDateString()))
            {
                param.Add(dbconn.ParamSyntax + "CREATION_DATE", emppros.CreationDate);
            }

            // Each of the six dates follows the default-means-NULL rule, so an unset date clears
            // the column instead of storing year 1.
            if (emppros.ProgressionDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", emppros.ProgressionDate);
            }

            if (emppros.PayeffectiveDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            }

            if (emppros.IncrementReviewDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", emppros.IncrementReviewDate);
            }

            if (emppros.NextincrementDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", emppros.NextincrementDate);
            }
            if (emppros.NEXT_AWS_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", emppros.NEXT_AWS_DATE);
            }
            if (emppros.AWS_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "AWS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "AWS_DATE", emppros.AWS_DATE);
            }
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// Sets the progression and pay-effective dates and LASTUPDATEDATE on every row with this
        /// employee number and code, so more than one row can change. The dates become NULL when
        /// left unset.
        /// </summary>
        public void UpdateFromTerminationRecord(EmployeeProgression emppros, DbConnect dbconn)
        {
            string strSql = @"UPDATE EMP_PROS
 SET PROGRESSION_DATE=@PROGRESSION_DATE,
     PAY_EFFECTIVE_DATE = @PAY_EFFECTIVE_DATE,
     LASTUPDATEDATE = @LASTUPDATEDATE 
 WHERE EMP_NO=@EMP_NO AND CODE=@CODE";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                 { dbconn.ParamSyntax + "LASTUPDATEDATE", emppros.LastupdateDate},
                 { dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No},
                 { dbconn.ParamSyntax + "CODE", emppros.Code},
           };
            if (emppros.ProgressionDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", emppros.ProgressionDate);
            }

            if (emppros.PayeffectiveDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            }
            try
            {
                // Execution runs inside dbconn.dbTrans, so whether the change is kept depends on
                // how the caller finishes that transaction.
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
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
        }
        /// <summary>
        /// Same date update as UpdateFromTerminationRecord, but the row is chosen by TER_ID,
        /// matched against emppros.Employee.AutoID instead of the employee number and code.
        /// </summary>
        public void UpdateFromTerminationRecordByAutoID(EmployeeProgression emppros, DbConnect dbconn)
        {
            string strSql = @"UPDATE EMP_PROS
 SET PROGRESSION_DATE=@PROGRESSION_DATE,
     PAY_EFFECTIVE_DATE = @PAY_EFFECTIVE_DATE,
     LASTUPDATEDATE = @LASTUPDATEDATE 
 WHERE TER_ID=@TER_ID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                 { dbconn.ParamSyntax + "LASTUPDATEDATE", emppros.LastupdateDate},
                 { dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No},
                 { dbconn.ParamSyntax + "CODE", emppros.Code},
                 { dbconn.ParamSyntax + "TER_ID", emppros.Employee.AutoID},
           };
            // An unset ProgressionDate or PayeffectiveDate is written as NULL, as in the other
            // update methods.
            if (emppros.ProgressionDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", emppros.ProgressionDate);
            }

            if (emppros.PayeffectiveDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            }
            try
            {

                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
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
        }
    }
}
