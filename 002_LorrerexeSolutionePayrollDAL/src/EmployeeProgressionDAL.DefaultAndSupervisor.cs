/*
 * Reads and writes employee progression rows in EMP_PROS, plus one active-code lookup in CODE_SUB,
 * through a DbConnect supplied by the caller. Most methods follow the same steps: write SQL with
 * "@" placeholders, swap every "@" for dbconn.ParamSyntax, rebuild the class-level param
 * dictionary with keys using that same prefix, run the statement, and null param in finally. A
 * non-empty ErrMsg on the connection is turned into an exception, so a failed call never returns
 * normally. Several queries take an employee's latest row as the one with the highest
 * PAY_EFFECTIVE_DATE, with ties broken by the highest CAREERID. Salary and NVC figures go in and
 * out through Query.Encrypt, Encrypt_Audit and Decrypt, chosen by dbconn.IsEncrypt.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;



namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeProgressionDAL
    {
        #region InsertDefaultLorrevexProgression
        /// <summary>
        /// Inserts one EMP_PROS row for an employee. The salary and NVC figures are written through
        /// the encryption helpers, and extra organisational columns are added when
        /// Customize_Company is "LORREVEX". Returns 0 on success and throws on failure.
        /// </summary>
        public int InsertDefaultLorrevexProgression(EmployeeProgression emppros, DbConnect dbconn)
        {
            Employee obj = new Employee();
            // The catch sets status to 1 and then rethrows, so the value 1 never reaches a caller.
            int status = 0;

            // The column list is built in pieces, and the VALUES list below is built the same way;
            // the two must line up position by position, including the optional columns.
            string strSQL = @"INSERT INTO EMP_PROS
        ([EMP_NO],[CODE],[PROGRESSION_DATE],[PAY_EFFECTIVE_DATE],[INCRE_REVIEW_DATE],[NEXT_INCR_DATE], 
         [AWS_DATE],[NEXT_AWS_DATE],[IS_AWS],[PERCENTAMT],[SALARY_SCALE],[IS_DELETE],
        [COMPANYCODE],[CLASSIFICATION_CODE],[CREATION_DATE],[PAY_GROUP],[LASTUPDATEDATE]";

            // JOBLEVEL is always present and is matched by the @JOBLEVEL value appended after the
            // fixed values.
            strSQL += "\r\n ,[JOBLEVEL]";

            // The customised branch adds seven columns here, and the same test further down adds
            // seven values in the same order; change both together or the INSERT will pair columns
            // with the wrong values.
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                strSQL += "\r\n ,[SCHEME]\r\n ,[COMPUTED_AMT]\r\n ,[DEPARTMENT]\r\n ,[COST_CENTRE]\r\n ,[SECTION]\r\n ,[EMPLOYMENT_TYPE]\r\n ,[DIVISION]";
            }


            // The salary scale is not a parameter: Encrypt_Audit returns an SQL fragment that is
            // written into the text between @PERCENTAMT and @IS_DELETE, which is the SALARY_SCALE
            // position, so it has no dictionary entry.
            strSQL += @"
 ,[NVC],[NVCACCUM],[NVCPERCENT],[AIPERCENT],[ANNUALINC],[NVCMAX])
  VALUES(@EMP_NO,@CODE,@PROGRESSION_DATE,@PAY_EFFECTIVE_DATE,@INCRE_REVIEW_DATE,@NEXT_INCR_DATE,@AWS_DATE,@NEXT_AWS_DATE,@IS_AWS,@PERCENTAMT, 
" + Query.Encrypt_Audit(emppros.SalarRange.Value.ToString(), dbconn.IsEncrypt) + @",
 @IS_DELETE,
 @COMPANYCODE,@CLASSIFICATION_CODE,@CREATION_DATE, @PAY_GROUP,@LASTUPDATEDATE";

            strSQL += "\r\n ,@JOBLEVEL";

            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
            {
                strSQL += "\r\n ,@SCHEME\r\n ,@COMPUTED_AMT,@DEPARTMENT,@COST_CENTRE,@SECTION,@EmploymentTYpe,@DIVISION";
            }

            // The six Mvc figures are also written inline, in column order: nvc to NVC, nvcaccum
            // to NVCACCUM, nvcpercent to NVCPERCENT, annualIncPer to AIPERCENT, annualAmt to
            // ANNUALINC and nvcmax to NVCMAX. The final ")" closes VALUES.
            strSQL += "," + Query.Encrypt(emppros.Mvc.nvc.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.nvcaccum.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.nvcpercent.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.annualIncPer.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.annualAmt.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.Mvc.nvcmax.ToString(), dbconn.IsEncrypt) + ")";


            // Every "@" in the finished text gets the provider's prefix, and the dictionary keys
            // are built with the same prefix so the names match; with a prefix of ":" the
            // placeholder "@EMP_NO" becomes ":EMP_NO", and so does its key.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // The dictionary always holds the scheme and organisational entries, even when the
            // customised columns are left out; only the SQL text changes with the setting.
            param = new Dictionary<string, object>()
                    { 
                        {dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No},
                      {dbconn.ParamSyntax + "CODE", emppros.Code},
                      {dbconn.ParamSyntax + "PERCENTAMT", emppros.Percent},
                      {dbconn.ParamSyntax + "IS_DELETE", emppros.Isdelete},
                      {dbconn.ParamSyntax + "COMPANYCODE", emppros.Employee.Company.Code},
                      {dbconn.ParamSyntax + "CLASSIFICATION_CODE", emppros.Employee.Classification.Value},
                      {dbconn.ParamSyntax + "CREATION_DATE", emppros.CreationDate},
                      {dbconn.ParamSyntax + "PAY_GROUP", emppros.Employee.PayGroup.Code},
                      {dbconn.ParamSyntax + "LASTUPDATEDATE",emppros.LastupdateDate},
                      {dbconn.ParamSyntax + "JOBLEVEL",emppros.Employee.JobLevel},
                      {dbconn.ParamSyntax + "SCHEME", emppros.Scheme},
                      {dbconn.ParamSyntax + "COMPUTED_AMT", emppros.ComputedAmount},
                      {dbconn.ParamSyntax + "DEPARTMENT", emppros.Employee.Department.Value},
                      {dbconn.ParamSyntax + "COST_CENTRE", emppros.Employee.CostCenter.Value},
                      {dbconn.ParamSyntax + "SECTION", emppros.Employee.Section.Value},
                      {dbconn.ParamSyntax + "DIVISION", emppros.Employee.Division.Value},
                      {dbconn.ParamSyntax + "EmploymentTYpe", emppros.EmploymentType},
                      {dbconn.ParamSyntax + "IS_AWS", emppros.IS_AWS}

                    };

            // DateTime.MinValue marks a date that was never set, and it is stored as NULL rather
            // than as that sentinel. The five dates that follow use the same rule.
            if (emppros.ProgressionDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", emppros.ProgressionDate);

            if (emppros.PayeffectiveDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);

            if (emppros.NextincrementDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", emppros.NextincrementDate);

            if (emppros.IncrementReviewDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", emppros.IncrementReviewDate);

            if (emppros.AWS_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "AWS_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "AWS_DATE", emppros.AWS_DATE);

            if (emppros.NEXT_AWS_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", emppros.NEXT_AWS_DATE);

            try
            {

                // The statement runs on dbconn.dbTrans, the transaction object the connection
                // currently holds, so this insert takes part in whatever the caller has started
                // there.
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
       

                // Failures are read from ErrMsg after the call rather than caught as exceptions.
                // The message is trimmed, so text that is only whitespace counts as no error.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());



 
            }
            catch (Exception ex)
            {
                status = 1;
                throw ex;
  
            }
            finally
            {
                // param is a member shared by every method in this class, so it is cleared after
                // each call and the next method starts with a new dictionary.
                param = null;
            }

            return status;
        }

        #endregion

        #region LoadCodeByEmpNo

        public DataTable LoadCodeByEmpNo(String EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The input is a list joined by "','". For example "E1','E2" splits into E1 and E2,
            // and null becomes one empty number that matches nothing.
            string[] empNos = (EmpNo ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            // There is one numbered placeholder per number, so "E1','E2" gives "@EmpNo0,@EmpNo1".
            // The values are never placed in the SQL text.
            string inList = string.Join(",", empNos.Select((x, idx) => "@EmpNo" + idx).ToArray());
            // The ordering is across all employees together, so rows of different employees are
            // interleaved by date; callers that need each employee's latest code must group the
            // rows themselves.
            string SQL = @" SELECT EMP_NO,CODE FROM EMP_PROS
WHERE EMP_NO IN (" + inList + @")
ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            // The loop index matches the placeholder index built above, which binds the empNos[i]
            // value to "@EmpNo" + i.
            for (int idx = 0; idx < empNos.Length; idx++)
                param.Add(dbconn.ParamSyntax + "EmpNo" + idx, empNos[idx]);
            try
            {
                dbconn.FillTable(SQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

        #endregion

        /// <summary>
        /// Returns the most recent NEW_SALARY from before the pay group's previous period, counting
        /// only rows effective on or after nspObj.HireDate. For example, rows of 3000 and 3200
        /// before the cutoff and 3500 after it give 3200.
        /// </summary>
        public double getPrevMonthSalary(nsp nspObj, DbConnect dbconn)
        {
            string strSQL = "";
            double PrevSalary = 0;
            Boolean _IsServicePayGroup = false;
            String ServicePayGroup = String.Empty;
            DateTime ProgressionDate = DateTime.MinValue;

            // @TEMP2 holds one row: LDATE is the start of LastPeriod and CDATE is the start of
            // LoginPeriod for the pay group. The subqueries do not depend on the outer row, so
            // DISTINCT collapses the pay group's rows to one. If the group has no PGRP_TRX rows,
            // @TEMP2 is empty and the final select returns nothing. The cutoff is LDATE, or CDATE
            // when there is no previous period, and ISNULL turns a NULL salary into 0.
            strSQL = @"DECLARE @TEMP2 TABLE 
 (LDATE DATETIME,CDATE DATETIME)
 INSERT INTO @TEMP2
 SELECT DISTINCT
 (SELECT START_DATE FROM PGRP_TRX WHERE PAY_GROUP=@PAY_GROUP AND PERIOD=@LastPeriod) AS LDATE,
 (SELECT START_DATE FROM PGRP_TRX WHERE PAY_GROUP=@PAY_GROUP AND PERIOD=@LoginPeriod) AS CDATE
 FROM PGRP_TRX WHERE PAY_GROUP=@PAY_GROUP
 SELECT TOP 1 ISNULL(" + Query.Decrypt("EP.NEW_SALARY", dbconn.IsEncrypt) + @", 0)NEW_SALARY
 FROM EMP_PROS EP,@TEMP2
 WHERE EP.EMP_NO=@EMP_NO AND
 EP.PAY_EFFECTIVE_DATE>=@PAY_EFFECTIVE_DATE AND EP.PAY_EFFECTIVE_DATE<(CASE WHEN LDATE IS NULL THEN CDATE ELSE LDATE END) 
 ORDER BY EP.PAY_EFFECTIVE_DATE DESC";
         
            // The replacement covers every "@", including the name of the @TEMP2 table variable,
            // and not only the parameters.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // HireDate is bound as the lower bound on PAY_EFFECTIVE_DATE, so progression rows from
            // before hire are ignored.
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "EMP_NO", nspObj.EmpNo},
                        {dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", nspObj.HireDate},
                        {dbconn.ParamSyntax + "PAY_GROUP", nspObj.PayGroup},
                        {dbconn.ParamSyntax + "LastPeriod", nspObj.LastPeriod},
                        {dbconn.ParamSyntax + "LoginPeriod", nspObj.LoginPeriod}
                    };
            try
            {
                // The scalar result is written into PrevSalary through the ref argument, and
                // PrevSalary starts at 0.
                dbconn.ExecuteScalar(strSQL, true, ref PrevSalary,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
         
            return PrevSalary;
        }
        #region LoadLatestRecordByBonusCareerID
        /// <summary>
        /// Returns at most one row, with all columns, for the employee's latest progression:
        /// highest PAY_EFFECTIVE_DATE first, then highest CAREERID. The table is empty if the
        /// employee has no rows.
        /// </summary>
        public DataTable LoadLatestRecordByBonusCareerID(string EmpNo, DbConnect dbconn)
        {
            string strSQL = "";
            strSQL = @"SELECT TOP 1 * FROM EMP_PROS 
 WHERE EMP_NO = @EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    { 
                      {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        #endregion

        #region Gets the Department By EmpNo NEW
        /// <summary>
        /// Takes the single EMP_PROS row with the latest PROGRESSION_DATE on or before
        /// obj.ProgressionDate. The join to EMPLOYEE means an employee missing from EMPLOYEE
        /// returns an empty table.
        /// </summary>
        public DataTable GetDepartmentAndSalaryByEmpNo(MidMonthPayroll obj, DbConnect dbconn)
        {
            string strSQL = @"SELECT TOP 1 DEPARTMENT,BENEFIT_SCHEME,NEW_SALARY  FROM EMP_PROS,EMPLOYEE  WHERE EMPLOYEE.EMP_NO= @EMP_NO 
 AND EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO 
 AND PROGRESSION_DATE <= @PROGRESSION_DATE ORDER BY PROGRESSION_DATE DESC ";
            DataTable dt = new DataTable();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    { 
                      {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                      {dbconn.ParamSyntax + "PROGRESSION_DATE", obj.ProgressionDate}
                    };
            DataTable dtRetVal = new DataTable();
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        #endregion

        /// <summary>
        /// Returns the employee's progression rows whose pay effective date is on or after
        /// emppros.PayeffectiveDate, newest first.
        /// </summary>
        public DataTable LoadDataByEmpNoAndPayEffectiveDateFromEmpPros(EmployeeProgression emppros, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The three salary columns are decrypted under their own names, so callers read
            // OLD_SALARY, INCREMENT_AMT and NEW_SALARY the same way whether or not encryption is
            // on. EMPLOYMENT_TYPE is selected only under the customised setting, so callers must
            // not expect that column otherwise.
            string strSQL = @" SELECT CAREERID, EMP_NO, CODE, IS_DELETE,
" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,"  + (emppros.Employee.Esetup0.Customize_Company == "LORREVEX" ? @"
 EMPLOYMENT_TYPE," : "") + @"
  PROGRESSION_DATE,PAY_EFFECTIVE_DATE,
  COST_CENTRE, CATEGORY, COMPANYCODE, DEPARTMENT, OCCUPATION, DIVISION, SECTION, GROSS_WAGE, GRADE, JOBGRADE, CREATION_DATE,PROFESSION_CODE,JOB_BAND_CODE,CLASSIFICATION_CODE 
  FROM EMP_PROS WHERE EMP_NO=@EmpNo AND PAY_EFFECTIVE_DATE>=@PAY_EFFECTIVE_DATE
  ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    { 
                        {dbconn.ParamSyntax + "EmpNo", emppros.Employee.No},
                        {dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate}
                    };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Updates the one progression row identified by CarerrID, setting its dates, code and
        /// supervisor.
        /// </summary>
        public void UpdateSupervisorCode(string Code, DateTime EffectiveDate, DateTime ProgressionDate, string SupervisorCode, int CarerrID, DbConnect dbconn)
        {
            // OLD_SALARY is set to NEW_SALARY and INCREMENT_AMT to 0, so the row shows no salary
            // change. This copies the stored value from one column to another, so it works the
            // same whether the salaries are encrypted or not.
            string strSQL = @"UPDATE EMP_PROS SET PAY_EFFECTIVE_DATE=@PED, CODE=@CODE, 
 PROGRESSION_DATE=@PD, SUPERVISOR_CODE=@SC, 
 OLD_SALARY=NEW_SALARY,INCREMENT_AMT=0
 WHERE CAREERID=@CAREERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    { 
                        {dbconn.ParamSyntax + "PED", EffectiveDate},
                        {dbconn.ParamSyntax + "PD", ProgressionDate},
                        {dbconn.ParamSyntax + "CODE", Code},
                        {dbconn.ParamSyntax + "SC", SupervisorCode},
                        {dbconn.ParamSyntax + "CAREERID", CarerrID}
                    };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
    
        #region Gets the Department By EmpNo NEW
        /// <summary>
        /// Despite its name, this overload returns EMP_NO, PAY_EFFECTIVE_DATE, CODE, CAREERID and
        /// RN for the latest progression of each employee listed in dtSupervisor's EMPLOYEECODE
        /// column.
        /// </summary>
        public DataTable GetDepartmentAndSalaryByEmpNo(DataTable dtSupervisor, DbConnect dbconn)
        {
            // Each code is trimmed before binding, so trailing spaces in the source table do not
            // stop a match.
            string[] empNos = dtSupervisor.AsEnumerable().Select(x => x.Field<string>("EMPLOYEECODE").ToString().Trim()).ToArray();
            // An empty input becomes a single empty number, so the IN list always has at least one
            // placeholder; "IN ()" is not valid SQL.
            if (empNos.Length == 0)
                empNos = new string[] { string.Empty };
            // Three codes give "@EMP_NO0,@EMP_NO1,@EMP_NO2". A code listed twice gets two
            // placeholders but still matches only one row.
            string EmpNo = string.Join(",", empNos.Select((x, idx) => "@EMP_NO" + idx).ToArray());
            // ROW_NUMBER restarts for each EMP_NO and counts from the newest row, using the same
            // pay-effective-date-then-CAREERID order as the other methods, so RN = 1 keeps exactly
            // one row per employee.
            string strSQL = @";WITH CTE AS 
 ( 
    SELECT EMP_NO,PAY_EFFECTIVE_DATE,CODE,CAREERID, 
          ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC) AS RN 
    FROM EMP_PROS 
 ) 
 SELECT * 
 FROM CTE 
 WHERE RN = 1 
 AND CTE.EMP_NO IN (" + EmpNo + @") ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            for (int idx = 0; idx < empNos.Length; idx++)
                param.Add(dbconn.ParamSyntax + "EMP_NO" + idx, empNos[idx]);
            DataTable dt = new DataTable();
            
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        #endregion

        /// <summary>
        /// Changes only SUPERVISOR_CODE on the row identified by CarerrID, leaving dates, code and
        /// salaries as they are.
        /// </summary>
        public void UpdateSupervisorCodeOnly(string SupervisorCode, int CarerrID, DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMP_PROS SET SUPERVISOR_CODE=@SC WHERE CAREERID=@CAREERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    { 
                        {dbconn.ParamSyntax + "SC", SupervisorCode},
                        {dbconn.ParamSyntax + "CAREERID", CarerrID}
                    };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Returns the EMP_NO of the progression row or rows with the given CAREERID. The table is
        /// empty when there is no match.
        /// </summary>
        public DataTable GetEmpNoByCarrerID(int CareerID, DbConnect dbconn)
        {
            string strSQL = @"SELECT EMP_NO FROM EMP_PROS WHERE CAREERID=@CAREERID";
            DataTable dt = new DataTable();
            try
            {
                param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "CAREERID", CareerID}
                    };
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
    
        public void InsertEmpProsFromReactivate(Employee obj, DbConnect dbconn)
        {
            // Builds the progression row for a reactivated employee. Organisational values
            // (company, classification, pay group, department, cost centre, section, division)
            // come from obj, while the employee number and the progression figures come from
            // obj.Progression. Unlike the default insert, there is no JOBLEVEL or IS_AWS column,
            // and the setting is read from obj.Progression.Customize_Company.
            string strSQL = @"INSERT INTO EMP_PROS 
        ([EMP_NO],[CODE],[PROGRESSION_DATE],[PAY_EFFECTIVE_DATE],[INCRE_REVIEW_DATE],[NEXT_INCR_DATE],[PERCENTAMT],[SALARY_SCALE],[IS_DELETE],
        [COMPANYCODE],[CLASSIFICATION_CODE],[CREATION_DATE],[PAY_GROUP],[LASTUPDATEDATE]";
            // In this setup the AWS dates and the OLD_ columns are written only for "LORREVEX".
            // The value block below must list them in this same order.
            if (obj.Progression.Customize_Company == "LORREVEX")
            {
                // These eleven columns are matched one for one by the eleven values appended in
                // the second customised test.
                strSQL += "\r\n ,[SCHEME],OLD_OCCUPATION,OLD_COST_CENTRE\r\n ,[COMPUTED_AMT]\r\n ,[DEPARTMENT]\r\n ,[COST_CENTRE]\r\n ,[SECTION]\r\n ,[EMPLOYMENT_TYPE]\r\n ,[DIVISION]\r\n ,[AWS_DATE]\r\n ,[NEXT_AWS_DATE]";
            }

            // As in the default insert, the salary scale is written inline by Encrypt_Audit at the
            // SALARY_SCALE position, right after @PERCENTAMT.
            strSQL += @"
 ,[NVC],[NVCACCUM],[NVCPERCENT],[AIPERCENT],[ANNUALINC],[NVCMAX])
  VALUES(@EMP_NO,@CODE,@PROGRESSION_DATE,@PAY_EFFECTIVE_DATE,@INCRE_REVIEW_DATE,@NEXT_INCR_DATE,@PERCENTAMT, 
" + Query.Encrypt_Audit(obj.Progression.SalarRange.Value.ToString(), dbconn.IsEncrypt) + @",
 @IS_DELETE,
 @COMPANYCODE,@CLASSIFICATION_CODE,@CREATION_DATE, @PAY_GROUP,@LASTUPDATEDATE";
            if (obj.Progression.Customize_Company == "LORREVEX")
            {
                strSQL += "\r\n ,@SCHEME,@OLD_OCCUPATION,@OLD_COST_CENTRE\r\n ,@COMPUTED_AMT,@DEPARTMENT,@COST_CENTRE,@SECTION,@EmploymentTYpe,@DIVISION,@AWS_DATE,@NEXT_AWS_DATE";
            }

            // The six Mvc figures follow the same inline, column-ordered pattern as in the default
            // insert, ending the VALUES list.
            strSQL += "," + Query.Encrypt(obj.Progression.Mvc.nvc.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt(obj.Progression.Mvc.nvcaccum.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.Progression.Mvc.nvcpercent.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.Progression.Mvc.annualIncPer.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.Progression.Mvc.annualAmt.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.Progression.Mvc.nvcmax.ToString(), dbconn.IsEncrypt) + ")";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // The dictionary holds every optional entry, including the two OLD_ values, whatever
            // the setting; only the SQL text decides which of them are used.
            param = new Dictionary<string, object>() 
            { 
                {dbconn.ParamSyntax + "EMP_NO", obj.Progression.Employee.No},
              {dbconn.ParamSyntax + "CODE", obj.Progression.Code},
              {dbconn.ParamSyntax + "PERCENTAMT", obj.Progression.Percent},
              {dbconn.ParamSyntax + "IS_DELETE", obj.Progression.Isdelete},
              {dbconn.ParamSyntax + "COMPANYCODE", obj.Company.Code},
              {dbconn.ParamSyntax + "CLASSIFICATION_CODE", obj.Classification.Value},
              {dbconn.ParamSyntax + "CREATION_DATE", obj.Progression.CreationDate},
              {dbconn.ParamSyntax + "PAY_GROUP", obj.PayGroup.Code},
              {dbconn.ParamSyntax + "LASTUPDATEDATE",obj.Progression.LastupdateDate},
              {dbconn.ParamSyntax + "SCHEME", obj.Progression.Scheme},
              {dbconn.ParamSyntax + "COMPUTED_AMT", obj.Progression.ComputedAmount},
              {dbconn.ParamSyntax + "DEPARTMENT", obj.Department.Value},
              {dbconn.ParamSyntax + "COST_CENTRE", obj.CostCenter.Value},
              {dbconn.ParamSyntax + "SECTION", obj.Section.Value},
              {dbconn.ParamSyntax + "DIVISION", obj.Division.Value},
              {dbconn.ParamSyntax + "OLD_COST_CENTRE",obj.Progression.OldCostCenter},
              {dbconn.ParamSyntax + "OLD_OCCUPATION",obj.Progression.OldOccupation},
              {dbconn.ParamSyntax + "EmploymentTYpe", obj.Progression.EmploymentType}
             
            };


            // The same MinValue-to-NULL rule applies to all six dates. The two AWS dates are added
            // to the dictionary even when their columns are not in the statement.
            if (obj.Progression.ProgressionDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", obj.Progression.ProgressionDate);

            if (obj.Progression.PayeffectiveDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.Progression.PayeffectiveDate);

            if (obj.Progression.NextincrementDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", obj.Progression.NextincrementDate);

            if (obj.Progression.IncrementReviewDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", obj.Progression.IncrementReviewDate);

            if (obj.Progression.AWS_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "AWS_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "AWS_DATE", obj.Progression.AWS_DATE);

            if (obj.Progression.NEXT_AWS_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", obj.Progression.NEXT_AWS_DATE);

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Returns the employee's progression rows, newest first, leaving out rows whose CODE is
        /// 'NOWPR', 'NOBONUS' or 'LOA'.
        /// </summary>
        public DataTable GetSalaryAndEmploymentType(string EmpNo, DbConnect dbconn)
        { 
            string strSQL = @"SELECT CODE,EMPLOYMENT_TYPE,NEW_SALARY,PAY_EFFECTIVE_DATE,OCCUPATION,JOBGRADE,OLD_SALARY FROM EMP_PROS WHERE EMP_NO = @EMP_NO AND CODE NOT IN ('NOWPR','NOBONUS','LOA') ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            DataTable dt = new DataTable();
            try
            {
                param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

        #region GetSubCodeByMainCodeAndCategory
        /// <summary>
        /// Returns the active CODE_SUB rows (IS_ACTIVE = 'T') for the given main code and type,
        /// sorted by M_CODE and then S_CODE.
        /// </summary>
        public DataTable GetSubCodeByMainCodeAndCategory(CodeSubBO obj, DbConnect dbconn)
        {
            string strSQL = "SELECT * FROM CODE_SUB WHERE M_CODE = @M_CODE AND M_TYPE = @M_TYPE AND IS_ACTIVE='T' ORDER BY M_CODE,S_CODE ";
            DataTable dt = new DataTable();
            try
            {
                param = new Dictionary<string, object>()
                {
                     {dbconn.ParamSyntax + "M_CODE",obj.M_CODE},
                      {dbconn.ParamSyntax + "M_TYPE",obj.M_TYPE}
                 };
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        #endregion
    }
} 
