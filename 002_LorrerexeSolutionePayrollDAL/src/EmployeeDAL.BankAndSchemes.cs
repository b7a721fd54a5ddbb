/*
 * Reads and writes employee-level payroll settings, mostly on the EMPLOYEE table and once on
 * EMP_BNK. The fields cover bank and employer-bank data, employment terms and dates, leave and
 * benefit schemes and fund fields, and the file also fetches employee sets for general-ledger
 * reports through stored procedures. The SQL-text methods all follow one path: write the SQL with
 * @-prefixed names, swap '@' for dbconn.ParamSyntax, fill the shared param field with matching
 * keys, run the statement inside dbconn.dbTrans, and turn a non-empty dbconn.ErrMsg into an
 * exception. Because param is a single field of the class that each call reassigns, calls on one
 * instance must not overlap. Committing or rolling back is left to the caller, except in
 * LoadDataForCasualPay, which rolls back on failure.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Writes the bank id, branch code and account number from a Bank object onto every
        /// EMPLOYEE row whose EMP_NO equals obj.Employee.No; the reference number is written only
        /// for a default bank.
        /// </summary>
        public void UpdateEmpBankByBank(Bank obj, DbConnect dbconn)
        {
            string strSQL = @"
 UPDATE EMPLOYEE
 SET  [BANK_ID] = @BANK_ID,
      [BANK_BRANCH_CODE] = @BANK_BRANCH_CODE,
      [BANK_AC_NO] = @BANK_AC_NO";

            // REFERENCE_NO joins the SET list only when Is_Default is exactly "T", compared
            // case-sensitively. It must be appended before the WHERE clause below, because text
            // added after WHERE would not be part of the assignments. For any other value the
            // column keeps its stored value.
            if (obj.Is_Default == "T")
                strSQL += "\r\n      ,[REFERENCE_NO] = @REFERENCE_NO ";

            strSQL += "\r\n WHERE  EMP_NO = @EMP_NO ";


            // Every '@' in the finished text becomes the provider's parameter prefix, including
            // the one in @REFERENCE_NO when it was appended, so this must run after the string is
            // complete. The dictionary keys are built with the same prefix so the names line up.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            // The REFERENCE_NO entry is supplied even when the statement does not mention it.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "BANK_ID", obj.Bank_ID },
                { dbconn.ParamSyntax + "BANK_BRANCH_CODE", obj.Bank_Branch },
                { dbconn.ParamSyntax + "BANK_AC_NO", obj.Bank_Ac_No },
                { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No },
                { dbconn.ParamSyntax + "REFERENCE_NO", obj.Reference_no }
            };

            try
            {
                // dbconn reports a failure through ErrMsg, so the check below turns a non-empty
                // message into an exception the caller can see.
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                // The error is rethrown with nothing rolled back here, so the caller decides how
                // to end the transaction.
                throw ex;
            }
            finally
            {
                // The shared field is cleared after every call, whether it succeeds or fails, so
                // the next method on this instance starts without stale parameters.
                param = null;
            }
        }

        /// <summary>
        /// Sets only ER_BANK_CODE for the employee obj.EMP_NO; the string overload below writes the
        /// resident status as well.
        /// </summary>
        public void UpdateEmployerBankByEmpNo(EmployerBankSetup obj, DbConnect dbconn)
        {

            string strSQL = @"
 UPDATE EMPLOYEE
 SET  [ER_BANK_CODE] = @ER_BANK_CODE
 WHERE  EMP_NO = @EMP_NO ";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ER_BANK_CODE", obj.ER_BANK_CODE },
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// This overload takes raw values and writes ER_BANK_CODE and BANKRESIDENTSTATUS together
        /// in one statement for EmpNo.
        /// </summary>
        public void UpdateEmployerBankByEmpNo(string ErBankCode, string ResidentStatus, string EmpNo, DbConnect dbconn)
        {
            string strSQL = @"
 UPDATE EMPLOYEE
 SET  [ER_BANK_CODE] = @ER_BANK_CODE,BANKRESIDENTSTATUS =@BANKRESIDENTSTATUS 
 WHERE  EMP_NO = @EMP_NO ";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ER_BANK_CODE", ErBankCode },
                { dbconn.ParamSyntax + "BANKRESIDENTSTATUS", ResidentStatus },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        }


        /// <summary>
        /// Updates EMP_BNK, not EMPLOYEE. Every EMP_BNK row of employee obj.No gets
        /// obj.Employment.Curr_code, so an employee with several bank rows has the same currency
        /// set on all of them.
        /// </summary>
        public void UpdateEMPBNKCurrencyCode(Employee obj, DbConnect dbconn)
        {

            string strSQL = @"
 UPDATE EMP_BNK
 SET [CURR_CODE] = @CURR_CODE
 WHERE EMP_NO = @EMP_NO";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CURR_CODE", obj.Employment.Curr_code },
                { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// Returns the employee's trimmed ER_BANK_CODE and COMPANY_CODE, plus BANKRESIDENTSTATUS
        /// when Country is exactly "MALAYSIA". The match is case-sensitive, so "Malaysia" leaves
        /// that column out.
        /// </summary>
        public DataTable GetEmployerBankCodeByEmpNo(EmployerBankSetup obj, string Country, DbConnect dbconn)
        {
            DataTable _dt = new DataTable();

            // RTRIM with an alias keeps the column names ER_BANK_CODE and COMPANY_CODE while
            // dropping trailing spaces, so 'B01   ' comes back as 'B01'.
            string strSQL = "SELECT RTRIM(ER_BANK_CODE)ER_BANK_CODE,RTRIM(COMPANY_CODE)COMPANY_CODE " +
                (Country == "MALAYSIA" ? ",BANKRESIDENTSTATUS" : "") + " FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
            };
            // Replacing after param is built is harmless, because the keys already use ParamSyntax
            // directly and only the SQL text needs the swap.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, _dt, param);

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

            return _dt;
        }

        /// <summary>
        /// Copies employment terms from an Employee onto its EMPLOYEE row and stamps
        /// LASTUPDATEDATE. The three date columns use DateTime.MinValue to mean "no date".
        /// </summary>
        public void UpdateEmployeeByEmployment(Employee obj, DbConnect dbconn)
        {
            string strSQL = @"
 UPDATE EMPLOYEE
 SET  [PROBATION_PRD] = @PROBATION_PRD,NOTICE_BY=@NOTICE_BY,NOTICE_PRD=@NOTICE_PRD,
      [NS_SERVICE] = @NS_SERVICE,
      [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE,
      [RETIRE_AGE] = @RETIRE_AGE,
      [IC_CHECK_NO] = @IC_CHECK_NO,
      [TERMINATION_STATUS] = @TERMINATION_STATUS,
      [FCURR_CODE] = @FCURR_CODE,
      [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
      [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE,
      [LASTUPDATEDATE] = @LASTUPDATEDATE
 WHERE  EMP_NO = @EMP_NO ";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PROBATION_PRD", obj.Probation_period },
                { dbconn.ParamSyntax + "NOTICE_BY", obj.Notice_by },
                { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period },
                { dbconn.ParamSyntax + "NS_SERVICE", obj.Employment.Nss_status },
                { dbconn.ParamSyntax + "RETIRE_AGE", obj.Retired_age },
                { dbconn.ParamSyntax + "IC_CHECK_NO", obj.Ic_check_no },
                { dbconn.ParamSyntax + "TERMINATION_STATUS", obj.Employment.Employment_status },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.Employment.FcurrCode.Value },
                { dbconn.ParamSyntax + "LASTUPDATEDATE", obj.Employment.LastUpdateDate },
                { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };

            // DateTime.MinValue is treated as unset and stored as NULL, so a cleared date empties
            // the column instead of writing the minimum date. Each date key is added exactly once,
            // after the initializer, which matters because Dictionary.Add throws on a duplicate
            // key.
            if (obj.Retired_age_date == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", obj.Retired_age_date);
            }
            if (obj.Confirm_due_date == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", obj.Confirm_due_date);
            }
            if (obj.Confirm_on_date == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", obj.Confirm_on_date);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// Restores five EMPLOYEE columns for one employee from its most recent remaining EMPLOYMT
        /// record, where "most recent" means the highest ID.
        /// </summary>
        public void UpdateEmployeeByEmploymentDelete(string empNo, DbConnect dbconn)
        {
            // ROW_NUMBER restarts at 1 for each EMP_NO and orders by ID descending, so RN = 1
            // marks the highest ID. For example, records with IDs 7, 12 and 15 get RN 3, 2 and 1,
            // and the copied values come from ID 15. The leading semicolon ends any earlier
            // statement, which a WITH clause needs. If the employee has no EMPLOYMT rows, the join
            // matches nothing and EMPLOYEE is left as it was.
            string strSQL = @"
 	;WITH CTE AS		
 	(		
 	SELECT ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY ID DESC ) RN, EMP_NO, ID , CONFIRM_ON_DATE, CONFIRM_DUE_DATE, PROBATION_PRD, IC_CHECK_NO, LASTUPDATEDATE		
 	FROM EMPLOYMT 		
 	)		
 	UPDATE EE		
 	SET 		
 		EE.CONFIRM_ON_DATE = ELY.CONFIRM_ON_DATE,	
 		EE.CONFIRM_DUE_DATE = ELY.CONFIRM_DUE_DATE,	
 		EE.PROBATION_PRD = ELY.PROBATION_PRD,	
 		EE.IC_CHECK_NO = ELY.IC_CHECK_NO,	
 		EE.LASTUPDATEDATE = ELY.LASTUPDATEDATE	
 	FROM CTE AS ELY		
 	INNER JOIN EMPLOYEE AS EE		
 	ON EE.EMP_NO = ELY.EMP_NO 		
 	WHERE ELY.RN = 1 		
 	AND EE.EMP_NO = @EMP_NO		";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", empNo }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// Reads the semi-monthly flag, pay type, worker type, and the section, company and
        /// department codes of one employee into a DataTable.
        /// </summary>
        public DataTable LoadDataForCasualPay(Employee obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = " SELECT IS_SEMI_MTH,PAY_TYPE,WORKER_TYPE,SECTION_CODE,COMPANY_CODE,DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                // Unlike the other methods here, a failure rolls back dbconn's transaction before
                // rethrowing, so any pending work the caller did in that transaction is discarded
                // as well.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Writes the voluntary-fund, category, service, location and branch fields of an Employee
        /// to its EMPLOYEE row. INC_DATE follows the same rule as the other dates in this class:
        /// MinValue is stored as NULL.
        /// </summary>
        public void UpdateEmpMiscEmployeeData(Employee obj, DbConnect dbconn)
        {
            string strSQL = @" UPDATE EMPLOYEE 
 SET    [VOLNTRY_DESC] = @VOLNTRY_DESC, 
        [ER_VOLNTRY_FUND] = @ER_VOLNTRY_FUND, 
        [EE_VOLNTRY_FUND] = @EE_VOLNTRY_FUND, 
        [CATEGORY] = @CATEGORY, 
        [NK_NO] = @NK_NO,  
        [FUND_CLASS] = @FUND_CLASS,  
        [IS_SOCSO_OLD] = @IS_SOCSO_OLD,  
        [SERVICE_CODE] = @SERVICE_CODE,  
        [SVS_PERIOD] = @SVS_PERIOD,  
        [SVS_PERCENT] = @SVS_PERCENT,  
        [CVP_SCHEME] = @CVP_SCHEME,  
        [CORPID] = @CORPID,  
        [SERVICE_POINT] = @SERVICE_POINT,  
        [POINT_AMT] = @POINT_AMT,  
        [INC_DATE] = @INC_DATE, 
        [TOTAL_SERVAMT] = @TOTAL_SERVAMT,  
        [LOCATION_CODE] = @LOCATION_CODE, 
        [BRANCH_CODE]=@BRANCH_CODE 
  WHERE  [EMP_NO] = @EMP_NO  ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "VOLNTRY_DESC", obj.VOLNTRY_DESC },
                { dbconn.ParamSyntax + "ER_VOLNTRY_FUND", obj.ER_VOLNTRY_FUND },

                { dbconn.ParamSyntax + "EE_VOLNTRY_FUND", obj.EE_VOLNTRY_FUND },
                { dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY },
                { dbconn.ParamSyntax + "NK_NO", obj.Nk_no },

                { dbconn.ParamSyntax + "FUND_CLASS", obj.Fund_class },
                { dbconn.ParamSyntax + "IS_SOCSO_OLD", obj.IS_SOCSO_OLD },
                { dbconn.ParamSyntax + "SERVICE_CODE", obj.SERVICE_CODE },

                { dbconn.ParamSyntax + "SVS_PERIOD", obj.SVS_PERIOD },
                { dbconn.ParamSyntax + "SVS_PERCENT", obj.SVS_PERCENT },
                { dbconn.ParamSyntax + "CVP_SCHEME", obj.CVP_SCHEME },

                { dbconn.ParamSyntax + "CORPID", obj.CORPID },
                { dbconn.ParamSyntax + "SERVICE_POINT", obj.SERVICE_POINT },
                { dbconn.ParamSyntax + "POINT_AMT", obj.POINT_AMT },

                { dbconn.ParamSyntax + "TOTAL_SERVAMT", obj.TOTAL_SERVAMT },
                { dbconn.ParamSyntax + "LOCATION_CODE", obj.LocationCode.Value },
                { dbconn.ParamSyntax + "BRANCH_CODE", obj.Branch.Value },

                { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };

            if (obj.INC_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "INC_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "INC_DATE", obj.INC_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// Returns the employees for a general-ledger report by calling a stored procedure chosen
        /// from reportUtil.GLID and, for some codes, ReportName or ReportType. GLID is upper-cased
        /// before each comparison, so its case is ignored. Unlike the SQL-text methods, no
        /// transaction is passed here and param is not cleared afterwards.
        /// </summary>
        public DataTable getGL_Employee(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn)
        {
            DataTable dtEmployee = new DataTable();

            // Base parameters shared by every procedure. FROMTOSQL carries reportUtil.EmpNo, and
            // XQUERY and UQUERY carry the query text from the Query object.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "FROMTOSQL", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "Cycle", cycle.sCycle },
                { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                { dbconn.ParamSyntax + "DEPARTMENT", reportUtil.DepFrom }
            };

            // This chain only shapes the parameters; the procedure is picked in the separate chain
            // below. The job-grade, category and section cases add a parameter here but have no
            // procedure of their own, so they reach the generic GL_FULLTIME_SELECT_EMPLOYEE with
            // that extra parameter included. ReportType is compared case-sensitively.
            if (reportUtil.GLID.ToUpper() == "ITSO")
                param.Add(dbconn.ParamSyntax + "JOBGRADE", reportUtil.JobGrade);
            else if (reportUtil.GLID.ToUpper() == "APBS")
                param.Add(dbconn.ParamSyntax + "CATEGORY", reportUtil.Category);
            else if (reportUtil.GLID.ToUpper() == "SMIT" && (reportUtil.ReportType == "SMITSMY" || reportUtil.ReportType == "SMITSEC"))
                param.Add(dbconn.ParamSyntax + "SECTION", reportUtil.SECFROMTO);
            else if (reportUtil.GLID.ToUpper() == "SMIT" && (reportUtil.ReportType == "Total" || reportUtil.ReportType == "CostCentre" || reportUtil.ReportType == "DIM2" || reportUtil.ReportType == "DetailRpt"))
            {
                // For these report types, the single Period and DEPARTMENT filters are replaced by
                // a period range plus cost-centre and DIM2 ranges. Remove is needed because the
                // initializer already added both keys.
                param.Add(dbconn.ParamSyntax + "ReportType", reportUtil.ReportType);
                param.Add(dbconn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom);
                param.Add(dbconn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo);
                param.Add(dbconn.ParamSyntax + "COSTCENTRE", reportUtil.CSTFROMTO);
                param.Add(dbconn.ParamSyntax + "DIM2", reportUtil.DIVFROMTO);
                param.Remove(dbconn.ParamSyntax + "Period");
                param.Remove(dbconn.ParamSyntax + "DEPARTMENT");
            }
            

            try
            {
                // Order matters here: each branch that also tests ReportName must come before the
                // plain check for the same GLID, or the ANNUACCRU procedure would never be
                // reached. ReportName is upper-cased, so "annuaccru" matches too.
                if (reportUtil.GLID.ToUpper() == "ACCOR" && reportUtil.ReportName.ToUpper() == "ANNUACCRU")
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_ANNUACCRU_ACCOR", dtEmployee, param);
                else if (reportUtil.GLID.ToUpper() == "ACCOR")
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_ACCOR", dtEmployee, param);
                else if (reportUtil.GLID.ToUpper() == "QANTAS" && reportUtil.ReportName.ToUpper() == "ANNUACCRU")
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_ANNUACCRU_QANTAS", dtEmployee, param);
                else if (reportUtil.GLID.ToUpper() == "QANTAS")
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_QANTAS", dtEmployee, param);
                else if (reportUtil.GLID.ToUpper() == "SMIT" && (reportUtil.ReportType == "Total" || reportUtil.ReportType == "CostCentre" || reportUtil.ReportType == "DIM2" || reportUtil.ReportType == "DetailRpt"))
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_SMIT", dtEmployee, param);
                else if (reportUtil.GLID.ToUpper() == "RES")
                {
                    // EMPIN is added just before the call, so only this procedure receives it.
                    param.Add(dbconn.ParamSyntax + "EMPIN", reportUtil.EmpIn);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_RES", dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "MELRARA")
                {
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_MELRARA", dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "DMES")
                {
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_DMES", dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "SCC")
                {
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_SCC", dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "TLM")
                {
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_TLM", dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "QUESS")
                {
                    // No GLID can reach both this branch and the range branch in the first chain,
                    // so PERIODFROM and PERIODTO are never added twice.
                    param.Add(dbconn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom);
                    param.Add(dbconn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_QUESS", dtEmployee, param);
                }
				else if (reportUtil.GLID.ToUpper() == "PANDORA")
                {
                    // WQUERY is added only in the branches that pass it, so the other procedures
                    // never receive it.
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_PANDORA", ref dtEmployee, param);
                }

                else if (reportUtil.GLID.ToUpper() == "KDF")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_KDF", ref dtEmployee, param);
                }

                else if (reportUtil.GLID.ToUpper() == "KOUFU")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_KOUFU", ref dtEmployee, param);
                }

                else if (reportUtil.GLID.ToUpper() == "UCT")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_UCT", ref dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "GEPL")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_GEPL", ref dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "WLE")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_WLE", ref dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "TUAS")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_TUAS", ref dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "PANDUIT")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_PANDUIT", ref dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "AESEN" || reportUtil.GLID.ToUpper() == "AWAC" || reportUtil.GLID.ToUpper() == "TSA_SAP" || reportUtil.GLID.ToUpper() == "TSA_DIS" || reportUtil.GLID.ToUpper() == "DKSH" || reportUtil.GLID.ToUpper() == "TLL" || reportUtil.GLID.ToUpper() == "WICA")
                {
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    // The procedure name is built from the upper-cased GLID. Each of the seven
                    // listed codes, in any case, maps to GL_FULLTIME_SELECT_EMPLOYEE_ followed by
                    // that code in upper case.
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_" + reportUtil.GLID.ToUpper(), ref dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "STRACO")
                {
                    // A ReportType of exactly "PT" selects job grade "PTR"; any other value keeps
                    // "FTR".
                    string strJobGrade = "FTR";
                    if (reportUtil.ReportType == "PT")
                        strJobGrade = "PTR";
                    param.Add(dbconn.ParamSyntax + "JOB_GRADE", strJobGrade);
                    param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_" + reportUtil.GLID.ToUpper(), ref dtEmployee, param);
                }
                else if (reportUtil.GLID.ToUpper() == "SAS")
                {
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_SAS", ref dtEmployee, param);
                }
                else
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE", dtEmployee, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtEmployee;
        }

        /// <summary>
        /// Sets the employee's leave scheme and records the previous one. OLD_LV_SCHEME and
        /// OLD_LVSCHEME both receive the same value, and CHANGE_DATE is set to the effective date.
        /// </summary>
        public void UpdateLeaveScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYEE
 SET    [LEAVE_SCHEME] = @LEAVE_SCHEME,
        [OLD_LV_SCHEME] = @OLD_LV_SCHEME,
        [CHANGE_DATE] = @CHANGE_DATE,
        [OLD_LVSCHEME] = @OLD_LV_SCHEME,
        [LV_EFF_DATE] = @LV_EFF_DATE
 WHERE  [EMP_NO] = @EMP_NO";

            // After the swap, both uses of @OLD_LV_SCHEME become the same prefixed name, so one
            // dictionary entry serves both columns.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME },
                { dbconn.ParamSyntax + "OLD_LV_SCHEME", obj.OLD_LV_SCHEME },        
                { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
            };

            // CHANGE_DATE and LV_EFF_DATE always move together: both are NULL when LV_EFF_DATE is
            // MinValue, and otherwise both equal it.
            if (obj.LV_EFF_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CHANGE_DATE", DBNull.Value);
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CHANGE_DATE", obj.LV_EFF_DATE);
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", obj.LV_EFF_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        }

        /// <summary>
        /// Same as UpdateLeaveScheme, except that CHANGE_DATE is not in the SET list, so its stored
        /// value is kept.
        /// </summary>
        public void UpdateLeaveSchemeNoChangeDate(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYEE
 SET    [LEAVE_SCHEME] = @LEAVE_SCHEME,
        [OLD_LV_SCHEME] = @OLD_LV_SCHEME,
        [OLD_LVSCHEME] = @OLD_LV_SCHEME,
        [LV_EFF_DATE] = @LV_EFF_DATE
 WHERE  [EMP_NO] = @EMP_NO";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME },
                { dbconn.ParamSyntax + "OLD_LV_SCHEME", obj.OLD_LV_SCHEME },
                { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
            };

            if (obj.LV_EFF_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", obj.LV_EFF_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        }

        /// <summary>
        /// Sets the benefit scheme, the previous scheme and the effective date for obj.Employee.No.
        /// A MinValue BF_EFF_DATE is stored as NULL.
        /// </summary>
        public void UpdateBenefitScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYEE
 SET    [BENEFIT_SCHEME] = @BENEFIT_SCHEME,
        [OLD_BF_SCHEME] = @OLD_BF_SCHEME,
        [BF_EFF_DATE] = @BF_EFF_DATE
 WHERE  [EMP_NO] = @EMP_NO";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "BENEFIT_SCHEME", obj.BENEFIT_SCHEME },
                { dbconn.ParamSyntax + "OLD_BF_SCHEME", obj.OLD_BF_SCHEME },
                { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
            };

            if (obj.BF_EFF_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", obj.BF_EFF_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        }

    }
}
