/*
 * Reads and writes employee progression rows (EMP_PROS), employee master fields (EMPLOYEE) and
 * cost-centre rows (COSTCTR). Every method follows one pattern. It writes SQL with @ placeholders,
 * rewrites each @ into dbconn.ParamSyntax, fills the class's param field with keys built the same
 * way, runs the statement on dbconn.dbTrans, and turns a non-blank dbconn.ErrMsg into an
 * exception. Salary-type columns go through Query.Decrypt on read and Query.Encrypt on write,
 * depending on dbconn.IsEncrypt. Some columns appear only for particular CustomizeCompany codes.
 * The param field is set at the start of each call and nulled in its finally block, so one call
 * must finish before the next uses it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;



namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class ImportModuleDAL
    {
        /// <summary>
        /// Returns every EMP_PROS row of obj.EMP_NO, newest PAY_EFFECTIVE_DATE first and higher
        /// CAREERID first within one date, so row 0 is the latest progression. CustomizeCompany may
        /// be left out, and a null value adds no optional columns.
        /// </summary>
        public DataTable LOAD_ALL_EMP_PROS_BY_EMPNO(EMPPROS_KEY obj, DbConnect dbconn,string CustomizeCompany= null)
        {
            DataTable dt = new DataTable();
            // Each encrypted column is wrapped by Query.Decrypt, or Query.Decrypt_Audit for
            // SALARY_SCALE, according to dbconn.IsEncrypt, then re-aliased to its own name, so the
            // DataTable columns keep plain names either way. SUPERVISOR_CODE is selected for one
            // CustomizeCompany code and REF_SALARY for two others, so callers must check that a
            // column exists before reading it.
            string _strSql =
                            @" SELECT 
EMP_NO,CAREERID,
CODE,
PROGRESSION_DATE,
PAY_EFFECTIVE_DATE,
DEPARTMENT,
CATEGORY,
OCCUPATION,
COST_CENTRE,
COMPANYCODE," +
((CustomizeCompany !=null  && CustomizeCompany.ToString() == "CHEERS") ?
                            @"SUPERVISOR_CODE," : "")
+@"
" + Query.Decrypt_Audit("SALARY_SCALE",dbconn.IsEncrypt) + @" SALARY_SCALE,
" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,STEP," +
((CustomizeCompany != null && (CustomizeCompany.ToString() == "CALRILIO" || CustomizeCompany == "DRAVOVEX")) ?
                            "REF_SALARY," : "")
                            + @"
" + Query.Decrypt("NVC", dbconn.IsEncrypt) + @" NVC,
" + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + @" NVCACCUM,
" + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + @" NVCPERCENT,
" + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + @" AIPERCENT,
" + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + @" ANNUALINC,
" + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + @" NVCMAX,
" + Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + @" EXTRA_SALARY1,
" + Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + @" EXTRA_SALARY2,
" + Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + @" EXTRA_SALARY3,
" + Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + @" EXTRA_SALARY4,
" + Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + @" EXTRA_SALARY5,
" + Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + @" EXTRA_SALARY6,
" + Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + @" EXTRA_SALARY7,
" + Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + @" EXTRA_SALARY8,
" + Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + @" EXTRA_SALARY9,
" + Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + @" EXTRA_SALARY10,
" + Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + @" EXTRA_SALARY11,
" + Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + @" EXTRA_SALARY12,
" + Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + @" GROSS_PAY,
CREATION_DATE,
CLASSIFICATION_CODE,
IS_DELETE,
PAY_GROUP,
SECTION,
JOBGRADE,
GRADE,
DIVISION,
SALTYPE,
PERCENTAMT,
REASONS,
REMARKS,
INCRE_REVIEW_DATE,
NEXT_INCR_DATE, 
JOBLEVEL 
FROM EMP_PROS 
WHERE EMP_NO=@EmpNo
ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            // Every @ in the text becomes dbconn.ParamSyntax, so with a prefix of, say, ':' the
            // placeholder @EmpNo turns into :EmpNo; this query uses @ only for that placeholder.
            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            // Keys use the same prefix so they match the rewritten placeholder exactly; the
            // class's param field holds the set until the finally block clears it.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"EmpNo",   obj.EMP_NO}
                
            };

            try
            {
                // Runs under dbconn.dbTrans, the same transaction handle every method in this file
                // passes, so reads and writes made through one DbConnect share it.
                dbconn.FillTable(_strSql, dbconn.dbTrans, dt, param);
                // A non-blank dbconn.ErrMsg after the call is treated as failure and raised as an
                // exception carrying the trimmed text, so an error recorded on the connection is
                // not passed over.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            // The table is created at the start of the method, so the result is never null; an
            // employee with no progression rows gives a table with no rows.
            return dt;
        }

        /// <summary>
        /// Same EMP_PROS read as LOAD_ALL_EMP_PROS_BY_EMPNO but oldest first, ordered by
        /// PAY_EFFECTIVE_DATE and then CAREERID ascending. EMP_NO, STEP and SUPERVISOR_CODE are not
        /// selected. CustomizeCompany is required here and placed before dbconn, and it can add
        /// EMPLOYMENT_TYPE, the seven FTE_ columns or REF_SALARY; a null value matches no code and
        /// adds nothing.
        /// </summary>
        public DataTable LOAD_ALL_EMP_PROS_BY_EMPNO_ASC(EMPPROS_KEY obj, string CustomizeCompany,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Each optional block ends in a comma because the SALARY_SCALE expression always
            // follows it; any block added here must keep that form.
            string _strSql =
                            @" SELECT 
CAREERID,
CODE,
PROGRESSION_DATE,
PAY_EFFECTIVE_DATE,
DEPARTMENT,
CATEGORY,
OCCUPATION,
COST_CENTRE,
COMPANYCODE,"
+ (CustomizeCompany == "LORREVEX" ? @"
EMPLOYMENT_TYPE," : "")
                + (CustomizeCompany == "ZENNETOR" ? @"
FTE_OLD_SAL, FTE_NEW_SAL,FTE_INC_AMT,FTE_INC_TYPE,FTE_PT_HR,FTE_FT_HR,FTE_EMP_TYPE," : "")
                +
((CustomizeCompany != null && (CustomizeCompany.ToString() == "CALRILIO" || CustomizeCompany == "DRAVOVEX")) ?
                            "REF_SALARY," : "")
                            + @"
" + Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + @" SALARY_SCALE,
" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,
" + Query.Decrypt("NVC", dbconn.IsEncrypt) + @" NVC,
" + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + @" NVCACCUM,
" + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + @" NVCPERCENT,
" + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + @" AIPERCENT,
" + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + @" ANNUALINC,
" + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + @" NVCMAX,
" + Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + @" EXTRA_SALARY1,
" + Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + @" EXTRA_SALARY2,
" + Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + @" EXTRA_SALARY3,
" + Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + @" EXTRA_SALARY4,
" + Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + @" EXTRA_SALARY5,
" + Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + @" EXTRA_SALARY6,
" + Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + @" EXTRA_SALARY7,
" + Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + @" EXTRA_SALARY8,
" + Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + @" EXTRA_SALARY9,
" + Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + @" EXTRA_SALARY10,
" + Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + @" EXTRA_SALARY11,
" + Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + @" EXTRA_SALARY12,
" + Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + @" GROSS_PAY,
CREATION_DATE,
CLASSIFICATION_CODE,
IS_DELETE,
PAY_GROUP,
SECTION,
JOBGRADE,
GRADE,
DIVISION,
SALTYPE,
PERCENTAMT,
REASONS,
REMARKS,
INCRE_REVIEW_DATE,
NEXT_INCR_DATE, 
JOBLEVEL 
FROM EMP_PROS 
WHERE EMP_NO=@EmpNo
ORDER BY PAY_EFFECTIVE_DATE ASC,CAREERID ASC";

            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            // Only the EmpNo key is needed; it must keep the same ParamSyntax prefix as the
            // placeholder rewritten just above.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"EmpNo",   obj.EMP_NO}

            };

            try
            {
                dbconn.FillTable(_strSql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Rewrites the salary figures of the EMP_PROS row chosen by CAREERID. NEW_SALARY,
        /// OLD_SALARY and INCREMENT_AMT are not bound as parameters: each value's ToString() passes
        /// through Query.Encrypt and the result is written straight into the SET clause.
        /// </summary>
        public void UPDATE_SALARY_RECALCULATE(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // The FTE_ columns are set only when obj.CustomizeCompany equals one code. ANNUALINC
            // and AIPERCENT are set only when obj.NVCMAX is -1, so NVCMAX 500, for example, leaves
            // both as stored. Each optional block opens with a comma because the INCREMENT_AMT
            // assignment comes before it.
            string _strSql = @"
 UPDATE EMP_PROS
 SET 
[NEW_SALARY] = "+Query.Encrypt(obj.NEW_SALARY.ToString(), dbconn.IsEncrypt)+ @",
[OLD_SALARY] = " + Query.Encrypt(obj.OLD_SALARY.ToString(), dbconn.IsEncrypt) + @",
[INCREMENT_AMT] = " + Query.Encrypt(obj.INCREMENT_AMT.ToString(), dbconn.IsEncrypt) +
                            (obj.CustomizeCompany == "ZENNETOR" ? @"
,[FTE_FT_HR]=@FTE_FT_HR,[FTE_PT_HR]=@FTE_PT_HR,[FTE_NEW_SAL]=@FTE_NEW_SAL,[FTE_INC_AMT]=@FTE_INC_AMT,[FTE_OLD_SAL]=@FTE_OLD_SAL,FTE_INC_TYPE=@FTE_INC_TYPE,FTE_EMP_TYPE=@FTE_EMP_TYPE" : "") +
                            (obj.NVCMAX == -1 ? @"
,[ANNUALINC]=@ANNUALINC,[AIPERCENT]=@AIPERCENT" : "")
                            + @"
 WHERE  CAREERID = @CAREERID ";
 
            // The rewrite runs after the Query.Encrypt output has been spliced in, so it applies
            // to that text as well as to the placeholders.
            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            // All ten values are always supplied, including those whose placeholders the chosen
            // branches left out of the statement.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"CAREERID",   obj.CAREERID},
                { dbconn.ParamSyntax+"FTE_INC_AMT",   obj.FTE_INC_AMT},
                { dbconn.ParamSyntax+"FTE_OLD_SAL",   obj.FTE_OLD_SAL},
                { dbconn.ParamSyntax+"FTE_INC_TYPE",   obj.FTE_INC_TYPE},
                { dbconn.ParamSyntax+"FTE_EMP_TYPE",   obj.FTE_EMP_TYPE},
                { dbconn.ParamSyntax+"FTE_NEW_SAL",   obj.FTE_NEW_SAL},
                { dbconn.ParamSyntax+"FTE_FT_HR",   obj.FTE_FT_HR},
                { dbconn.ParamSyntax+"FTE_PT_HR",   obj.FTE_PT_HR},
                { dbconn.ParamSyntax+"ANNUALINC", obj.ANNUALINC},
                { dbconn.ParamSyntax+"AIPERCENT", obj.AIPERCENT }
            };
            
            try
            {
                
                // The affected-row count is not read here, so this method does not report a
                // CAREERID that matches no row.
                dbconn.ExecuteNonQuery(_strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Copies cost centre, department, category, division, section, company and job level from
        /// obj onto the EMPLOYEE row with obj.EMP_NO. LASTUPDATEDATE is stamped with the value the
        /// caller supplies, not a server time.
        /// </summary>
        public void UPDATE_EMPLOYEE_FROM_ELEAVE(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"UPDATE EMPLOYEE SET 
  [COST_CENTRE_CODE] = @COST_CENTRE_CODE,
  [DEPARTMENT_CODE] = @DEPARTMENT_CODE,
  [CATEGORY_CODE] = @CATEGORY_CODE,
  [DIVISION_CODE] = @DIVISION_CODE,
  [SECTION_CODE] = @SECTION_CODE,
  [COMPANYCODE] = @COMPANYCODE,
  [COMPANY_CODE] = @COMPANY_CODE, 
  [JOBLEVEL] = @JOBLEVEL, 
  [LASTUPDATEDATE] = @LASTUPDATEDATE 
   WHERE  [EMP_NO] = @EMP_NO ";
            
            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            // COMPANYCODE and COMPANY_CODE both receive obj.COMPANY_CODE, so the two company
            // columns end up equal after this update.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"COST_CENTRE_CODE",   obj.COST_CENTRE_CODE},
                { dbconn.ParamSyntax+"DEPARTMENT_CODE",   obj.DEPARTMENT_CODE},
                { dbconn.ParamSyntax+"CATEGORY_CODE",   obj.CATEGORY_CODE},
                { dbconn.ParamSyntax+"DIVISION_CODE",   obj.DIVISION_CODE},
                { dbconn.ParamSyntax+"SECTION_CODE",   obj.SECTION_CODE},
                { dbconn.ParamSyntax+"COMPANYCODE",   obj.COMPANY_CODE},
                { dbconn.ParamSyntax+"COMPANY_CODE",   obj.COMPANY_CODE},
                { dbconn.ParamSyntax+"JOBLEVEL",   obj.JOBLEVEL},
                { dbconn.ParamSyntax+"LASTUPDATEDATE",   obj.LASTUPDATEDATE},
                
                { dbconn.ParamSyntax+"EMP_NO",   obj.EMP_NO}
                
            };

            try
            {
                // Runs under dbconn.dbTrans like the other writes, so it shares whatever
                // transaction the caller holds on that connection.
                dbconn.ExecuteNonQuery(_strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Stores the pay group and its formula and working-time settings on the EMPLOYEE row with
        /// obj.EMP_NO. The PAYGROUP_OBJ property names differ from the column names.
        /// </summary>
        public void UPDATE_EMPLOYEE_PAYGROUP(PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"UPDATE EMPLOYEE
  SET [PAY_GROUP] = @PAY_GROUP,
  [DAYRATE_FMLR_CODE] = @DAYRATE_FMLR_CODE,
  [NPLRATE_FMLR_CODE] = @NPLRATE_FMLR_CODE,
  [HRS_WORK_PERYEAR] = @HRS_WORK_PERYEAR,
  [DAY_WORK_PERWEEK] = @DAY_WORK_PERWEEK
   WHERE  [EMP_NO] = @EMP_NO ";

            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            // DAILYRATEFORMULA goes to DAYRATE_FMLR_CODE, NPLFORMULA to NPLRATE_FMLR_CODE,
            // HOURWORKPERYEAR to HRS_WORK_PERYEAR and DAYWORKPERWEEK to DAY_WORK_PERWEEK; renaming
            // either side must keep this mapping.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"PAY_GROUP",   obj.PAY_GROUP},
                { dbconn.ParamSyntax+"DAYRATE_FMLR_CODE",   obj.DAILYRATEFORMULA},
                { dbconn.ParamSyntax+"NPLRATE_FMLR_CODE",   obj.NPLFORMULA},
                { dbconn.ParamSyntax+"HRS_WORK_PERYEAR",   obj.HOURWORKPERYEAR},
                { dbconn.ParamSyntax+"DAY_WORK_PERWEEK",   obj.DAYWORKPERWEEK},
                { dbconn.ParamSyntax+"EMP_NO",   obj.EMP_NO}
            };

            try
            {
                dbconn.ExecuteNonQuery(_strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Writes organisational fields onto the EMPLOYEE row with obj.EMP_NO. It covers a wider
        /// set than UPDATE_EMPLOYEE_FROM_ELEAVE, adding job grade, occupation, grade,
        /// classification, hired date and employment type.
        /// </summary>
        public void UPDATE_EMPLOYEE_FROM_CAREER(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"UPDATE EMPLOYEE SET 
  [JOB_GRADE_CODE] = @JOB_GRADE_CODE,
  [COST_CENTRE_CODE] = @COST_CENTRE_CODE,
  [DEPARTMENT_CODE] = @DEPARTMENT_CODE,
  [CATEGORY_CODE] = @CATEGORY_CODE,
  [OCCUPATION_CODE] = @OCCUPATION_CODE,
  [DIVISION_CODE] = @DIVISION_CODE,
  [SECTION_CODE] = @SECTION_CODE,
  [GRADE] = @GRADE,
  [JOBLEVEL] = @JOBLEVEL,
  [CLASSIFICATION_CODE] = @CLASSIFICATION_CODE,
  [COMPANYCODE] = @COMPANYCODE,
  [COMPANY_CODE] = @COMPANY_CODE, 
  [LASTUPDATEDATE] = @LASTUPDATEDATE, 
  [HIRED_DATE] = @HIRED_DATE, 
  [EMP_TYPE] = @EMP_TYPE 
   WHERE  [EMP_NO] = @EMP_NO ";
            
            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            // JOB_GRADE_CODE takes its value from obj.JOB_GRADE and EMP_TYPE from
            // obj.EMPLOYMENT_TYPE. As in UPDATE_EMPLOYEE_FROM_ELEAVE, both company columns take
            // obj.COMPANY_CODE.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"JOB_GRADE_CODE",   obj.JOB_GRADE},
                { dbconn.ParamSyntax+"COST_CENTRE_CODE",   obj.COST_CENTRE_CODE},
                { dbconn.ParamSyntax+"DEPARTMENT_CODE",   obj.DEPARTMENT_CODE},
                { dbconn.ParamSyntax+"CATEGORY_CODE",   obj.CATEGORY_CODE},
                { dbconn.ParamSyntax+"OCCUPATION_CODE",   obj.OCCUPATION_CODE},
                { dbconn.ParamSyntax+"DIVISION_CODE",   obj.DIVISION_CODE},
                { dbconn.ParamSyntax+"SECTION_CODE",   obj.SECTION_CODE},
                { dbconn.ParamSyntax+"GRADE",   obj.GRADE},
                { dbconn.ParamSyntax+"JOBLEVEL",   obj.JOBLEVEL},
                { dbconn.ParamSyntax+"CLASSIFICATION_CODE",   obj.CLASSIFICATION_CODE},
                { dbconn.ParamSyntax+"COMPANYCODE",   obj.COMPANY_CODE},
                { dbconn.ParamSyntax+"COMPANY_CODE",   obj.COMPANY_CODE},
                { dbconn.ParamSyntax+"LASTUPDATEDATE",   obj.LASTUPDATEDATE},
                { dbconn.ParamSyntax+"EMP_TYPE",   obj.EMPLOYMENT_TYPE},
                { dbconn.ParamSyntax+"HIRED_DATE",   obj.HIRED_DATE},
                { dbconn.ParamSyntax+"EMP_NO",   obj.EMP_NO}
                
            };

            try
            {
                dbconn.ExecuteNonQuery(_strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Every row earlier than obj.PAY_EFFECTIVE_DATE is returned, so the immediately preceding
        /// progression is row 0. Unlike the LOAD methods, no column passes through Query.Decrypt,
        /// so encrypted columns come back as stored. SYS.OBJECTS is searched by name alone with TOP
        /// 1, so the column list comes from the first object named EMP_PROS, whatever its schema.
        /// </summary>
        public DataTable GET_PREVIOUS_EXCLUDE_IMPORT_COLUMN(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // Builds a column list of EMP_PROS at run time, leaving out the names given in
            // EXCLUDE_COL, then runs a SELECT over only those columns through sp_executesql and
            // returns its rows.
            // EMP_NO and PAY_EFFECTIVE_DATE are passed to the inner query as PREV_EMP_NO and
            // PREV_PAY_EFFECTIVE_DATE, so the values are bound, not spliced into the text. The
            // inner query takes only rows strictly earlier than the given effective date, newest
            // first, with CAREERID breaking ties. STUFF removes the leading "], " and the closing
            // "]" is appended, so three columns A, B, C become "[A], [B], [C]".
            string _strSql = @"DECLARE @COLS VARCHAR(MAX), @QUERY NVARCHAR(MAX)
                SELECT  @COLS = STUFF
                    (
                        ( 
                            SELECT DISTINCT '], [' + NAME
                            FROM SYS.COLUMNS
                            WHERE OBJECT_ID = (
                                SELECT TOP 1 OBJECT_ID FROM SYS.OBJECTS
                                WHERE NAME = 'EMP_PROS'
                            )
                            AND CHARINDEX(',' + NAME + ',', ',' + REPLACE(REPLACE(REPLACE(@EXCLUDE_COL, ' ', ''), '[', ''), ']', '') + ',') = 0
                            FOR XML PATH('')
                        ), 1, 2, ''
                    ) + ']'

                SELECT @QUERY = 'SELECT ' + @COLS + ' FROM EMP_PROS WHERE EMP_NO=@PREV_EMP_NO AND PAY_EFFECTIVE_DATE < @PREV_PAY_EFFECTIVE_DATE ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC'  
                EXEC sp_executesql @QUERY, N'@PREV_EMP_NO NVARCHAR(MAX), @PREV_PAY_EFFECTIVE_DATE DATETIME', @EMP_NO, @PAY_EFFECTIVE_DATE";

            // The rewrite reaches every @, including the local variables @COLS and @QUERY and the
            // @PREV_ names inside the quoted inner query and its parameter list.
            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            // EXCLUDE_COL is a comma-separated list. Spaces and square brackets are stripped and
            // both sides are wrapped in commas, so matching is on whole names. For example,
            // '[CAREERID], CODE' becomes ',CAREERID,CODE,', which drops CODE but keeps a column
            // named CODE_X.
            param = new Dictionary<string, object>
            {

                { dbconn.ParamSyntax+"EMP_NO",   obj.EMP_NO},
                { dbconn.ParamSyntax+"EXCLUDE_COL",   obj.EXCLUDE_COL},
                { dbconn.ParamSyntax+"PAY_EFFECTIVE_DATE",   obj.PAY_EFFECTIVE_DATE}
            };

            DataTable dt = new DataTable();
            try
            {
                // The result set of the dynamic SELECT run by sp_executesql is what fills dt, so
                // its columns are whatever EMP_PROS has minus the excluded names.
                dbconn.FillTable(_strSql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }

            return dt;
        }

        /// <summary>
        /// Returns the COSTCTR rows of obj.EMPCODE whose PERIOD is at or after obj.PERIOD. With no
        /// ORDER BY, callers must not rely on row order.
        /// </summary>
        public DataTable LOAD_COSTCENTER_BY_EMP_NO_AND_PERIOD(COSTCTR_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"SELECT * FROM COSTCTR WHERE EMPCODE=@EMPCODE AND PERIOD>=@PERIOD";

            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"EMPCODE", obj.EMPCODE},
                { dbconn.ParamSyntax+"PERIOD", obj.PERIOD},
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(_strSql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e) { throw e; }
            finally { param = null; }

            return dt;
        }

        /// <summary>
        /// Returns every COSTCTR row of obj.EMPCODE regardless of period, with all table columns,
        /// in no fixed order.
        /// </summary>
        public DataTable LoadCostCenterByEmpNo(COSTCTR_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"SELECT * FROM COSTCTR WHERE EMPCODE=@EMPCODE ";

            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"EMPCODE", obj.EMPCODE},
            };

            DataTable dt = new DataTable();
            try{
                dbconn.FillTable(_strSql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e){ throw e; }
            finally { param = null; }

            return dt;
        }

        /// <summary>
        /// Updates the COSTCTR rows matching both PERIOD and EMPCODE, and each such row gets the
        /// same cost centre, department and D_PERCENT. PERIOD itself is not changed;
        /// UPDATE_COSTCTRL_BYID targets rows by ID and can change it.
        /// </summary>
        public void UPDATE_COSTCTRL(COSTCTR_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"UPDATE COSTCTR SET 
COST_CENTRE = @COST_CENTRE, 
DEPARTMENT = @DEPARTMENT, 
D_PERCENT=@D_PERCENT 
WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE";

            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"EMPCODE",   obj.EMPCODE},
                { dbconn.ParamSyntax+"PERIOD",   obj.PERIOD},
                { dbconn.ParamSyntax+"COST_CENTRE",   obj.COST_CENTRE},
                { dbconn.ParamSyntax+"DEPARTMENT",   obj.DEPARTMENT},
                { dbconn.ParamSyntax+"D_PERCENT",   obj.D_PERCENT},
            };

            try
            {
                dbconn.ExecuteNonQuery(_strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Updates COSTCTR by obj.ID and, unlike UPDATE_COSTCTRL, also rewrites PERIOD, so a row
        /// can be moved to another period.
        /// </summary>
        public void UPDATE_COSTCTRL_BYID(COSTCTR_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"UPDATE COSTCTR SET 
COST_CENTRE = @COST_CENTRE, 
DEPARTMENT = @DEPARTMENT, 
D_PERCENT=@D_PERCENT, 
PERIOD = @PERIOD
WHERE ID=@ID";

            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"ID",   obj.ID},
                { dbconn.ParamSyntax+"COST_CENTRE",   obj.COST_CENTRE},
                { dbconn.ParamSyntax+"DEPARTMENT",   obj.DEPARTMENT},
                { dbconn.ParamSyntax+"D_PERCENT",   obj.D_PERCENT},
                { dbconn.ParamSyntax+"PERIOD",   obj.PERIOD},
            };

            try
            {
                dbconn.ExecuteNonQuery(_strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Reads only DOB, PAY_GROUP and HIRED_DATE for obj.EMP_NO. An unknown employee gives a
        /// table with no rows, which callers must check before reading row 0.
        /// </summary>
        public DataTable LOAD_EMP_BY_EMP_NO(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            string _strSql = @"SELECT DOB,PAY_GROUP,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";

            _strSql = _strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+"EMP_NO", obj.EMP_NO },

            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(_strSql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { param = null; }

            return dt;
        }
    }
}
