/*
 * Reads and updates EMPLOYEE rows and related payroll tables through a shared DbConnect, inside
 * whatever transaction that connection holds in dbTrans. Each method writes its SQL with @
 * placeholders, replaces every @ with the connection's ParamSyntax, and builds a dictionary whose
 * keys use the same prefix, so the names match. DbConnect reports failures through ErrMsg instead
 * of throwing, so after each call a non-empty ErrMsg becomes an exception. Most methods use the
 * class-level param field for their parameters and set it to null in finally, and several queries
 * append caller-supplied filter text from BO query objects directly to the WHERE clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        #region Update Supervisor Code

        /// <summary>
        /// Sets SUPERVISOR_CODE on every EMPLOYEE row whose EMP_NO matches. Matching no row is not
        /// an error here, because only ErrMsg is checked.
        /// </summary>
        public void UpdateSupervisorCodeByEmpNo(string SupervisorCode,string EmpNo, Lorrerex.DbUtil.DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYEE
 SET    [SUPERVISOR_CODE] = @SUPERVISOR_CODE
 WHERE  [EMP_NO] = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax +"SUPERVISOR_CODE",SupervisorCode},
                {dbconn.ParamSyntax+ "EMP_NO",EmpNo}
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                // ErrMsg is trimmed before the check, so a message made only of spaces counts as
                // no error.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // Releases the dictionary held in the shared param field whether the statement
                // succeeded or failed.
                param = null;
            }
        }
        #endregion
        #region Add Employee Other Fields
        /// <summary>
        /// Returns EMP_NO, EMP_NAME and E_PASS, with trailing spaces removed, for every employee
        /// with a non-empty EMP_NO. obj.AccessQuery is appended after that fixed condition, so it
        /// must be empty or begin with a connector such as AND for the WHERE clause to stay valid.
        /// </summary>
        public System.Data.DataTable LoadEmpNoNameAndEPass(BO.Query obj, Lorrerex.DbUtil.DbConnect dbconn)
        {
            System.Data.DataTable dtbl = new System.Data.DataTable();
            string query = "SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,RTRIM(E_PASS)E_PASS FROM EMPLOYEE WHERE EMP_NO<>'' " + obj.AccessQuery;
            try
            {
                // Uses the FillTable overload without parameters, because this query has no
                // placeholders.
                dbconn.FillTable(query, dbconn.dbTrans, dtbl);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp) { throw exp; }
            finally
            {
                // This method never assigns param, so the finally only resets the shared field.
                param = null;
            }
            return dtbl;
        }
        /// <summary>
        /// Writes the pass, batch, email, bank and permit columns for one employee. A date equal to
        /// DateTime.MinValue or a work-permit duration of zero is treated as unset and written as
        /// NULL, so an unfilled BO value clears the column instead of storing that sentinel.
        /// </summary>
        public void UpdateEmployeeForOtheFieldsByEmpNo(BO.Employee employee, Lorrerex.DbUtil.DbConnect dbconn)
        {
            string strSQL = @"
 UPDATE EMPLOYEE
 SET    [E_PASS] = @E_PASS,
 [BATCH_NO]=@BATCH_NO, 
 [EMAIL_AC_NO] = @EMAIL_AC_NO,BANK_ID=@BANK_ID,BANK_BRANCH_CODE=@BANK_BRANCH_CODE,BANK_AC_NO=@BANK_AC_NO, 
 EMP_PASS_AC_NO=@EMP_PASS_AC_NO,NTL_DATE=@NTL_DATE,EMP_PASS_ISSUE_DATE=@EMP_PASS_ISSUE_DATE,EMP_PASS_EXPIRY=@EMP_PASS_EXPIRY,
 WORKPERMIT_DURATION=@WORKPERMIT_DURATION,PR_APPROVE_DATE=@PR_APPROVE_DATE 
 WHERE  EMP_NO = @EMP_NO ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax +"E_PASS",employee.EPass},
                {dbconn.ParamSyntax + "BATCH_NO",employee.BatchNo},
                {dbconn.ParamSyntax + "EMAIL_AC_NO", employee.Address.Email},
                {dbconn.ParamSyntax+ "EMP_NO",employee.No},
                {dbconn.ParamSyntax + "EMP_PASS_AC_NO", employee.Emp_pass_ac_no}
            };
            // Each optional value is added in its own branch after the initializer. Every key must
            // be added exactly once, because Dictionary.Add throws on a duplicate key.
            if (employee.Ntl_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "NTL_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "NTL_DATE", employee.Ntl_date);
            if (employee.Emp_pass_issue_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EMP_PASS_ISSUE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EMP_PASS_ISSUE_DATE", employee.Emp_pass_issue_date);
            if (employee.Emp_pass_expiry == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EMP_PASS_EXPIRY", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EMP_PASS_EXPIRY", employee.Emp_pass_expiry);
            if (employee.Workpermit_duration == 0)
                param.Add(dbconn.ParamSyntax + "WORKPERMIT_DURATION", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "WORKPERMIT_DURATION", employee.Workpermit_duration);
            if (employee.Pr_approve_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PR_APPROVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PR_APPROVE_DATE", employee.Pr_approve_date);

            // Bank data comes from element 0 when its Is_Default is exactly "T", and from element
            // 2 otherwise. Bank must therefore hold at least three entries whenever the first is
            // not the default, or the index throws. The comparison is case-sensitive, so "t" takes
            // the element 2 path.
            if (employee.Bank[0].Is_Default == "T")
            {
                param.Add(dbconn.ParamSyntax + "BANK_ID", employee.Bank[0].ID);
                param.Add(dbconn.ParamSyntax + "BANK_BRANCH_CODE", employee.Bank[0].Bank_Branch);
                param.Add(dbconn.ParamSyntax + "BANK_AC_NO", employee.Bank[0].Bank_Ac_No);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "BANK_ID", employee.Bank[2].ID);
                param.Add(dbconn.ParamSyntax + "BANK_BRANCH_CODE", employee.Bank[2].Bank_Branch);
                param.Add(dbconn.ParamSyntax + "BANK_AC_NO", employee.Bank[2].Bank_Ac_No);
            }
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        #endregion
        #region Add Employee Other Fields (Extended)
        /// <summary>
        /// Runs the same update as UpdateEmployeeForOtheFieldsByEmpNo and also sets
        /// EMPLOYER_CPF_REF, the pay type code, IS_SEMI_MTH, MID_MTH_PERCENT, WORKGROUP from
        /// Progression, and EMP_TYPE. It maps dates and work-permit duration to NULL and chooses
        /// between Bank[0] and Bank[2] by the same rules.
        /// </summary>
        public void UpdateEmployeeForOtheFieldsByEmpNoLorrevex(BO.Employee obj, Lorrerex.DbUtil.DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYEE
 SET [EMPLOYER_CPF_REF] = @EMPLOYER_CPF_REF,PAY_TYPE=@PAY_TYPE,IS_SEMI_MTH=@IS_SEMI_MTH, MID_MTH_PERCENT=@MID_MTH_PERCENT,WORKGROUP=@WORKGROUP, 
  E_PASS=@E_PASS,BATCH_NO=@BATCH_NO,EMAIL_AC_NO=@EMAIL_AC_NO,EMP_TYPE=@EMP_TYPE,BANK_ID=@BANK_ID,BANK_BRANCH_CODE=@BANK_BRANCH_CODE,BANK_AC_NO=@BANK_AC_NO, 
  EMP_PASS_AC_NO=@EMP_PASS_AC_NO,NTL_DATE=@NTL_DATE,EMP_PASS_ISSUE_DATE=@EMP_PASS_ISSUE_DATE,EMP_PASS_EXPIRY=@EMP_PASS_EXPIRY,
  WORKPERMIT_DURATION=@WORKPERMIT_DURATION,PR_APPROVE_DATE=@PR_APPROVE_DATE 
   WHERE  [EMP_NO] = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // obj.PayType, obj.Progression and obj.Address are dereferenced here, so each must be
            // non-null before the call.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax +"EMPLOYER_CPF_REF",obj.Employer_cpf_ref},
                {dbconn.ParamSyntax +"PAY_TYPE",obj.PayType.Code},
                {dbconn.ParamSyntax +"IS_SEMI_MTH",obj.Is_semi_month},
                {dbconn.ParamSyntax +"MID_MTH_PERCENT",obj.MidMonthPercent},
                {dbconn.ParamSyntax+ "EMP_NO",obj.No},
                {dbconn.ParamSyntax + "WORKGROUP",obj.Progression.WorkGroup},
                {dbconn.ParamSyntax+ "E_PASS",obj.EPass},
                {dbconn.ParamSyntax + "BATCH_NO",obj.BatchNo},
                {dbconn.ParamSyntax + "EMAIL_AC_NO", obj.Address.Email},
                {dbconn.ParamSyntax + "EMP_TYPE", obj.Emp_Type},
                {dbconn.ParamSyntax + "EMP_PASS_AC_NO", obj.Emp_pass_ac_no}
            };
            if (obj.Ntl_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "NTL_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "NTL_DATE", obj.Ntl_date);
            if (obj.Emp_pass_issue_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EMP_PASS_ISSUE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EMP_PASS_ISSUE_DATE", obj.Emp_pass_issue_date);
            if (obj.Emp_pass_expiry == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EMP_PASS_EXPIRY", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EMP_PASS_EXPIRY", obj.Emp_pass_expiry);
            if (obj.Workpermit_duration == 0)
                param.Add(dbconn.ParamSyntax + "WORKPERMIT_DURATION", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "WORKPERMIT_DURATION", obj.Workpermit_duration);
            if (obj.Pr_approve_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PR_APPROVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PR_APPROVE_DATE", obj.Pr_approve_date);
            if (obj.Bank[0].Is_Default == "T")
            {
                param.Add(dbconn.ParamSyntax + "BANK_ID", obj.Bank[0].ID);
                param.Add(dbconn.ParamSyntax + "BANK_BRANCH_CODE", obj.Bank[0].Bank_Branch);
                param.Add(dbconn.ParamSyntax + "BANK_AC_NO", obj.Bank[0].Bank_Ac_No);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "BANK_ID", obj.Bank[2].ID);
                param.Add(dbconn.ParamSyntax + "BANK_BRANCH_CODE", obj.Bank[2].Bank_Branch);
                param.Add(dbconn.ParamSyntax + "BANK_AC_NO", obj.Bank[2].Bank_Ac_No);
            }
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region Employee Resiganation Reset
        /// <summary>
        /// Finds the most recent terminated EMPLOYEE row for an NRIC. TOP 1 with ORDER BY ID DESC
        /// keeps the match with the highest ID, so a person who has several rows yields only the
        /// newest terminated one. The table has zero rows when nothing matches.
        /// </summary>
        public System.Data.DataTable GetResignationInfo(string Nric, Lorrerex.DbUtil.DbConnect dbconn)
        {
            System.Data.DataTable dtbl = new System.Data.DataTable();
            // REASON returns the termination code only when that code exists in CODE under
            // category TER, and NULL otherwise. The two date conditions are joined by OR, so any
            // non-null TERMINATION_DATE qualifies whatever its year.
            string query = @"SELECT TOP 1 EMP_NO,EMP_NAME,HIRED_DATE,TERMINATION_DATE,EDUCATION_CODE,LEAVE_SCHEME,
 (SELECT CODE FROM CODE WHERE CODE =  REASON_TERMINATE_CODE AND CODE.CATEGORY='TER')REASON
 FROM EMPLOYEE 
 WHERE  NEW_IC = @NEW_IC AND (TERMINATION_DATE IS NOT NULL OR YEAR(TERMINATION_DATE) > 1900) ORDER BY ID DESC";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>(){
                {dbconn.ParamSyntax+ "NEW_IC", Nric}
            };

            try
            {
                // This second Replace runs on text the first Replace has already rewritten, so the
                // query is the same as before it.
                query = query.Replace("@", dbconn.ParamSyntax);
                // This FillTable overload takes the table by ref along with the parameter
                // dictionary.
                dbconn.FillTable(query, dbconn.dbTrans, ref dtbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dtbl;
        }

        /// <summary>
        /// Reactivates an employee. TERMINATION_STATUS becomes 'AC', LAST_PAYMENT_DATE and
        /// TERMINATION_DATE become NULL, and REASON_TERMINATE_CODE becomes an empty string.
        /// HIRED_DATE and LASTUPDATEDATE take their values from obj.
        /// </summary>
        public void UpdateResignationReset(BO.Employee obj, Lorrerex.DbUtil.DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYEE SET TERMINATION_STATUS = 'AC', 
 LAST_PAYMENT_DATE = NULL, TERMINATION_DATE= NULL, 
 REASON_TERMINATE_CODE = '',LASTUPDATEDATE=@LASTUPDATEDATE, 
 HIRED_DATE=@HIRED_DATE  
 WHERE EMP_NO = @EMP_NO";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            // obj.Progression must be non-null. HIRED_DATE is passed as it is, without the
            // MinValue-to-NULL mapping used in the other updates.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax +"EMP_NO",obj.No},
                {dbconn.ParamSyntax +"HIRED_DATE",obj.Hireddate},
                {dbconn.ParamSyntax +"LASTUPDATEDATE",obj.Progression.LastupdateDate}
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region Check and Validate
        /// <summary>
        /// Returns the employees that already hold the given WIN_ID. With duplicateType "2", rows
        /// for the same person are excluded: by NEW_IC when Nric is non-empty, otherwise by
        /// PASSPORT_NO when Passport is non-empty. Any other duplicateType, or both identifiers
        /// empty, matches on WIN_ID alone.
        /// </summary>
        public System.Data.DataTable CheckAdId(string ADID, string Nric, string Passport, string duplicateType, Lorrerex.DbUtil.DbConnect dbconn)
        {
            System.Data.DataTable dtblEmp = new System.Data.DataTable();
            string query = @"SELECT EMP_NO,EMP_NAME FROM EMPLOYEE WHERE WIN_ID=@WIN_ID";

            query = query.Replace("@", dbconn.ParamSyntax);

            // A null Nric is not equal to string.Empty, so with duplicateType "2" it takes this
            // NEW_IC branch. The replacement queries contain @ again, and the Replace inside the
            // try rewrites them before they run.
            if (duplicateType == "2" && Nric != string.Empty)
            {
                query = "SELECT EMP_NO,EMP_NAME FROM EMPLOYEE WHERE WIN_ID=@WIN_ID AND NEW_IC != @NEWIC";
            }
            if (duplicateType == "2" && Nric == string.Empty && Passport != string.Empty)
            {
                query = "SELECT EMP_NO,EMP_NAME FROM EMPLOYEE WHERE WIN_ID=@WIN_ID AND PASSPORT_NO != @PASSPORT_NO";
            }

            // All three parameters are always supplied, even when the chosen query uses only
            // WIN_ID.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+ "WIN_ID", ADID},
                {dbconn.ParamSyntax+ "NEWIC", Nric},
                {dbconn.ParamSyntax+ "PASSPORT_NO", Passport}
            };
            try
            {
                query = query.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(query, dbconn.dbTrans, ref dtblEmp, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dtblEmp;
        }

        #endregion

        #region BENEFITS
        /// <summary>
        /// Lists each employee in the batch group who has an approved allowance claim in MEDICAL
        /// dated on or before claimCutOffDate, excluding ALLW_DED_CODE '$CLMGIRO'. A claim counts
        /// if it was never transferred to payroll, is set for this exact period and cycle, or has a
        /// blank period and cycle. DISTINCT turns several claims into one row per employee.
        /// obj.Query's XQuery, UQuery and WQuery are appended in that order.
        /// </summary>
        public System.Data.DataTable LoadProcessedEmployeeForMedicalClaim(BO.FilterBy obj, DateTime claimCutOffDate, Lorrerex.DbUtil.DbConnect dbconn)
        {
            DataTable dtEmp = new DataTable();
            // GENERATEDB4 counts this employee's YTDEMPL rows for the same PERIOD and CYCLE that
            // are passed as parameters.
            string sqlMed = @"SELECT DISTINCT EMPLOYEE.EMP_NO, (SELECT COUNT(EMP_CODE) FROM YTDEMPL P 
 WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE=@CYCLE 
 AND P.PERIOD=@PERIOD) AS GENERATEDB4 
 ,EMPLOYEE.DOB AS DOB
 FROM EMPLOYEE,MEDICAL M 
 WHERE 
 EMPLOYEE.EMP_NO <>'' 
 AND EMPLOYEE.BATCH_GROUP=@BATCH_GROUP 
 AND M.EMPCODE = EMPLOYEE.EMP_NO 
 AND M.IS_ALLOWANCE ='1'  
 AND M.APPROVED_DATE IS NOT NULL 
 AND M.CLAIM_APPROVED ='1' 
 AND M.APPROVED_DATE <= @CLAIM_CUT_OFF_DATE 
 AND RTRIM(M.ALLW_DED_CODE) <> '$CLMGIRO' 
 AND (M.TRANSFER_TO_PAYROLL = 0 OR M.TRANSFER_TO_PAYROLL IS NULL OR (M.PERIOD_TO_TRANSFER=@PERIOD and M.CYCLE=@CYCLE) OR (M.PERIOD_TO_TRANSFER='' and M.CYCLE='')) "
                + obj.Query.XQuery + obj.Query.UQuery + obj.Query.WQuery;
            // This method has no finally, so param still holds this dictionary after it returns.
            try
            {
                // Replace also runs over the appended filter text, so any @ inside that text is
                // rewritten as well.
                sqlMed = sqlMed.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax +"PERIOD",obj.Period.Value},
                    {dbconn.ParamSyntax +"CYCLE",obj.Period.sCycle},
                    {dbconn.ParamSyntax +"BATCH_GROUP",obj.BatchGroup},
                    {dbconn.ParamSyntax +"CLAIM_CUT_OFF_DATE",claimCutOffDate}
                };
                dbconn.FillTable(sqlMed, dbconn.dbTrans, dtEmp, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }

            return dtEmp;
        }
        #endregion
        #region FormBonusDue
        /// <summary>
        /// Selects employees for bonus-due processing by EMP_TYPE group and sets IS_RETENTION_BONU
        /// on each row. obj.EmploymentType chooses the EMP_TYPE list. Any value other than HR, ME,
        /// SE, IC or ML returns a new DataTable with no columns and no rows, without querying the
        /// database.
        /// </summary>
        public System.Data.DataTable LoadProcessedForBonusDue(BO.FilterBy obj, Lorrerex.DbUtil.DbConnect dbconn)
        {
            System.Data.DataTable dtEmp = new System.Data.DataTable();
            string TypeSelection = string.Empty;
            // TypeSelection goes between the quotes of IN ('...'), so its inner ',' separators
            // produce a list of quoted codes: two for HR, six for ME, three for SE, and one each
            // for IC and ML.
            if (obj.EmploymentType == "HR") TypeSelection = "HRRT','HRCO";
            else if (obj.EmploymentType == "ME") TypeSelection = "MRRT','MRPE','MRPO','HRFM','HRGE','MRGE";
            else if (obj.EmploymentType == "SE") TypeSelection = "SAEE','SATM','SAGA";
            else if (obj.EmploymentType == "IC") TypeSelection = "HRIC";
            else if (obj.EmploymentType == "ML") TypeSelection = "MRRT";
            else return dtEmp;
            // IS_RETENTION_BONU is selected as an empty literal so that each row has a column to
            // set later. The DEPARTMENT condition is added only when obj.Department is not "ALL",
            // but the DEPARTMENT parameter is always passed.
            string BonusDueQry = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_TYPE,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.OCCUPATION_CODE,HIRED_DATE,WORKGROUP,'' IS_RETENTION_BONU,\r\n (SELECT COUNT(EMP_CODE) FROM YTDEMPL P \r\n WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE= @CYCLE \r\n AND P.PERIOD=@PERIOD) AS GENERATEDB4,EMPLOYEE.EMP_NAME \r\n FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=@BATCH_GROUP AND EMPLOYEE.EMP_TYPE IN ('" + TypeSelection + "')"
                          + (obj.Department != "ALL" ? " AND EMPLOYEE.DEPARTMENT_CODE=@DEPARTMENT " : "") + obj.Query.XQuery + obj.Query.UQuery + obj.Query.WQuery;
            // TempSQL uses the same filters to select MRRT employees whose OCCUPATION_CODE is
            // 'M-TITE'. It runs only for HR.
            string TempSQL = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_TYPE,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.OCCUPATION_CODE,HIRED_DATE,WORKGROUP,'' IS_RETENTION_BONU,\r\n (SELECT COUNT(EMP_CODE) FROM YTDEMPL P \r\n WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE= @CYCLE \r\n AND P.PERIOD=@PERIOD) AS GENERATEDB4,EMPLOYEE.EMP_NAME \r\n FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=@BATCH_GROUP AND EMPLOYEE.EMP_TYPE IN ('MRRT')\r\n AND EMPLOYEE.OCCUPATION_CODE ='M-TITE'" + (obj.Department != "ALL" ? " AND EMPLOYEE.DEPARTMENT_CODE=@DEPARTMENT " : "") + obj.Query.XQuery + obj.Query.UQuery + obj.Query.WQuery;

            try
            {
                BonusDueQry = BonusDueQry.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax +"PERIOD",obj.Period.Value},
                    {dbconn.ParamSyntax +"CYCLE",obj.Period.sCycle},
                    {dbconn.ParamSyntax +"BATCH_GROUP",obj.BatchGroup},
                    {dbconn.ParamSyntax+ "DEPARTMENT",obj.Department}
                };
                dbconn.FillTable(BonusDueQry, dbconn.dbTrans, dtEmp, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // For HR, the MRRT 'M-TITE' rows are fetched with the same parameter dictionary
                // and merged into the result, alongside the HRRT and HRCO rows.
                if (obj.EmploymentType == "HR")
                {
                    DataTable tempTable = new DataTable();
                    dbconn.FillTable(TempSQL, dbconn.dbTrans, tempTable, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    dtEmp.Merge(tempTable);
                }
                // For ME, rows whose trimmed, upper-cased EMP_TYPE is MRRT and OCCUPATION_CODE is
                // M-TITE are deleted, and AcceptChanges removes them from Rows. The loop applies
                // the same filter once per remaining row, and after the first pass nothing
                // matches. A null EMP_TYPE or OCCUPATION_CODE throws on Trim.
                if (obj.EmploymentType == "ME")
                {
                    for (int i = 0; i < dtEmp.Rows.Count; i++)
                    {
                        var rows = dtEmp.AsEnumerable().Where(r => r.Field<string>("EMP_TYPE").Trim().ToUpper() == "MRRT"
                           && r.Field<string>("OCCUPATION_CODE").Trim().ToUpper() == "M-TITE");
                        foreach (var row in rows.ToList()) row.Delete();
                        dtEmp.AcceptChanges();
                    }
                }

                //-----------------Assign RetentionBonus Yes & No
                List<DataRow> lstRow = new List<DataRow>();
                // The cutoff is December 31 of the current year moved back three months. AddMonths
                // gives September 30, and lastDate is the day after, October 1.
                DateTime currDate = DateTime.Now;
                currDate = new DateTime(currDate.Year, 12, 31);
                currDate = currDate.AddMonths(-3);
                DateTime lastDate = currDate.AddDays(1);
                // Every row starts as "F". Only an MRRT row with WORKGROUP ML and a HIRED_DATE
                // strictly before lastDate becomes "T". For example, hired on September 30 this
                // year gives "T", and hired on October 1 gives "F". Convert.ToDateTime throws on a
                // DBNull HIRED_DATE.
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    string EmpType = dtEmp.Rows[i]["EMP_TYPE"].ToString().Trim();
                    string WorkGroup = dtEmp.Rows[i]["WORKGROUP"].ToString().Trim();
                    DateTime HiredDate = Convert.ToDateTime(dtEmp.Rows[i]["HIRED_DATE"]);
                    dtEmp.Rows[i]["IS_RETENTION_BONU"] = "F";
                    if (EmpType == "MRRT" && WorkGroup == "ML")
                    {
                        if (HiredDate < lastDate)
                        {
                            dtEmp.Rows[i]["IS_RETENTION_BONU"] = "T";
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return dtEmp;
        }

        /// <summary>
        /// Returns the year and month of AWS_DATE from the EMP_PROS row for obj.PROCESS_EMPNO with
        /// type MRRT and workgroup ML, choosing the latest PAY_EFFECTIVE_DATE and, on a tie, the
        /// highest CAREERID. CONVERT style 112 gives yyyymmdd, so VARCHAR(6) keeps only yyyymm.
        /// strFrmPeriod starts as an empty string and stays that way unless ExecuteScalar writes to
        /// it.
        /// </summary>
        public string LoadProrateFromPeriodForRetentionBonus_LORREVEX(BO.FilterBy obj, Lorrerex.DbUtil.DbConnect dbconn)
        {
            string strFrmPeriod = "";
            try
            {
                string sqlFromPeriod = @"
	SELECT TOP 1 CONVERT(VARCHAR(6), AWS_DATE, 112) AS FROMPERIOD	
	FROM EMP_PROS 
	WHERE EMP_NO  = @EMP_NO 
	AND EMPLOYMENT_TYPE = 'MRRT' AND WORKGROUP = 'ML'	
	ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                sqlFromPeriod = sqlFromPeriod.Replace("@", dbconn.ParamSyntax);

                // This is a local dictionary, so the method never sets or clears the class-level
                // param field.
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax +"EMP_NO",obj.PROCESS_EMPNO}
                };

                dbconn.ExecuteScalar(sqlFromPeriod, dbconn.dbTrans, ref strFrmPeriod, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return strFrmPeriod;
        }
        #endregion

        #region FORMLOA
        /// <summary>
        /// Lists employees in the batch group, optionally limited to one department and narrowed by
        /// the appended filters. GENERATEDB4 counts their YTDEMPL rows for obj.Period's value and
        /// cycle. Unlike the bonus query, there is no EMP_TYPE filter.
        /// </summary>
        public System.Data.DataTable LoadProcessedForTerminationLoa(BO.FilterBy obj, Lorrerex.DbUtil.DbConnect dbconn)
        {
            System.Data.DataTable dtEmp = new System.Data.DataTable();
            string procQuery = @"SELECT EMPLOYEE.EMP_NO,
 (SELECT COUNT(EMP_CODE) FROM YTDEMPL P 
 WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE= @CYCLE 
 AND P.PERIOD=@PERIOD) AS GENERATEDB4,EMPLOYEE.EMP_NAME 
 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=@BATCH_GROUP "
            + (obj.Department != "ALL" ? " AND EMPLOYEE.DEPARTMENT_CODE=@DEPARTMENT " : "") + obj.Query.XQuery + obj.Query.UQuery + obj.Query.WQuery;
            try
            {
                procQuery = procQuery.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax +"PERIOD",obj.Period.Value},
                    {dbconn.ParamSyntax +"CYCLE",obj.Period.sCycle},
                    {dbconn.ParamSyntax +"BATCH_GROUP",obj.BatchGroup},
                    {dbconn.ParamSyntax+ "DEPARTMENT",obj.Department}
                };
                dbconn.FillTable(procQuery, dbconn.dbTrans, dtEmp, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return dtEmp;
        }

        #endregion

        #region Update Tax Refund(Indi, Com)

        /// <summary>
        /// Writes TaxStatus unchanged into TAX_REFUND for the employee with EmpNo.
        /// </summary>
        public void UpdateTaxRefund(string EmpNo, string TaxStatus, Lorrerex.DbUtil.DbConnect dbconn)
        {
            string sqlNewEmp = @"UPDATE EMPLOYEE SET TAX_REFUND=@TAX_REFUND WHERE EMP_NO=@EMP_NO";
            sqlNewEmp = sqlNewEmp.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax+ "EMP_NO",EmpNo},
                    {dbconn.ParamSyntax+ "TAX_REFUND",TaxStatus}
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlNewEmp, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region Auto Generate Emp.No

        /// <summary>
        /// Works out the next employee number from the EMPNO_GENERATOR row for CompanyCode.
        /// GENERATENO is trimmed, its length goes to EmpLength, and the number plus one is returned
        /// without padding: "00045" sets EmpLength to 5 and returns "46". With no generator row,
        /// the result is an empty string and EmpLength is unchanged.
        /// </summary>
        public string GetAutoGenerateNumber(string AutogeneratePattern, string CompanyCode, ref string EmpPrefix, ref int EmpLength, Lorrerex.DbUtil.DbConnect dbconn)
        {
            string autoGenerateNumber = "";
            DataTable dt = new DataTable();
            DataTable dtt = new DataTable();
            try
            {

                string sqlGenerator = "SELECT TOP 1 * FROM EMPNO_GENERATOR WHERE COMPANYCODE=@COMPANYCODE";
                sqlGenerator = sqlGenerator.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax+ "COMPANYCODE",CompanyCode}
                };
                dbconn.FillTable(sqlGenerator, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Only pattern "2" reads EMPNOPREFIX from COMPANIES into EmpPrefix, reusing the
                // COMPANYCODE dictionary. For any other pattern, or when no company row exists,
                // EmpPrefix keeps the caller's value.
                if (AutogeneratePattern == "2")
                {
                    string sqlEmpPrefix = "SELECT * FROM COMPANIES WHERE COMPANYCODE=@COMPANYCODE";

                    sqlEmpPrefix = sqlEmpPrefix.Replace("@", dbconn.ParamSyntax);
                    dbconn.FillTable(sqlEmpPrefix, dbconn.dbTrans, dtt, param);

                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    if (dtt != null && dtt.Rows.Count > 0)
                    {
                        EmpPrefix = dtt.Rows[0]["EMPNOPREFIX"].ToString();
                    }
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    string GenerateNumber = dt.Rows[0]["GENERATENO"].ToString().Trim();
                    EmpLength = GenerateNumber.Length;
                    // Convert.ToInt32 throws on a GENERATENO that is not numeric or is outside
                    // Int32 range, and the catch rethrows it. This method only reads GENERATENO
                    // and never writes it back.
                    autoGenerateNumber = (Convert.ToInt32(GenerateNumber) + 1).ToString();
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }

            return autoGenerateNumber;
        }
        #endregion
    }
}
