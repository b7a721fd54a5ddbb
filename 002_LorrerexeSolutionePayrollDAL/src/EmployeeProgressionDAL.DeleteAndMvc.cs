/*
 * Reads, deletes and rewrites rows of the EMP_PROS progression table through a DbConnect supplied
 * by the caller. Each method writes its SQL with "@" placeholders and replaces every "@" with the
 * connection's ParamSyntax. It then fills the class-level param dictionary with keys carrying that
 * same prefix, so placeholders and values match whatever provider is in use. Salary and allowance
 * columns pass through Query.Encrypt or Query.Decrypt, steered by dbconn.IsEncrypt. Most calls run
 * inside dbconn.dbTrans, so the caller owns the transaction, and most turn a non-empty
 * dbconn.ErrMsg into an exception.
 */
using ObjectLayer;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeProgressionDAL
    {
        #region Progression
        //This is use to delete the record from table by CareerID
        public void DeleteEmpPros(EmployeeProgression emppors, DbConnect dbconn)
        {
            // Rows are picked by CAREERID alone, bound from emppors.AutoID, so only rows whose
            // CAREERID equals that value are removed.
            string strSQL = "DELETE FROM EMP_PROS WHERE CAREERID=@CAREERID";
            // Replace swaps every "@" in the statement, so the placeholder becomes ParamSyntax +
            // "CAREERID", the same string used as the dictionary key below.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CAREERID", emppors.AutoID }
            };
            try
            {
                // Unlike the update and load methods, no dbconn.ErrMsg check follows this call.
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // param is a class member rather than a local, so clearing it in finally stops
                // this call's values from lingering into the next method that uses it.
                param = null;
            }
        }
        //This is use to delete the latest progression of the employee with the given code
        public void DeleteFromTermination(EmployeeProgression emppors, DbConnect dbconn)
        {
            // The CTE narrows EMP_PROS to the single newest row for this EMP_NO and CODE: the
            // latest PAY_EFFECTIVE_DATE, with ties broken by the highest CAREERID. In SQL Server,
            // deleting from such a single-table CTE removes that underlying row, so older
            // progressions with the same code stay. Example: with rows effective in March and June
            // under the same code, only the June row is removed.
            string strSQL =
                "WITH EMPPROS AS " +
                "\r\n ( " +
                "\r\n SELECT TOP 1 * " +
                "\r\n FROM  EMP_PROS WHERE EMP_NO = @EMP_NO AND CODE = @CODE ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC " +
                "\r\n ) " +
                "\r\n DELETE " +
                "\r\n FROM EMPPROS ";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // The employee number comes from emppors.Employee and the code from emppors itself; if
            // no row matches both, the CTE is empty and nothing is deleted.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", emppors.Employee.No },
                { dbconn.ParamSyntax + "CODE", emppors.Code }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Removes every EMP_PROS row whose TER_ID equals emppors.Employee.AutoID, so all rows
        /// linked to that value go at once, not only the latest.
        /// </summary>
        public void DeleteFromTerminationByTerID(EmployeeProgression emppors, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM EMP_PROS WHERE TER_ID=@TER_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "TER_ID", emppors.Employee.AutoID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        //This is use to update the data on career page
        public void UpdateMvcValue(EmployeeProgression emppros, DbConnect dbconn)
        {
            // Only CAREERID is a bound parameter; the six values are turned to text with ToString
            // and spliced into the SQL through Query.Encrypt with dbconn.IsEncrypt.
            string strSQL = @"
 UPDATE EMP_PROS
 SET    [NVCPERCENT] = " + Query.Encrypt(emppros.Nvcpercent.ToString(), dbconn.IsEncrypt) + @",
        [NVCMAX] = " + Query.Encrypt(emppros.Nvcmax.ToString(), dbconn.IsEncrypt) + @",
        [NVC] = " + Query.Encrypt(emppros.Nvc.ToString(), dbconn.IsEncrypt) + @",
        [NVCACCUM] = " + Query.Encrypt(emppros.Nvcaccum.ToString(), dbconn.IsEncrypt) + @",
        [AIPERCENT] = " + Query.Encrypt(emppros.Aipercent.ToString(), dbconn.IsEncrypt) + @",
        [ANNUALINC] = " + Query.Encrypt(emppros.Annualinc.ToString(), dbconn.IsEncrypt) + @"
 WHERE  CAREERID = @CAREERID ";

            // The "@" swap runs after the values are spliced in, so it covers the whole statement
            // text, including what Query.Encrypt produced.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CAREERID", emppros.AutoID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                // A non-empty trimmed ErrMsg left by the connection is rethrown as an Exception,
                // so the caller sees a recorded database error instead of a normal return.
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
        //This is use to update the data on career page in globle setting
        public void UpdateMvcValueGlobal(EmployeeProgression emppros, DbConnect dbconn)
        {
            // Updates the same six columns as UpdateMvcValue, but the values come from the
            // emppros.Mvc object; AIPERCENT takes Mvc.annualIncPer and ANNUALINC takes
            // Mvc.annualAmt.
            string strSQL = @"
 UPDATE EMP_PROS
 SET    [NVCPERCENT] = " + Query.Encrypt(emppros.Mvc.nvcpercent.ToString(), dbconn.IsEncrypt) + @",
        [NVCMAX] = " + Query.Encrypt(emppros.Mvc.nvcmax.ToString(), dbconn.IsEncrypt) + @",
        [NVC] = " + Query.Encrypt(emppros.Mvc.nvc.ToString(), dbconn.IsEncrypt) + @",
        [NVCACCUM] = " + Query.Encrypt(emppros.Mvc.nvcaccum.ToString(), dbconn.IsEncrypt) + @",
        [AIPERCENT] = " + Query.Encrypt(emppros.Mvc.annualIncPer.ToString(), dbconn.IsEncrypt) + @",
        [ANNUALINC] = " + Query.Encrypt(emppros.Mvc.annualAmt.ToString(), dbconn.IsEncrypt) + @"
 WHERE  CAREERID = @CAREERID ";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CAREERID", emppros.AutoID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Rewrites the twelve EXTRA_SALARY columns from Allow1 through Allow12 and GROSS_PAY from
        /// GrossWage on the row chosen by CAREERID. All thirteen values are spliced into the SQL
        /// through Query.Encrypt, so every one is overwritten together and none is left unchanged.
        /// </summary>
        public void UpdateAllowance(EmployeeProgression emppros, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMP_PROS" +
                "\r\n  SET [EXTRA_SALARY1] = " + Query.Encrypt(emppros.Allow1.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY2] = " + Query.Encrypt(emppros.Allow2.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY3] = " + Query.Encrypt(emppros.Allow3.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY4] = " + Query.Encrypt(emppros.Allow4.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY5] = " + Query.Encrypt(emppros.Allow5.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY6] = " + Query.Encrypt(emppros.Allow6.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY7] = " + Query.Encrypt(emppros.Allow7.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY8] = " + Query.Encrypt(emppros.Allow8.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY9] = " + Query.Encrypt(emppros.Allow9.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY10] = " + Query.Encrypt(emppros.Allow10.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY11] = " + Query.Encrypt(emppros.Allow11.ToString(), dbconn.IsEncrypt) +
                ",\r\n [EXTRA_SALARY12] = " + Query.Encrypt(emppros.Allow12.ToString(), dbconn.IsEncrypt) +
                ",\r\n [GROSS_PAY] = " + Query.Encrypt(emppros.GrossWage.ToString(), dbconn.IsEncrypt) +
                "\r\n   WHERE  [CAREERID] = @CAREERID ";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CAREERID", emppros.AutoID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        #endregion
        //This is use to get one month amount bu Emp_no,Period
        public double GetMonthAmt(Employee employee, Period period, string sPayGroup, DbConnect dbconn)
        {
            // re starts at 0, is passed by ref to ExecuteScalar and is the value the method
            // returns.
            Double re = 0;
            // The subquery takes YEAR(START_DATE) of the PGRP_TRX row for this period and pay
            // group, and only the employee's rows with IS_DELETE=0 that took effect in that year
            // qualify. The sort is PAY_EFFECTIVE_DATE ascending, then CAREERID descending, so TOP
            // 1 picks the earliest effective date in that year and, among rows on that date, the
            // highest CAREERID. Example: with rows effective in February and August of that year,
            // the February row's decrypted NEW_SALARY is returned.
            string strSQL = "select top 1 " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " FROM EMP_PROS where EMP_NO=@EmpNo and IS_DELETE=0 and YEAR(PAY_EFFECTIVE_DATE)= (select YEAR(START_DATE) from PGRP_TRX where PERIOD=@Period and PAY_GROUP=@PAY_GROUP) order by PAY_EFFECTIVE_DATE,CAREERID desc";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", employee.No },
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "PAY_GROUP", sPayGroup }
            };
            try
            {
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref re, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
                return re;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //this is use to load the date by filter.
        public string GetEffectiveDatebyFilter(Employee employee, Period period, DbConnect dbconn)
        {
            // Joins EMPLOYEE to use the employee's own PAY_GROUP, then keeps progression rows
            // whose PAY_EFFECTIVE_DATE lies between START_DATE and END_DATE of that period for
            // that pay group, both ends included as BETWEEN does. There is no ORDER BY, so when
            // several rows fall in the period the query does not fix which comes first.
            string str = "select A.PAY_EFFECTIVE_DATE from EMP_PROS A,EMPLOYEE B where A.EMP_NO=@EmpNo and B.EMP_NO=A.EMP_NO and PAY_EFFECTIVE_DATE between (select START_DATE from PGRP_TRX C where PERIOD=@Period and B.PAY_GROUP = C.PAY_GROUP)and (select END_DATE from PGRP_TRX C where PERIOD=@Period and B.PAY_GROUP = C.PAY_GROUP)";
            str = str.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", employee.No },
                { dbconn.ParamSyntax + "Period", period.Value }
            };
            try
            {
                // OpenTable loads the result into dbconn.dbDataSet under the name
                // "EffectDateTemp", which the lines below read back by that name; this call is not
                // given dbconn.dbTrans.
                dbconn.OpenTable(str, false, "EffectDateTemp", param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
                // When no progression row falls in the period, the method returns an empty string
                // rather than null or an exception.
                if (dbconn.dbDataSet.Tables["EffectDateTemp"].Rows.Count == 0)
                    return "";
                DataRow dr = dbconn.dbDataSet.Tables["EffectDateTemp"].Rows[0];
                // Keeps the first ten characters of the trimmed string form of the date; Substring
                // throws ArgumentOutOfRangeException if that string is shorter than ten
                // characters.
                return dr["PAY_EFFECTIVE_DATE"].ToString().Trim().Substring(0, 10);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// For each listed employee, GroupCodeMaster is the value of the EMP_PROS column named by
        /// GetFieldNamebyCode(category.Code), taken from the latest progression (newest
        /// PAY_EFFECTIVE_DATE, then highest CAREERID). GroupDesc is the DESC of the CODE row whose
        /// CATEGORY is category.Code and whose Code equals that value. isnull with space(0) turns a
        /// missing progression into an empty string. DISTINCT covers only these two computed
        /// columns, so employees sharing a code and description collapse into one row.
        /// </summary>
        public DataTable LoadDepartmentandDescriptionbyEmployeesno(List<Employee> employees, Category category, DbConnect dbconn)
        {
            Employee employee1 = new Employee();
            string Condition = "";
            DataTable dt = new DataTable();
            string strSQL =
           "Select" +
           "\r\ndistinct"+
           "\r\nisnull(" +
           "\r\n(" +
           "\r\nSelect" +
           "\r\ntop 1" +
           "\r\n" + GetFieldNamebyCode(category.Code) + "" +
           "\r\nfrom EMP_PROS" +
           "\r\nWhere" +
           "\r\nEMP_PROS.EMP_NO=EMPLOYEE.EMP_NO" +
           "\r\norder by" +
           "\r\nPay_Effective_Date" +
           "\r\nDesc," +
           "\r\nCareerID desc" +
           "\r\n)," +
           "\r\nspace(0)" +
           "\r\n) as GroupCodeMaster," +
           "\r\n(" +
           "\r\nSELECT" +
           "\r\nTOP 1" +
           "\r\n[DESC]" +
           "\r\nfrom CODE" +
           "\r\nwhere" +
           "\r\nCATEGORY=@Category" +
           "\r\nand" +
           "\r\nCode=isnull(" +
           "\r\n(" +
           "\r\nSelect" +
           "\r\ntop 1" +
           "\r\n" + GetFieldNamebyCode(category.Code) + "" +
           "\r\nfrom EMP_PROS" +
           "\r\nWhere " +
           "\r\nEMP_PROS.EMP_NO=EMPLOYEE.EMP_NO" +
           "\r\norder by" +
           "\r\nPay_Effective_Date Desc," +
           "\r\nCareerID desc" +
           "\r\n)," +
           "\r\nspace(0)" +
           "\r\n)" +
           "\r\n) as GroupDesc" +
           "\r\nfrom EMPLOYEE" +
           "\r\nwhere" +
           "\r\n{Condition}";
            // The Category parameter is added first; the per-employee parameters are appended
            // inside the loop.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Category",category.Code }
            };
            try
            {
                // Builds an OR chain with one numbered placeholder per employee, wrapped in
                // parentheses. Example with two employees: "(EMPLOYEE.Emp_No=@Emp_No0 OR
                // EMPLOYEE.Emp_No=@Emp_No1)", with keys ParamSyntax+"Emp_No0" and
                // ParamSyntax+"Emp_No1" bound to their No values. With an empty list the loop
                // never runs and Condition stays "".
                for (int x = 0; x < employees.Count; x++)
                {
                    if (x == 0)
                    {
                        Condition = "\r\n(";
                    }
                    Condition = Condition + "\r\nEMPLOYEE.Emp_No=@Emp_No" + x.ToString() + "";
                    if (employees.Count == x + 1)
                    {
                        Condition = Condition + "\r\n)";
                    }
                    else
                    {
                        Condition = Condition + "\r\n OR ";

                    }
                    param.Add(dbconn.ParamSyntax + "Emp_No" + x.ToString(), employees[x].No);
                }
                // {Condition} must be substituted before the "@" swap; otherwise the @Emp_No
                // placeholders inside it would keep their "@" and not match the
                // ParamSyntax-prefixed keys.
                strSQL = strSQL.Replace("{Condition}", Condition);
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
                return dt;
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
        /// Filters only on EMP_NO; TOP 1 with PAY_EFFECTIVE_DATE and then CAREERID descending
        /// yields the employee's single latest progression row, or an empty table if there is none.
        /// </summary>
        public DataTable LoadDataByEmpNoAndPayEffectiveDate(EmployeeProgression emppros, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Salary columns are decrypted according to dbconn.IsEncrypt and aliased back to their
            // own names, so readers get the same column names either way. EMPLOYMENT_TYPE is
            // selected only when the employee's Esetup0.Customize_Company equals one specific
            // value, so the table's column set depends on that setting.
            string strSQL = @" SELECT TOP 1 CAREERID,EMP_NO, CODE, IS_DELETE,
"+Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt)+@" OLD_SALARY,
"+ Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt)+ @" INCREMENT_AMT,
"+ Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt)+@" NEW_SALARY,"+ (emppros.Employee.Esetup0.Customize_Company == "LORREVEX"? @"
 EMPLOYMENT_TYPE,":"") +@"
  PROGRESSION_DATE,PAY_EFFECTIVE_DATE,
  COST_CENTRE, CATEGORY, COMPANYCODE, DEPARTMENT, OCCUPATION, DIVISION, SECTION, GROSS_WAGE, GRADE, JOBGRADE, CREATION_DATE,PROFESSION_CODE,JOB_BAND_CODE,CLASSIFICATION_CODE ";
            // JOBLEVEL is appended on its own after the main column block; its leading comma
            // continues the column list.
            strSQL += ",JOBLEVEL";
            strSQL += @"
  FROM EMP_PROS WHERE EMP_NO=@EmpNo
  ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", emppros.Employee.No }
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
        /// Returns the same columns as LoadDataByEmpNoAndPayEffectiveDate for the latest
        /// progression row that took effect before emppros.PayeffectiveDate, or an empty table.
        /// </summary>
        public DataTable LoadDataByResignDate(EmployeeProgression emppros, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @" SELECT TOP 1 CAREERID,EMP_NO, CODE, IS_DELETE,
"+Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt)+@" OLD_SALARY,
"+Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt)+@" INCREMENT_AMT,
"+Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt)+@" NEW_SALARY,"+ (emppros.Employee.Esetup0.Customize_Company == "LORREVEX"? @"
 EMPLOYMENT_TYPE,":"") +@"
  PROGRESSION_DATE,PAY_EFFECTIVE_DATE,
  COST_CENTRE, CATEGORY, COMPANYCODE, DEPARTMENT, OCCUPATION, DIVISION, SECTION, GROSS_WAGE, GRADE, JOBGRADE, CREATION_DATE,PROFESSION_CODE,JOB_BAND_CODE,CLASSIFICATION_CODE ";
            strSQL += ",JOBLEVEL";
            // The comparison is strict, so a row dated exactly on the cutoff is skipped: with rows
            // effective in March and June and a June cutoff, the March row is returned.
            strSQL += @"
  FROM EMP_PROS WHERE EMP_NO=@EmpNo AND PAY_EFFECTIVE_DATE < @PAY_EFFECTIVE_DATE 
  ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", emppros.Employee.No },
                { dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate }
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
        /// Returns every progression row of the employee, oldest first by PAY_EFFECTIVE_DATE and
        /// then CAREERID, without CAREERID, EMP_NO, JOBLEVEL or the customized column.
        /// </summary>
        public DataTable LoadCareerDataForEmpServByEmpNo(EmployeeProgression emppros, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @" SELECT CODE, IS_DELETE, 
"+Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt)+@" OLD_SALARY,
"+Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt)+@" INCREMENT_AMT,
"+Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt)+@" NEW_SALARY,
 PROGRESSION_DATE,PAY_EFFECTIVE_DATE,
  COST_CENTRE, CATEGORY, COMPANYCODE, DEPARTMENT, OCCUPATION, DIVISION, SECTION, GROSS_WAGE, GRADE, JOBGRADE, CREATION_DATE 
  FROM EMP_PROS WHERE EMP_NO=@EmpNo
  ORDER BY PAY_EFFECTIVE_DATE,CAREERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", emppros.Employee.No }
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
        /// Returns all progression rows of the employee, newest first, adding decrypted GROSS_PAY
        /// and NVCMAX to the salary columns.
        /// </summary>
        public DataTable LoadCareerDataByEmpNo(Employee empno, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // IS_PROCESSED is the constant 'F' on every row, and NOTICE_PRD and CONFIRM_ON_DATE
            // are looked up from EMPLOYEE by correlated subqueries on EMP_NO. END_DATE is added
            // only when empno.Esetup0.Customize_Company equals one specific value.
            string strSQL = @" SELECT 
CAREERID,
CODE,
PROGRESSION_DATE,
PAY_EFFECTIVE_DATE,
DEPARTMENT,
CATEGORY,
OCCUPATION,
COST_CENTRE,
COMPANYCODE,
" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt)+@" OLD_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt)+@" INCREMENT_AMT,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt)+@" NEW_SALARY,
" + Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt)+ @" GROSS_PAY,
" + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) +@" NVCMAX,
 JOBLEVEL,
SECTION,
JOBGRADE,
GRADE,
DIVISION,
SALTYPE,
PERCENTAMT,
REASONS,
REMARKS,
INCRE_REVIEW_DATE,
NEXT_INCR_DATE,'F'IS_PROCESSED, 
(SELECT TOP 1 NOTICE_PRD FROM EMPLOYEE WHERE EMP_NO = EMP_PROS.EMP_NO)NOTICE_PRD, 
(SELECT TOP 1 CONFIRM_ON_DATE FROM EMPLOYEE WHERE EMP_NO = EMP_PROS.EMP_NO)CONFIRM_ON_DATE "+ (empno.Esetup0.Customize_Company == "AMPL" ? @" , END_DATE " : "")+ @"
FROM EMP_PROS 
WHERE EMP_NO=@EmpNo
ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo",empno.No }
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
    }
}
