/*
 * Reads and updates employee data: single-row reads and updates keyed by EMP_NO, list queries that
 * derive ages and re-employment dates from DOB, and helpers that copy an email or a derived
 * password value into a caller's DataTable. Statements run through the given DbConnect with its
 * current transaction dbTrans, and after most calls the code checks ErrMsg and raises any
 * non-blank text as an Exception; the stored procedure call instead reports failure by returning
 * null. Many methods keep their parameters in the class-level param field, so that field is state
 * shared by calls on the same instance; the update methods and the old-number lookup set it back
 * to null when they finish. Strings such as QueryAll, Query, XQuery and UQuery are appended as raw
 * SQL after an existing WHERE condition, so they must be empty or begin with a connector such as
 * AND. Lists of employee numbers go through BuildEmpNoInList, which turns them into one named
 * parameter each.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Returns at most one row with TENURE_SERV and EMPLOYMENT_STATUS from the newest EMPLOYMT
        /// record of one employee. Newest means the latest EFFECTIVE_DATE, and when several records
        /// share that date the one with the highest ID wins. An employee with no EMPLOYMT records
        /// gives no row.
        /// </summary>
        public DataTable GetEmploymentDataforAuditCheckingForKnow(string EmpNo, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            string query = @"SELECT TOP 1 TENURE_SERV,EMPLOYMENT_STATUS 
 FROM EMPLOYMT
 WHERE EMP_NO = @EMP_NO 
 ORDER BY EFFECTIVE_DATE DESC, ID DESC ";
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(query, dbconn.dbTrans, ref result, param);
            // DbConnect reports failure through ErrMsg rather than by throwing, so the check must
            // come right after the call; any non-blank text becomes a plain Exception carrying
            // that message.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Writes the hire dates, confirmation dates, probation period and employer CPF reference
        /// of one employee in a single UPDATE keyed by EMP_NO; if no row has that number, nothing
        /// changes.
        /// </summary>
        public void UpdateEmployeeFromCareerApi(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET [HIRED_DATE] = @HIRED_DATE, [ORI_HIRED_DATE] = @ORI_HIRED_DATE, CONFIRM_ON_DATE=@CONFIRM_ON_DATE, CONFIRM_DUE_DATE=@CONFIRM_DUE_DATE, PROBATION_PRD=@PROBATION_PRD, EMPLOYER_CPF_REF=@EMPLOYER_CPF_REF
  WHERE  [EMP_NO] = @EMP_NO ";
            // Rewrites each @ marker to the provider's parameter prefix. The dictionary keys below
            // are built with the same prefix, so the names in the text and in the dictionary line
            // up. When ParamSyntax is itself "@", the text is unchanged.
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "HIRED_DATE", employee.Hireddate },
                { dbconn.ParamSyntax + "ORI_HIRED_DATE", employee.OriginalHireddate },
                { dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.Employer_cpf_ref },
                { dbconn.ParamSyntax + "EMP_NO", employee.No },
                { dbconn.ParamSyntax + "PROBATION_PRD", employee.Probation_period },
            };
            // DateTime.MinValue is treated as "no date" and sent as DBNull, so the column becomes
            // NULL instead of holding the minimum date. The due date below follows the same rule,
            // independently of this one.
            if (employee.Confirm_on_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.Confirm_on_date);

            if(employee.Confirm_due_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.Confirm_due_date);            

            try
            {                  
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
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
                // Clears the class-level param field whether the update succeeded or threw.
                param = null;
            }
        }
        /// <summary>
        /// Narrow form of the update above that touches only HIRED_DATE and ORI_HIRED_DATE and
        /// leaves the confirmation, probation and CPF reference columns as they were.
        /// </summary>
        public void UpdateEmployeeHiredDateFromCareerApi(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET [HIRED_DATE] = @HIRED_DATE, [ORI_HIRED_DATE] = @ORI_HIRED_DATE
  WHERE  [EMP_NO] = @EMP_NO ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "HIRED_DATE", employee.Hireddate },
                { dbconn.ParamSyntax + "ORI_HIRED_DATE", employee.OriginalHireddate },
                { dbconn.ParamSyntax + "EMP_NO", employee.No },
            };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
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
        /// Updates only EMPLOYER_CPF_REF for the row keyed by employee.No.
        /// </summary>
        public void UpdateEmployerCpfRef(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET EMPLOYER_CPF_REF=@EMPLOYER_CPF_REF
  WHERE  [EMP_NO] = @EMP_NO ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", employee.No },
                { dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.Employer_cpf_ref },
            };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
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
        /// Updates the confirmation dates and the probation period, using the same rule that turns
        /// MinValue into NULL as the combined update.
        /// </summary>
        public void UpdateConfirmOnDue(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET CONFIRM_ON_DATE=@CONFIRM_ON_DATE, CONFIRM_DUE_DATE=@CONFIRM_DUE_DATE, PROBATION_PRD=@PROBATION_PRD
  WHERE  [EMP_NO] = @EMP_NO ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", employee.No },
                { dbconn.ParamSyntax + "PROBATION_PRD", employee.Probation_period },
            };
            if (employee.Confirm_on_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.Confirm_on_date);

            if (employee.Confirm_due_date == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.Confirm_due_date);

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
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
        /// Writes one employee's organisational codes in one statement. The single COMPANY_CODE
        /// parameter fills both the COMPANY_CODE and the COMPANYCODE columns, so the two are equal
        /// after this call. employee.JobGrade must not be null, because its CODE is read while the
        /// dictionary is built.
        /// </summary>
        public void UpdateEmployeeCodeFromCareerApiUpdate(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET COMPANY_CODE = @COMPANY_CODE, COMPANYCODE = @COMPANY_CODE, COST_CENTRE_CODE = @COST_CENTRE_CODE,DEPARTMENT_CODE = @DEPARTMENT_CODE, CATEGORY_CODE = @CATEGORY_CODE
 ,OCCUPATION_CODE = @OCCUPATION_CODE, SECTION_CODE = @SECTION_CODE, CLASSIFICATION_CODE = @CLASSIFICATION_CODE, GRADE = @GRADE, JOB_GRADE_CODE = @JOB_GRADE_CODE, DIVISION_CODE = @DIVISION_CODE
  WHERE  [EMP_NO] = @EMP_NO ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", employee.No },
                { dbconn.ParamSyntax + "COST_CENTRE_CODE", employee.COST_CENTRE_CODE },
                { dbconn.ParamSyntax + "DEPARTMENT_CODE", employee.DEPARTMENT_CODE },
                { dbconn.ParamSyntax + "OCCUPATION_CODE", employee.OCCUPATION_CODE },
                { dbconn.ParamSyntax + "SECTION_CODE", employee.SECTION_CODE },
                { dbconn.ParamSyntax + "CLASSIFICATION_CODE", employee.CLASSIFICATION_CODE },
                { dbconn.ParamSyntax + "GRADE", employee.GRADE},
                { dbconn.ParamSyntax + "JOB_GRADE_CODE", employee.JobGrade.CODE },
                { dbconn.ParamSyntax + "DIVISION_CODE", employee.DIVISION_CODE },
                { dbconn.ParamSyntax + "COMPANY_CODE", employee.COMPANY_CODE },
                { dbconn.ParamSyntax + "CATEGORY_CODE", employee.CATEGORY_CODE },
            };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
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
        /// Returns the EMPLOYER_CPF_REF column for one EMP_NO; an unknown number gives no row.
        /// </summary>
        public DataTable GetEmployerCpf(string EmpNo, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            string query = @"SELECT EMPLOYER_CPF_REF 
 FROM EMPLOYEE
 WHERE EMP_NO = @EMP_NO ";
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(query, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Computes a whole-year age and a month count at the given end date for each employee
        /// whose DOB plus 63 years falls on or before six months after that date, narrowed further
        /// by QueryAll.
        /// </summary>
        public DataTable calcuateAgeByLoginPeriod(string DueDate, string QueryAll, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            // DueDate is parsed with Convert.ToDateTime under the current culture; text it cannot
            // parse throws FormatException before any query runs.
            DateTime DDate = Convert.ToDateTime(DueDate);
            // AgeYears takes the count of year boundaries and subtracts one when the end month
            // comes before the birth month. AgeMonths counts the months from the birth month
            // through the end month, inclusive. Example: birth month 3, end month 7 and 40
            // boundaries give 40 and 7-3+1 = 5; birth month 10, end month 4 and 41 boundaries give
            // 40 and 4+(12-10)+1 = 7. Days within a month are never compared.
            string query2 = @"SELECT EMP_NO, 
 CASE 
 WHEN MONTH(@LoginEndDate) >= MONTH(DOB) 
 THEN DATEDIFF(YEAR, DOB, @LoginEndDate) 
 ELSE DATEDIFF(YEAR, DOB, @LoginEndDate) -1 
 END AS AgeYears, 
 CASE 
 WHEN MONTH(@LoginEndDate) >= MONTH(DOB) 
 THEN(MONTH(@LoginEndDate) - MONTH(DOB) + 1) 
 ELSE(MONTH(@LoginEndDate) + (12 - MONTH(DOB)) + 1) 
 END AS AgeMonths 
 FROM Employee WHERE DATEADD(YEAR, 63, DOB) <= DATEADD(MONTH, 6,  @LoginEndDate) AND EMP_NO<> '' " + QueryAll + @"";
            // Only LoginEndDate is bound; the query text uses it several times under that one
            // name.
            Dictionary<string, object> param2 = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LoginEndDate", DDate }
            };
            dbconn.FillTable(query2, dbconn.dbTrans, ref result, param2);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Lists employees in the same age window as the age query above who have no re-employment
        /// date, or one earlier than the end date, with two dates derived per row. AGE and
        /// PAY_CYCLE come back as empty strings.
        /// </summary>
        public DataTable LorrevexReemploymentDueList(string DueDate, string QueryAll, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            DateTime DDate = Convert.ToDateTime(DueDate);
            // DUE_MEDICAL_CHECK moves DOB into the end date's year, goes back six months, then one
            // day. RE_EMPLOY_RENEWAL takes that same anniversary minus six months (without the
            // one-day step), moves it into the end date's year, and adds six months back. Example:
            // birth month 9, day 15, and an end date in year Y give a due date of month 3, day 14
            // of Y; the midpoint is month 3, day 15 of Y and stays in Y, so the renewal is month
            // 9, day 15 of Y.
            string query2 = @"SELECT EMP_NO, EMP_NAME, NEW_IC, MOBILE_PHONE, SECTION_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE, CATEGORY_CODE, OCCUPATION_CODE, 
 HIRED_DATE, TERMINATION_DATE, DOB,'' AGE, SEX, GRADE, '' AS PAY_CYCLE, 
 DATEADD(DAY, -1, DATEADD(MONTH, -6, DATEADD(YEAR, DATEDIFF(YEAR, DOB, @LoginEndDate), DOB))) AS DUE_MEDICAL_CHECK, 
 DATEADD(MONTH, 6, DATEADD(YEAR, DATEDIFF(YEAR, DATEADD(MONTH, -6, DATEADD(YEAR, DATEDIFF(YEAR, DOB, @LoginEndDate), DOB)), @LoginEndDate), DATEADD(MONTH, -6, DATEADD(YEAR, DATEDIFF(YEAR, DOB, @LoginEndDate), DOB)))) AS RE_EMPLOY_RENEWAL 
 FROM EMPLOYEE WHERE DATEADD(YEAR, 63, DOB) <= DATEADD(MONTH, 6,  @LoginEndDate) 
 AND (DATE_RE_EMPLOYMENT < @LoginEndDate OR ISNULL(DATE_RE_EMPLOYMENT,'') ='')
 AND EMP_NO<> '' " + QueryAll + @"";
            Dictionary<string, object> param2 = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LoginEndDate", DDate }
            };
            dbconn.FillTable(query2, dbconn.dbTrans, ref result, param2);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Uses the same columns and age window as the due list, plus the medical checkup fields,
        /// and is limited to employees with a medical checkup date. FromDate is the reference date
        /// for the window and for both derived dates.
        /// </summary>
        public DataTable LorrevexReemploymentCompletionList(string FromDate, string ToDate, string QueryAll, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            DateTime LoginFromDate = Convert.ToDateTime(FromDate);
            string query2 = @"  SELECT EMP_NO, EMP_NAME, NEW_IC, MOBILE_PHONE, SECTION_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE, CATEGORY_CODE, OCCUPATION_CODE, 
 HIRED_DATE, TERMINATION_DATE, DOB,'' AGE, SEX, GRADE, '' AS PAY_CYCLE, MED_CHECKUP_DATE, 
 CASE WHEN MED_STATUS = '1' THEN 'Employee is fit for employment' 
 WHEN MED_STATUS = '2' THEN 'Employee is fit with restrictions' 
 WHEN MED_STATUS = '3' THEN 'Employee is unfit for employment' 
 ELSE '' END MED_STATUS, 
 DATE_RE_EMPLOYMENT, 
 DATEADD(DAY, -1, DATEADD(MONTH, -6, DATEADD(YEAR, DATEDIFF(YEAR, DOB, @LoginFromDate), DOB))) AS DUE_MEDICAL_CHECK, 
 DATEADD(MONTH, 6, DATEADD(YEAR, DATEDIFF(YEAR, DATEADD(MONTH, -6, DATEADD(YEAR, DATEDIFF(YEAR, DOB, @LoginFromDate), DOB)), @LoginFromDate), DATEADD(MONTH, -6, DATEADD(YEAR, DATEDIFF(YEAR, DOB, @LoginFromDate), DOB)))) AS RE_EMPLOY_RENEWAL 
 FROM EMPLOYEE WHERE DATEADD(YEAR, 63, DOB) <= DATEADD(MONTH, 6, @LoginFromDate) 
 AND ISNULL(MED_CHECKUP_DATE,'') <> '' AND EMP_NO<> '' " + QueryAll + @"";
            Dictionary<string, object> param2 = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LoginFromDate", LoginFromDate }
            };
            dbconn.FillTable(query2, dbconn.dbTrans, ref result, param2);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Returns SECTION_CODE, DEPARTMENT_CODE and EMP_NO for the employees named in EmpAll,
        /// given in the "','"-separated form that BuildEmpNoInList reads.
        /// </summary>
        public DataTable GetSectionCode(string EmpAll, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            Dictionary<string, object> param2 = new Dictionary<string, object>();
            // BuildEmpNoInList fills param2 while the query text is being built, so param2 must
            // exist before this line and is then passed to FillTable with all the list parameters
            // already inside.
            string query = @"SELECT SECTION_CODE,DEPARTMENT_CODE,EMP_NO FROM EMPLOYEE WHERE EMP_NO IN (" + BuildEmpNoInList(EmpAll, "EMP_NO", dbconn, param2) + @")";
            dbconn.FillTable(query, dbconn.dbTrans, ref result, param2);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Returns the same three columns for every employee with a non-empty EMP_NO that also
        /// passes the raw QueryAll filter; this FillTable call passes no parameters.
        /// </summary>
        public DataTable GetSectionCodeAll(string QueryAll, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            string query = @"SELECT EMPLOYEE.SECTION_CODE,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>''" + QueryAll + @"";
            dbconn.FillTable(query, dbconn.dbTrans, ref result);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Deletes the COSTCTR rows of the listed employee codes for one period. The list
        /// parameters use the EMPCODE prefix, so their names cannot clash with Period in the same
        /// dictionary.
        /// </summary>
        public void DeleteAllCostCenter(string EmpNos, string Period, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            Dictionary<string, object> param2 = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Period", Period }
            };
            string query = @"DELETE FROM COSTCTR WHERE EMPCODE IN (" + BuildEmpNoInList(EmpNos, "EMPCODE", dbconn, param2) + @") AND PERIOD=@Period";
            dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param2);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        /// <summary>
        /// Sets EMAIL_AC_NO in each dtemp row to the PersonalEmail of that employee's default
        /// address, or to an empty string when none is found. The caller's table must already have
        /// an EMAIL_AC_NO column; it is changed in place and also returned. An empty dtemp skips
        /// the query.
        /// </summary>
        public DataTable ReplacePersonalEmail(DataTable dtemp, string Query, DbConnect dbconn)
        {
            if (dtemp.Rows.Count > 0)
            {
                DataTable result = new DataTable();                

                // GROUP BY collapses repeated employee and email pairs, and RTRIM on EMP_NO lets
                // the trimmed key below match. If an employee has several distinct emails, the
                // first matching row is used.
                string query = @"SELECT RTRIM(Addresses.EMP_NO)EMP_NO,PersonalEmail 
 FROM Addresses, EMPLOYEE 
 WHERE 
 EMPLOYEE.EMP_NO = Addresses.EMP_NO 
 AND ISDEFAULT = 'T' AND PersonalEmail<> '' 
 AND Addresses.EMP_NO <> '' " + Query + @"
 GROUP BY Addresses.EMP_NO,PersonalEmail";
                dbconn.FillTable(query, dbconn.dbTrans, result);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // When the lookup returns no rows at all, dtemp rows keep their existing
                // EMAIL_AC_NO values instead of being blanked.
                if (result != null && result.Rows.Count > 0)
                {
                    foreach (DataRow DR in dtemp.Rows)
                    {
                        string EmpNo = string.Empty;
                        // The key column is chosen per table: CODE if present, otherwise EMP_NO,
                        // otherwise EMPCODE. A table with none of the three throws
                        // ArgumentException on the EMPCODE read.
                        if (dtemp.Columns.Contains("CODE"))
                            EmpNo = DR["CODE"].ToString().Trim();
                        else if (dtemp.Columns.Contains("EMP_NO"))
                            EmpNo = DR["EMP_NO"].ToString().Trim();
                        else
                            EmpNo = DR["EMPCODE"].ToString().Trim();
                        DataRow[] ResultTable = result.Select("EMP_NO = '" + EmpNo + "'");
                        if (ResultTable.Length > 0)
                            DR["EMAIL_AC_NO"] = ResultTable[0]["PersonalEmail"].ToString().Trim();
                        else
                            DR["EMAIL_AC_NO"] = "";
                    }
                }
                // AcceptChanges marks the edited rows as unchanged, so GetChanges or a later
                // adapter update on dtemp will not treat them as modified.
                dtemp.AcceptChanges();
            }
            return dtemp;
        }
        /// <summary>
        /// Sets E_PASS in each dtemp row to the DOB day and month (ddMM) followed by the last four
        /// characters of the trimmed NEW_IC. The table must already have an E_PASS column, and an
        /// empty dtemp skips the query.
        /// </summary>
        public DataTable GetPasswordByDobAndNric(DataTable dtemp, string Query, DbConnect dbconn)
        {
            if (dtemp.Rows.Count > 0)
            {
                DataTable result = new DataTable();

                string query = @"SELECT EMP_NO, COALESCE(FORMAT(DOB, 'ddMM'), '') + COALESCE(RIGHT(RTRIM(NEW_IC), 4), '') AS Password FROM EMPLOYEE WHERE EMP_NO <> '' " + Query + @"";
                dbconn.FillTable(query, dbconn.dbTrans, result);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                if (result != null && result.Rows.Count > 0)
                {
                    foreach (DataRow DR in dtemp.Rows)
                    {
                        string EmpNo = string.Empty;
                        // The key column is CODE if present, otherwise EMPCODE; unlike the email
                        // method, there is no EMP_NO fallback.
                        if (dtemp.Columns.Contains("CODE"))
                            EmpNo = DR["CODE"].ToString().Trim();
                        else
                            EmpNo = DR["EMPCODE"].ToString().Trim();
                        DataRow[] ResultTable = result.Select("EMP_NO = '" + EmpNo + "'");
                        if (ResultTable.Length > 0)
                        {
                            // The value is kept only when it is exactly 8 characters, meaning both
                            // four-character parts are present. Example: a NULL DOB leaves at most
                            // the 4 IC characters, and an IC shorter than four characters also
                            // falls short, so E_PASS is set to empty.
                            if (ResultTable[0]["Password"].ToString().Trim().Length != 8)
                                DR["E_PASS"] = "";
                            else
                                DR["E_PASS"] = ResultTable[0]["Password"].ToString().Trim();
                        }
                        else
                            DR["E_PASS"] = "";
                    }
                }
                dtemp.AcceptChanges();
            }
            return dtemp;
        }
        /// <summary>
        /// Returns every EMPTP2 row of one employee in a year whose PERIOD is above the given
        /// terminated period. The caller builds the dictionary, and its keys must be ParamSyntax
        /// plus YEAR, TerminatedPeriod and EMP_NO to match the rewritten placeholders.
        /// </summary>
        public DataTable CheckedResignedEmpTP2(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            string query = @"select * from dbo.EMPTP2 WHERE YEAR = @YEAR AND PERIOD > @TerminatedPeriod AND EMP_NO = @EMP_NO";
            query = query.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(query, dbconn.dbTrans, result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            return result;
        }
        /// <summary>
        /// Reads one employee's name, sex, dates, email, cost centre, occupation and termination
        /// reason by EMP_NO.
        /// </summary>
        public DataTable GetEmployeeDataforAuditCheckingForLap(string EmpNo, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            string query = @"SELECT COMPANYCODE,EMP_NO,FIRSTNAME,SURNAME,SEX,DOB,HIRED_DATE,TERMINATION_DATE,EMAIL_AC_NO,COST_CENTRE_CODE,OCCUPATION_CODE,REASON_TERMINATE_CODE FROM EMPLOYEE
 WHERE EMP_NO = @EMP_NO";
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(query, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Stores employee.OldNo into OLD_EMP_NO for the row keyed by employee.No.
        /// </summary>
        public void UpdateOldEmployeeNo(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET OLD_EMP_NO = @OLD_EMP_NO 
  WHERE  [EMP_NO] = @EMP_NO ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", employee.No },
                { dbconn.ParamSyntax + "OLD_EMP_NO", employee.OldNo },
            };
            try
            {               
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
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
        /// Reads OLD_EMP_NO for employee.No as a single value. encOldEmpNo is passed by reference
        /// for ExecuteScalar to fill, and its initial empty string is what the method returns if
        /// the call leaves it unchanged.
        /// </summary>
        public string GetOldEmpNobyEmpNo(Employee employee, DbConnect dbconn)
        {
            string encOldEmpNo = "";
            string query = @"select OLD_EMP_NO from EMPLOYEE  where EMP_NO=@EmpNo";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", employee.No },
            };
            try
            {
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref encOldEmpNo, param);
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
            return encOldEmpNo;
        }
        /// <summary>
        /// Lists terminated employees whose termination date is at least RETENTION_YEAR years
        /// (taken from the PAYPARA1 row with profile DEFAULT) before the end of the selected
        /// period. When PAYPARA1 has no RETENTION_YEAR column, the method returns the probe table
        /// instead of running the main query.
        /// </summary>
        public DataTable LoadEmployeeForAutoCompleteForRetention(EmployeeSearchParam obj, DbConnect dbconn)
        {           
            Dictionary<string, object> param2 = new Dictionary<string, object>();
            DataTable dtEmp = new DataTable();
            DateTime loginPeriodEndDate;
            // Period.Value is read as four year digits followed by two month digits. Moving to the
            // first day of the next month and stepping back one day gives the period's last day:
            // month 2 of a leap year ends on day 29, and month 12 rolls into month 1 of the next
            // year before stepping back to day 31.
            DateTime fromDate = new DateTime(int.Parse(obj.Period.Value.Substring(0, 4)), int.Parse(obj.Period.Value.Substring(4, 2)), 1);
            fromDate = fromDate.AddMonths(1);
            loginPeriodEndDate = fromDate.AddDays(-1);
            try
            {               
                // Probes sys.columns so that the main query, which reads RETENTION_YEAR, runs only
                // when that column exists.
                string query1 = @" SELECT 1 
 FROM sys.columns 
 WHERE Name = N'RETENTION_YEAR' 
 AND Object_ID = Object_ID(N'PAYPARA1')";
                dbconn.FillTable(query1, dbconn.dbTrans, dtEmp);
                // A null table or one with no rows means the column is absent, and the method
                // returns early.
                if (dtEmp == null || dtEmp.Rows.Count == 0)
                    return dtEmp;
                // A fresh table replaces the probe result, so the probe's single column does not
                // mix into the employee columns.
                dtEmp = new DataTable();
                // SRNO is a zero-based sequence ordered by EMP_NO. Both termination conditions
                // must hold, and with a positive RETENTION_YEAR the second is the stricter one. If
                // no DEFAULT profile row exists, the subquery gives NULL, DATEADD gives NULL, and
                // the comparison drops every row.
                string query2 = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 SRNO, RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP, 
(SELECT RETENTION_YEAR FROM PAYPARA1 WHERE PROFILECODE='DEFAULT') AS RETENTION_YEAR FROM EMPLOYEE
 WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + @"
 AND TERMINATION_DATE <= @loginPeriodEndDate 
 AND TERMINATION_DATE <= DATEADD(YEAR,(SELECT RETENTION_YEAR FROM PAYPARA1 WHERE PROFILECODE='DEFAULT')*-1, @loginPeriodEndDate);";
                query2 = query2.Replace("@", dbconn.ParamSyntax);
                param2 = new Dictionary<string, object>()
                {
                    { dbconn.ParamSyntax + "loginPeriodEndDate", loginPeriodEndDate },
                };
                dbconn.FillTable(query2, dbconn.dbTrans, dtEmp, param2);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param2 = null;
            }
            return dtEmp;
        }
        /// <summary>
        /// Reads HIRED_DATE and OCCUPATION_CODE for one EMP_NO.
        /// </summary>
        public DataTable GetHiredDateAndOccupation(string EmpNo, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            string query = @"SELECT HIRED_DATE,OCCUPATION_CODE FROM EMPLOYEE
 WHERE EMP_NO = @EMP_NO";
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(query, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }
        /// <summary>
        /// Returns the numbers from the given list that exist in EMPLOYEE, so numbers that are not
        /// found are dropped; the order follows the query result, not the input.
        /// </summary>
        public List<string> GetSelectedEmployees(string EmpNo, DbConnect dbconn)
        {
            DataTable result = new DataTable();
            Dictionary<string, object> param2 = new Dictionary<string, object>();
            string query = @"SELECT EMP_NO FROM EMPLOYEE
 WHERE EMP_NO IN (" + BuildEmpNoInList(EmpNo, "EMP_NO", dbconn, param2) + ")";
            dbconn.FillTable(query, dbconn.dbTrans, ref result, param2);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            // Each EMP_NO is trimmed of surrounding spaces before it is returned.
            return result.AsEnumerable().Select(row => row["EMP_NO"].ToString().Trim()).ToList();
        }
        private string BuildEmpNoInList(string empNoList, string prefix, DbConnect dbconn, Dictionary<string, object> parameters)
        {
            string[] items = (empNoList ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                string name = dbconn.ParamSyntax + prefix + "_IN" + i;
                parameters.Add(name, items[i]);
                names.Add(name);
            }
            return string.Join(",", names);
        }
        /// <summary>
        /// Returns EMP_NO for employees whose EMPMISC row has BOOLEAN1 = 'T'; the inner join drops
        /// employees that have no EMPMISC row.
        /// </summary>
        public DataTable GetEmployeeListExcludeFromEPayslip(DbConnect dbconn)
        {
            DataTable result = new DataTable();
            string query = @"SELECT EMPLOYEE.EMP_NO 
 FROM EMPLOYEE INNER JOIN EMPMISC
 on EMPLOYEE.EMP_NO = EMPMISC.EMP_NO
 WHERE EMPMISC.BOOLEAN1='T'";
            dbconn.FillTable(query, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return result;
        }

        /// <summary>
        /// Runs SP_PAYRESULT_DATA_CUSTOMIZATION for one employee, period and cycle, also passing
        /// the connection's IsEncrypt flag and query.WQuery as HideWage. A failure is not thrown:
        /// the method returns null, so callers must check for null before using the table.
        /// </summary>
        public DataTable LoadPayResultCustomization(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                { dbconn.ParamSyntax + "HideWage", query.WQuery }
            };
            bool bRet = false;
            string strSPName = "SP_PAYRESULT_DATA_CUSTOMIZATION";
            bRet = dbconn.ExecuteStoredProcedure("SP_PAYRESULT_DATA_CUSTOMIZATION", dt, param);
            if (!bRet)
            {
                // Appends "|" and the procedure name to any message already in ErrMsg, so the text
                // shows which procedure failed without losing the earlier detail.
                dbconn.ErrMsg += "|" + strSPName;
                return null;
            }
            return dt;
        }
    }
}
