/*
 * Writes one employee progression record into the EMP_PROS table in two variants: one only
 * inserts, and the other also returns the new row's identity through a ref int. Each method builds
 * its SQL by string concatenation. It writes a column list first, then a VALUES list whose
 * optional sections are switched by the same flags (Employee.IsEmsSubCode, Esetup0.LoginCountry,
 * Esetup0.Customize_Company, IsTORMENEXApplication), so the two lists stay in step. Salary-type
 * figures go through Query.Encrypt or Query.Encrypt_Audit and are written into the SQL text, while
 * the other values are bound as named parameters in the param field. Each statement runs on dbconn
 * inside dbconn.dbTrans, any text left in dbconn.ErrMsg is raised as an exception, and param is
 * set to null at the end.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeProgressionDAL
    {
        //   Insert A EmpPros
        public void InsertEmpPros(BO.EmployeeProgression emppros, DbConnect dbconn)
        {
            
            // Inserts one row for emppros within whatever transaction dbconn.dbTrans holds.
            // Employee, Employee.Esetup0 and the lookup objects read below are dereferenced
            // directly, so each must be non-null. Employee.EmployeeCostCentre needs at least one
            // entry because index 0 is read.
            string query1 = "";

            // The column list comes first. Every column appended here needs a value appended at
            // the same position in the VALUES list below, because SQL pairs columns and values by
            // position, not by name.
            query1 = query1 + " INSERT INTO EMP_PROS\r\n";
            query1 = query1 + " ([EMP_NO],\r\n";
            query1 = query1 + " [CODE],\r\n";
            query1 = query1 + " [DEPARTMENT],\r\n";
            // SALARY_SCALE has no placeholder. Its value is the text returned by
            // Query.Encrypt_Audit, which is written into the fourth slot of the VALUES list.
            query1 = query1 + " [SALARY_SCALE],\r\n";            
            query1 = query1 + " [SECTION],\r\n";
            query1 = query1 + " [JOBGRADE],\r\n";
            query1 = query1 + " [CATEGORY],\r\n";
            query1 = query1 + " [OCCUPATION],\r\n";
            query1 = query1 + " [GRADE],\r\n";
            query1 = query1 + " [COST_CENTRE],\r\n";
            query1 = query1 + " [DIVISION],\r\n";
            query1 = query1 + " [CLASSIFICATION_CODE],\r\n";
            query1 = query1 + " [COMPANYCODE],\r\n";

            query1 = query1 + " [JOB_BAND_CODE],";
            query1 = query1 + " [JOBLEVEL],";
            query1 = query1 + " [PROFESSION_CODE],";
            // OLD_SALARY, INCREMENT_AMT and NEW_SALARY are also filled from Query.Encrypt text,
            // while STEP is bound from emppros.SalaryStep.
            query1 = query1 + "\r\n [OLD_SALARY],\r\n [INCREMENT_AMT],\r\n [NEW_SALARY],STEP,";

            // Each optional section below is tested again, in the same order, when the VALUES list
            // is built. A section added, removed or moved here must be changed the same way there.
            if (emppros.Employee.IsEmsSubCode)
            {
                query1 = query1 + "\r\n [SUB_PRO_CODE],";
            }

            // This is an exact, case-sensitive string compare, so a LoginCountry of "Malaysia" in
            // mixed case would not add LOCATION and BRANCH.
            if (emppros.Employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                query1 = query1 + "\r\n [LOCATION],\r\n [BRANCH],";
            }

            // These Customize_Company checks are separate ifs, but they test distinct values, so
            // one record gets at most one customer-specific section. This one adds a single
            // SUPERVISOR_CODE column.
            if (emppros.Employee.Esetup0.Customize_Company == "CHEERS")
            {
                query1 = query1 + "\r\n [SUPERVISOR_CODE],";
            }

            // Adds nine columns: five descriptive fields, two AWS dates and the old cost centre
            // and occupation. The VALUES section under the same test lists the nine placeholders
            // in this order.
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                query1 = query1 + "\r\n [EMPLOYMENT_TYPE],\r\n [COMPUTED_AMT],\r\n [SCHEME],\r\n [WORKGROUP],\r\n [PRO_TYPE],";
                query1 = query1 + "\r\n [AWS_DATE],\r\n [NEXT_AWS_DATE],\r\n [OLD_COST_CENTRE],\r\n [OLD_OCCUPATION],";
            }
            // Adds seven FTE columns plus CUSTOM1 and CUSTOM2, nine in all, matched one to one by
            // the placeholders added under the same test below.
            if (emppros.Employee.Esetup0.Customize_Company == "ZENNETOR")
            {
                query1 = query1 + "\r\n [FTE_EMP_TYPE],\r\n [FTE_INC_TYPE],\r\n [FTE_INC_AMT],\r\n [FTE_NEW_SAL],\r\n [FTE_OLD_SAL],\r\n [FTE_PT_HR],\r\n [FTE_FT_HR],\r\n [CUSTOM1],\r\n [CUSTOM2],";
            }
            // Either of two Customize_Company values adds REF_SALARY. Its value is encrypted text,
            // not a bound parameter.
            if (emppros.Employee.Esetup0.Customize_Company == "CALRILIO" || emppros.Employee.Esetup0.Customize_Company == "DRAVOVEX")
            {
                query1 = query1 + "\r\n [REF_SALARY],";
            }
            // This tail of the column list is present whatever the flags are.
            query1 = query1 + "\r\n [SALTYPE],\r\n [PERCENTAMT],\r\n [REASONS],\r\n [REMARKS],\r\n [IS_DELETE],\r\n [CREATION_DATE],\r\n [LASTUPDATEDATE],TER_ID,";

            // All six NVC-related columns get Query.Encrypt text, not parameters, so the
            // dictionary has no keys for them.
            query1 = query1 + "\r\n [NVC],\r\n [NVCACCUM],\r\n [NVCPERCENT],\r\n [AIPERCENT],\r\n [ANNUALINC],\r\n [NVCMAX],";
            query1 = query1 + "\r\n [PROGRESSION_DATE],\r\n [PAY_EFFECTIVE_DATE],\r\n [INCRE_REVIEW_DATE],\r\n [NEXT_INCR_DATE],";

            // When IsTORMENEXApplication is set, twelve EXTRA_SALARY columns and GROSS_PAY are
            // added, thirteen in all, matched later by Allow1 to Allow12 and GrossWage.
            if (emppros.IsTORMENEXApplication)
            {
                query1 = query1 + "[EXTRA_SALARY1],\r\n";
                query1 = query1 + "  [EXTRA_SALARY2],\r\n";
                query1 = query1 + "  [EXTRA_SALARY3],\r\n";
                query1 = query1 + "  [EXTRA_SALARY4],\r\n";
                query1 = query1 + "  [EXTRA_SALARY5],\r\n";
                query1 = query1 + "  [EXTRA_SALARY6],\r\n";
                query1 = query1 + "  [EXTRA_SALARY7],\r\n";
                query1 = query1 + "  [EXTRA_SALARY8],\r\n";
                query1 = query1 + "  [EXTRA_SALARY9],\r\n";
                query1 = query1 + "  [EXTRA_SALARY10],\r\n";
                query1 = query1 + "  [EXTRA_SALARY11],\r\n";
                query1 = query1 + "  [EXTRA_SALARY12],\r\n";
                query1 = query1 + "  [GROSS_PAY],";
            }
            // PAY_GROUP closes the column list, and @PAY_GROUP is likewise the last value in both
            // methods.
            query1 = query1 + "\r\n [PAY_GROUP])\r\n";
            query1 = query1 + " VALUES (@EMP_NO,\r\n";
            query1 = query1 + " @CODE,\r\n";
            query1 = query1 + " @DEPARTMENT,\r\n";
            // The fourth value is the string returned by Query.Encrypt_Audit from
            // emppros.SalarRange.Value and dbconn.IsEncrypt. It is inserted into the SQL as is, so
            // whatever comes back has to be a complete SQL expression at that spot.
            query1 = query1 + Query.Encrypt_Audit(emppros.SalarRange.Value, dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + " @SECTION,\r\n";
            query1 = query1 + " @JOBGRADE,\r\n";
            query1 = query1 + " @CATEGORY,\r\n";
            query1 = query1 + " @OCCUPATION,\r\n";
            query1 = query1 + " @GRADE,\r\n";
            query1 = query1 + " @COST_CENTRE,\r\n";
            query1 = query1 + " @DIVISION,\r\n";
            query1 = query1 + " @CLASSIFICATION_CODE,\r\n";
            query1 = query1 + " @COMPANYCODE,";

            query1 = query1 + " @JOB_BAND_CODE,";
            query1 = query1 + " @JOBLEVEL,";
            query1 = query1 + " @PROFESSION_CODE,";
            // Oldsalary, Incrementsalary and Newslary are turned to strings with ToString and
            // passed to Query.Encrypt. The results fill OLD_SALARY, INCREMENT_AMT and NEW_SALARY
            // in that order, and STEP follows as a placeholder.
            query1 = query1 + "\r\n" + Query.Encrypt(emppros.Oldsalary.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Incrementsalary.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Newslary.ToString(), dbconn.IsEncrypt) + ",@STEP,";

            // Mirrors the IsEmsSubCode test in the column list.
            if (emppros.Employee.IsEmsSubCode)
            {
                query1 = query1 + "\r\n @SUB_PRO_CODE,";
            }

            // Mirrors the LoginCountry test, giving LOCATION then BRANCH.
            if (emppros.Employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                query1 = query1 + "\r\n @LOCATION,\r\n @BRANCH,";
            }

            // Mirrors the single-column Customize_Company section for SUPERVISOR_CODE.
            if (emppros.Employee.Esetup0.Customize_Company == "CHEERS")
            {
                query1 = query1 + "\r\n @SUPERVISOR_CODE,";
            }

            // These are nine placeholders for the nine columns added under the same
            // Customize_Company value. Swapping any two would put each value into the other's
            // column with no error raised.
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                query1 = query1 + "\r\n @EMPLOYMENT_TYPE,\r\n @COMPUTED_AMT,\r\n @SCHEME,\r\n @WORKGROUP,\r\n @PRO_TYPE,";
                query1 = query1 + "\r\n @AWS_DATE,\r\n @NEXT_AWS_DATE,\r\n @OLD_COST_CENTRE,\r\n @OLD_OCCUPATION,";
            }
            // These are nine placeholders matching the FTE and CUSTOM columns, in the same order.
            if (emppros.Employee.Esetup0.Customize_Company == "ZENNETOR")
            {
                query1 = query1 + "\r\n @FTE_EMP_TYPE,\r\n @FTE_INC_TYPE,\r\n @FTE_INC_AMT,\r\n @FTE_NEW_SAL,\r\n @FTE_OLD_SAL,\r\n @FTE_PT_HR,\r\n @FTE_FT_HR,\r\n @CUSTOM1,\r\n @CUSTOM2,";
            }
            // REF_SALARY is filled from emppros.RefSalary through Query.Encrypt, so no REF_SALARY
            // parameter exists.
            if (emppros.Employee.Esetup0.Customize_Company == "CALRILIO" || emppros.Employee.Esetup0.Customize_Company == "DRAVOVEX")
            {
                query1 = query1 + "\r\n" + Query.Encrypt(emppros.RefSalary.ToString(), dbconn.IsEncrypt) + ",";
            }
            // These match the fixed tail of the column list, from SALTYPE through TER_ID.
            query1 = query1 + "\r\n @SALTYPE,\r\n @PERCENTAMT,\r\n @REASONS,\r\n @REMARKS,\r\n @IS_DELETE,\r\n @CREATION_DATE,\r\n @LASTUPDATEDATE,@TER_ID,";

            // The six values go Nvc, Nvcaccum, Nvcpercent, Aipercent, Annualinc and Nvcmax,
            // landing in NVC, NVCACCUM, NVCPERCENT, AIPERCENT, ANNUALINC and NVCMAX.
            query1 = query1 + "\r\n" + Query.Encrypt(emppros.Nvc.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Nvcaccum.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Nvcpercent.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Aipercent.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Annualinc.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Nvcmax.ToString(), dbconn.IsEncrypt) + ",";           
            // The four date placeholders are bound after the initializer, with DBNull.Value when a
            // date is unset.
            query1 = query1 + "\r\n @PROGRESSION_DATE,\r\n @PAY_EFFECTIVE_DATE,\r\n @INCRE_REVIEW_DATE,\r\n @NEXT_INCR_DATE,";

            // Allow1 to Allow12 fill EXTRA_SALARY1 to EXTRA_SALARY12, and GrossWage fills
            // GROSS_PAY, each as Query.Encrypt text.
            if (emppros.IsTORMENEXApplication)
            {
                query1 = query1 + "\r\n" + Query.Encrypt(emppros.Allow1.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow2.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow3.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow4.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow5.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow6.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow7.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow8.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow9.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow10.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow11.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow12.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.GrossWage.ToString(), dbconn.IsEncrypt) + ",";
            }
            // The statement ends here. This method does not read back any generated key.
            query1 = query1 + "\r\n @PAY_GROUP)";   
            // Every @ in the finished text becomes dbconn.ParamSyntax, so the placeholders match
            // dictionary keys built as ParamSyntax plus the name. For example, with a ParamSyntax
            // of ":", the text @EMP_NO becomes :EMP_NO and is looked up under the key ":EMP_NO".
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            // Keys carry the same ParamSyntax prefix. Keys for every optional column are added
            // whatever branches ran above, so the dictionary can hold names absent from the SQL,
            // such as LOCATION when the country test failed. IS_DELETE is always the string "0",
            // and COST_CENTRE reads only EmployeeCostCentre[0].
            param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No},
                    {dbconn.ParamSyntax + "CODE", emppros.Code },
                    {dbconn.ParamSyntax + "DEPARTMENT", emppros.Employee.Department.Value },
                    {dbconn.ParamSyntax + "SECTION", emppros.Employee.Section.Value },
                    {dbconn.ParamSyntax + "JOBGRADE", emppros.Employee.JobGrade.Value },
                    {dbconn.ParamSyntax + "CATEGORY", emppros.Employee.Category.Value },
                    {dbconn.ParamSyntax + "OCCUPATION", emppros.Employee.Occupation.Value },
                    {dbconn.ParamSyntax + "GRADE", emppros.Employee.Grade.Value },
                    {dbconn.ParamSyntax + "COST_CENTRE", emppros.Employee.EmployeeCostCentre[0].CostCentre.Value },
                    {dbconn.ParamSyntax + "DIVISION", emppros.Employee.Division.Value },
                    {dbconn.ParamSyntax + "CLASSIFICATION_CODE", emppros.Employee.Classification.Value },
                    {dbconn.ParamSyntax + "COMPANYCODE", emppros.Employee.Company.Code },

                    {dbconn.ParamSyntax + "SALTYPE", emppros.SalaryType.Value },
                    {dbconn.ParamSyntax + "PERCENTAMT", emppros.Percent },
                    {dbconn.ParamSyntax + "REASONS", emppros.Reason },
                    {dbconn.ParamSyntax + "REMARKS", emppros.Remark },
                    {dbconn.ParamSyntax + "IS_DELETE", "0" },
                    {dbconn.ParamSyntax + "CREATION_DATE", emppros.CreationDate},
                    {dbconn.ParamSyntax + "LASTUPDATEDATE", emppros.LastupdateDate},

                    {dbconn.ParamSyntax + "PAY_GROUP", emppros.Employee.PayGroup.Code },
                    {dbconn.ParamSyntax + "LOCATION", emppros.Employee.LocationCode.Value},
                    {dbconn.ParamSyntax + "EMPLOYMENT_TYPE", emppros.EmploymentType}, 
                    {dbconn.ParamSyntax + "WORKGROUP", emppros.WorkGroup},
                    {dbconn.ParamSyntax + "PRO_TYPE", emppros.ProgressionType},
                    {dbconn.ParamSyntax + "SCHEME", emppros.Scheme},
                    {dbconn.ParamSyntax + "COMPUTED_AMT", emppros.ComputedAmount},
                    {dbconn.ParamSyntax + "BRANCH", emppros.Employee.Branch.Value},
                    {dbconn.ParamSyntax + "JOB_BAND_CODE", emppros.JOB_BAND_CODE},
                    {dbconn.ParamSyntax + "JOBLEVEL", emppros.Employee.JobLevel.Value}, 
                    {dbconn.ParamSyntax + "PROFESSION_CODE", emppros.PROFESSION_CODE},

                    {dbconn.ParamSyntax + "FTE_EMP_TYPE", emppros.FTE_EMP_TYPE},
                    {dbconn.ParamSyntax + "FTE_INC_TYPE", emppros.FTE_INC_TYPE},
                    {dbconn.ParamSyntax + "FTE_INC_AMT", emppros.FTE_INC_AMT},
                    {dbconn.ParamSyntax + "FTE_NEW_SAL", emppros.FTE_NEW_SAL},
                    {dbconn.ParamSyntax + "FTE_OLD_SAL", emppros.FTE_OLD_SAL},
                    {dbconn.ParamSyntax + "FTE_PT_HR", emppros.FTE_PT_HR},
                    {dbconn.ParamSyntax + "FTE_FT_HR", emppros.FTE_FT_HR},

                    {dbconn.ParamSyntax + "TER_ID", emppros.TerID},
                    {dbconn.ParamSyntax + "OLD_COST_CENTRE", emppros.OldCostCenter},
                    {dbconn.ParamSyntax + "OLD_OCCUPATION", emppros.OldOccupation},
                    {dbconn.ParamSyntax + "SUPERVISOR_CODE", emppros.Employee.SupervisorCode.Value},
                    {dbconn.ParamSyntax + "SUB_PRO_CODE", emppros.SubCode},
                    {dbconn.ParamSyntax + "CUSTOM1",emppros.CUSTOM1 },
                    {dbconn.ParamSyntax + "CUSTOM2",emppros.CUSTOM2 },
                    {dbconn.ParamSyntax + "STEP",emppros.SalaryStep }
                    };
            if (!emppros.Employee.IsHideWage)
            {
            }
            if (emppros.IsTORMENEXApplication && !emppros.Employee.IsHideWage)
            {               
            }
            // Dates are added after the initializer. A date equal to DateTime.MinValue, which is
            // the default of an unset DateTime, is sent as DBNull.Value so the column stores NULL.
            // Putting any of these keys into the initializer as well would make Add throw for a
            // duplicate key.
            if (emppros.ProgressionDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", emppros.ProgressionDate);
            }
            // PAY_EFFECTIVE_DATE follows the same MinValue-to-NULL rule.
            if (emppros.PayeffectiveDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            }
            // INCRE_REVIEW_DATE follows the same rule.
            if (emppros.IncrementReviewDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", emppros.IncrementReviewDate);
            }
            // NEXT_INCR_DATE follows the same rule.
            if (emppros.NextincrementDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", emppros.NextincrementDate);
            }
            // AWS_DATE and NEXT_AWS_DATE are bound even when their columns were not added to the
            // SQL text.
            if (emppros.AWS_DATE == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "AWS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "AWS_DATE", emppros.AWS_DATE);
            }
            if (emppros.NEXT_AWS_DATE == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", emppros.NEXT_AWS_DATE);
            }
            // After the call, any non-blank dbconn.ErrMsg is turned into an Exception carrying the
            // trimmed message. A caller therefore gets an exception whether ExecuteNonQuery throws
            // or only records an error message.
            try
            {
                dbconn.ExecuteNonQuery(query1, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // The exception goes back to the caller. Nothing is rolled back here, so the
                // transaction in dbconn.dbTrans is left for the caller to settle.
                throw ex;
            }
            finally
            {
                // param is a field, not a local, so it is set to null in finally whether or not
                // the insert succeeded.
                param = null;
            }
        }

        //   Insert A EmpPros And Return ID
        public void InsertEmpProsAndReturnIdentity(ref int IncremnetID, BO.EmployeeProgression emppros, DbConnect dbconn)
        {
            // Builds a narrower EMP_PROS insert than InsertEmpPros and returns the new identity
            // through IncremnetID. It leaves out JOB_BAND_CODE, PROFESSION_CODE, STEP, TER_ID and
            // the sub-code, supervisor, FTE and REF_SALARY sections. It adds LAST_AWS_DATE,
            // PB_BONUS and IS_AWS under one Customize_Company value and takes the salary scale and
            // NVC figures from different properties.
            string query1 = "";
            query1 = query1 + " INSERT INTO EMP_PROS\r\n";
            query1 = query1 + " ([EMP_NO],\r\n";
            query1 = query1 + " [CODE],\r\n";
            query1 = query1 + " [DEPARTMENT],\r\n";
            query1 = query1 + " [SALARY_SCALE],\r\n";
            query1 = query1 + " [SECTION],\r\n";
            query1 = query1 + " [JOBGRADE],\r\n";
            query1 = query1 + " [CATEGORY],\r\n";
            query1 = query1 + " [OCCUPATION],\r\n";
            query1 = query1 + " [GRADE],\r\n";
            query1 = query1 + " [COST_CENTRE],\r\n";
            query1 = query1 + " [DIVISION],\r\n";
            query1 = query1 + " [CLASSIFICATION_CODE],\r\n";
            query1 = query1 + " [COMPANYCODE],\r\n";
            // OLD_SALARY, INCREMENT_AMT and NEW_SALARY follow COMPANYCODE directly here, with no
            // job band, job level or profession columns before them.
            query1 = query1 + "\r\n [OLD_SALARY],\r\n [INCREMENT_AMT],\r\n [NEW_SALARY],";

            // This is the same exact, case-sensitive country test as in InsertEmpPros, adding
            // LOCATION and BRANCH.
            if (emppros.Employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                query1 = query1 + "\r\n [LOCATION],\r\n [BRANCH],";
            }

            // Adds twelve columns under one Customize_Company value, including LAST_AWS_DATE,
            // PB_BONUS and IS_AWS. The placeholders added under the same test below list the same
            // twelve in the same order.
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                query1 = query1 + "\r\n [EMPLOYMENT_TYPE],\r\n [COMPUTED_AMT],\r\n [SCHEME],\r\n [WORKGROUP],\r\n [AWS_DATE],\r\n [NEXT_AWS_DATE],\r\n [LAST_AWS_DATE],\r\n [PB_BONUS],\r\n [IS_AWS],\r\n [PRO_TYPE],\r\n [OLD_COST_CENTRE],\r\n [OLD_OCCUPATION],";
            }
            // JOBLEVEL comes after the optional sections in this method, and its placeholder sits
            // at the matching point in the VALUES list, so the pairing holds even though the order
            // differs from InsertEmpPros.
            query1 = query1 + "\r\n[JOBLEVEL],";

            query1 = query1 + "\r\n [SALTYPE],\r\n [PERCENTAMT],\r\n [REASONS],\r\n [REMARKS],\r\n [IS_DELETE],\r\n [CREATION_DATE],\r\n [LASTUPDATEDATE],";

            query1 = query1 + "\r\n [NVC],\r\n [NVCACCUM],\r\n [NVCPERCENT],\r\n [AIPERCENT],\r\n [ANNUALINC],\r\n [NVCMAX],";
            query1 = query1 + "\r\n [PROGRESSION_DATE],\r\n [PAY_EFFECTIVE_DATE],\r\n [INCRE_REVIEW_DATE],\r\n [NEXT_INCR_DATE],";
            // Thirteen extra columns when IsTORMENEXApplication is set, as in InsertEmpPros.
            if (emppros.IsTORMENEXApplication)
            {
                query1 = query1 + "[EXTRA_SALARY1],\r\n";
                query1 = query1 + "  [EXTRA_SALARY2],\r\n";
                query1 = query1 + "  [EXTRA_SALARY3],\r\n";
                query1 = query1 + "  [EXTRA_SALARY4],\r\n";
                query1 = query1 + "  [EXTRA_SALARY5],\r\n";
                query1 = query1 + "  [EXTRA_SALARY6],\r\n";
                query1 = query1 + "  [EXTRA_SALARY7],\r\n";
                query1 = query1 + "  [EXTRA_SALARY8],\r\n";
                query1 = query1 + "  [EXTRA_SALARY9],\r\n";
                query1 = query1 + "  [EXTRA_SALARY10],\r\n";
                query1 = query1 + "  [EXTRA_SALARY11],\r\n";
                query1 = query1 + "  [EXTRA_SALARY12],\r\n";
                query1 = query1 + "  [GROSS_PAY],";
            }
            // PAY_GROUP ends the column list.
            query1 = query1 + "\r\n [PAY_GROUP])\r\n";
            query1 = query1 + " VALUES (@EMP_NO,\r\n";
            query1 = query1 + " @CODE,\r\n";
            query1 = query1 + " @DEPARTMENT,\r\n";
            // SALARY_SCALE here comes from Employee.SalaryRange rather than
            // emppros.SalarRange.Value, and it is still written into the SQL as
            // Query.Encrypt_Audit text.
            query1 = query1 + Query.Encrypt_Audit(emppros.Employee.SalaryRange, dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + " @SECTION,\r\n";
            query1 = query1 + " @JOBGRADE,\r\n";
            query1 = query1 + " @CATEGORY,\r\n";
            query1 = query1 + " @OCCUPATION,\r\n";
            query1 = query1 + " @GRADE,\r\n";
            query1 = query1 + " @COST_CENTRE,\r\n";
            query1 = query1 + " @DIVISION,\r\n";
            query1 = query1 + " @CLASSIFICATION_CODE,\r\n";
            query1 = query1 + " @COMPANYCODE,";
            // The three salary figures become Query.Encrypt text for OLD_SALARY, INCREMENT_AMT and
            // NEW_SALARY, with no STEP after them.
            query1 = query1 + "\r\n" + Query.Encrypt(emppros.Oldsalary.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Incrementsalary.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Newslary.ToString(), dbconn.IsEncrypt) + ",";

            if (emppros.Employee.Esetup0.LoginCountry == "MALAYSIA")
            {
                query1 = query1 + "\r\n @LOCATION,\r\n @BRANCH,";
            }

            // These are the twelve placeholders for the extended section, with AWS_DATE,
            // NEXT_AWS_DATE and LAST_AWS_DATE bound as dates further down.
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                query1 = query1 + "\r\n @EMPLOYMENT_TYPE,\r\n @COMPUTED_AMT,\r\n @SCHEME,\r\n @WORKGROUP,\r\n @AWS_DATE,\r\n @NEXT_AWS_DATE,\r\n @LAST_AWS_DATE,\r\n @PB_BONUS,\r\n @IS_AWS,\r\n @PRO_TYPE,\r\n @OLD_COST_CENTRE,\r\n @OLD_OCCUPATION,";
            }
            // The JOBLEVEL placeholder matches the JOBLEVEL column placed after the optional
            // sections.
            query1 = query1 + "\r\n@JOBLEVEL,";
            query1 = query1 + "\r\n @SALTYPE,\r\n @PERCENTAMT,\r\n @REASONS,\r\n @REMARKS,\r\n @IS_DELETE,\r\n @CREATION_DATE,\r\n @LASTUPDATEDATE,";
            // NVC values come from the emppros.Mvc object in order: nvc, nvcaccum, nvcpercent,
            // annualIncPer for AIPERCENT, annualAmt for ANNUALINC, and nvcmax.
            query1 = query1 + "\r\n" + Query.Encrypt(emppros.Mvc.nvc.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Mvc.nvcaccum.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Mvc.nvcpercent.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Mvc.annualIncPer.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Mvc.annualAmt.ToString(), dbconn.IsEncrypt) + ",\r\n";
            query1 = query1 + Query.Encrypt(emppros.Mvc.nvcmax.ToString(), dbconn.IsEncrypt) + ",";
            query1 = query1 + "\r\n @PROGRESSION_DATE,\r\n @PAY_EFFECTIVE_DATE,\r\n @INCRE_REVIEW_DATE,\r\n @NEXT_INCR_DATE,";
            // Allow1 to Allow12 and GrossWage fill the thirteen extra columns as Query.Encrypt
            // text.
            if (emppros.IsTORMENEXApplication)
            {
                query1 = query1 + "\r\n" + Query.Encrypt(emppros.Allow1.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow2.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow3.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow4.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow5.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow6.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow7.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow8.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow9.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow10.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow11.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.Allow12.ToString(), dbconn.IsEncrypt) + ",\r\n";
                query1 = query1 + Query.Encrypt(emppros.GrossWage.ToString(), dbconn.IsEncrypt) + ",";
            }
            // The batch ends with SELECT CAST(scope_identity() AS int). This SQL Server function
            // returns the last identity value created in the current scope, so the scalar result
            // is the identity of the row just inserted, as an int.
            query1 = query1 + "\r\n @PAY_GROUP); SELECT CAST(scope_identity() AS int)";
            // This is the same swap of @ for ParamSyntax as in InsertEmpPros, so the dictionary
            // keys below use the matching prefix.
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            // IS_AWS and PB_BONUS come from emppros.IS_AWS and emppros.PerformanceBonus.
            // COST_CENTRE again reads EmployeeCostCentre[0], so at least one cost centre entry is
            // needed.
            param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No},
                    {dbconn.ParamSyntax + "CODE", emppros.Code },
                    {dbconn.ParamSyntax + "DEPARTMENT", emppros.Employee.Department.Value },
                    {dbconn.ParamSyntax + "SECTION", emppros.Employee.Section.Value },
                    {dbconn.ParamSyntax + "JOBGRADE", emppros.Employee.JobGrade.Value},
                    {dbconn.ParamSyntax + "CATEGORY", emppros.Employee.Category.Value },
                    {dbconn.ParamSyntax + "OCCUPATION", emppros.Employee.Occupation.Value },
                    {dbconn.ParamSyntax + "GRADE", emppros.Employee.Grade.Value },
                    {dbconn.ParamSyntax + "COST_CENTRE", emppros.Employee.EmployeeCostCentre[0].CostCentre.Value },
                    {dbconn.ParamSyntax + "DIVISION", emppros.Employee.Division.Value },
                    {dbconn.ParamSyntax + "CLASSIFICATION_CODE", emppros.Employee.Classification.Value },
                    {dbconn.ParamSyntax + "COMPANYCODE", emppros.Employee.Company.Code },

                    {dbconn.ParamSyntax + "SALTYPE", emppros.SalaryType.Value },
                    {dbconn.ParamSyntax + "SALARY_SCALE", emppros.Employee.SalaryRange },
                    {dbconn.ParamSyntax + "PERCENTAMT", emppros.Percent },
                    {dbconn.ParamSyntax + "REASONS", emppros.Reason },
                    {dbconn.ParamSyntax + "REMARKS", emppros.Remark },
                    {dbconn.ParamSyntax + "IS_DELETE", "0" },
                    {dbconn.ParamSyntax + "CREATION_DATE", emppros.CreationDate},
                    {dbconn.ParamSyntax + "LASTUPDATEDATE", emppros.LastupdateDate},

                    {dbconn.ParamSyntax + "PAY_GROUP", emppros.Employee.PayGroup.Code },
                    {dbconn.ParamSyntax + "LOCATION", emppros.Employee.LocationCode.Value},
                    {dbconn.ParamSyntax + "EMPLOYMENT_TYPE", emppros.EmploymentType},
                    {dbconn.ParamSyntax + "WORKGROUP", emppros.WorkGroup},
                    {dbconn.ParamSyntax + "SCHEME", emppros.Scheme},
                    {dbconn.ParamSyntax + "COMPUTED_AMT", emppros.ComputedAmount},
                    {dbconn.ParamSyntax + "BRANCH", emppros.Employee.Branch.Value},
                    {dbconn.ParamSyntax + "IS_AWS", emppros.IS_AWS},
                    {dbconn.ParamSyntax + "PB_BONUS", emppros.PerformanceBonus},
                    {dbconn.ParamSyntax + "PRO_TYPE", emppros.ProgressionType},
                    {dbconn.ParamSyntax + "OLD_COST_CENTRE", emppros.OldCostCenter},
                    {dbconn.ParamSyntax + "OLD_OCCUPATION", emppros.OldOccupation},
                    {dbconn.ParamSyntax + "JOBLEVEL", emppros.Employee.JobLevel.Value}
                    
                    };
            if (!emppros.Employee.IsHideWage)
            {
            }

            if (emppros.IsTORMENEXApplication && !emppros.Employee.IsHideWage)
            {                
            }
            // Dates use the same rule as in InsertEmpPros: DateTime.MinValue is bound as
            // DBNull.Value, and any other value is bound as is.
            if (emppros.ProgressionDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", emppros.ProgressionDate);
            }
            // PAY_EFFECTIVE_DATE follows the same rule.
            if (emppros.PayeffectiveDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            }
            // INCRE_REVIEW_DATE follows the same rule.
            if (emppros.IncrementReviewDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", emppros.IncrementReviewDate);
            }
            // NEXT_INCR_DATE follows the same rule.
            if (emppros.NextincrementDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", emppros.NextincrementDate);
            }
            // AWS_DATE and NEXT_AWS_DATE are bound whether or not the extended section was added
            // to the SQL.
            if (emppros.AWS_DATE == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "AWS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "AWS_DATE", emppros.AWS_DATE);
            }
            if (emppros.NEXT_AWS_DATE == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", emppros.NEXT_AWS_DATE);
            }
            // LAST_AWS_DATE appears in the SQL only under the extended Customize_Company section,
            // and it follows the same MinValue-to-NULL rule.
            if (emppros.LastAwsDate == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_AWS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_AWS_DATE", emppros.LastAwsDate);
            }
            try
            {
                // ExecuteScalar gets IncremnetID by ref, and the caller reads the new identity
                // from it after a normal return. A non-blank ErrMsg is then turned into an
                // exception, as in InsertEmpPros.
                dbconn.ExecuteScalar(query1, dbconn.dbTrans, ref IncremnetID, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the caller, and any rollback of dbconn.dbTrans is left to
                // the caller.
                throw ex;
            }
            finally
            {
                // Set to null in finally, as in InsertEmpPros, whatever the outcome.
                param = null;
            }
        }
    }
}
