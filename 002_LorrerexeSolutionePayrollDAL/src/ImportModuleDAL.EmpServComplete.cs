/*
 * Data-access helpers run by the payroll import against the EMPSERV, EMPLOYEE, EMPLOYMT,
 * TERMINATION, EMP_PROS and INCOMETB tables. Most methods follow one pattern: build SQL with @
 * placeholders, swap "@" for dbconn.ParamSyntax, fill the instance's shared param dictionary with
 * keys carrying the same prefix, then run the statement on dbconn.dbTrans so it joins the caller's
 * open transaction. DbConnect reports failure through ErrMsg, so each method turns a non-empty
 * ErrMsg into an exception. Because param is one member per instance and each method overwrites
 * it, two calls on the same instance must not run at once.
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
        /// Inserts one EMPSERV service-history row from an EMPPROS_OBJ. The row carries both the
        /// new values and the OLD_ values taken from the same object.
        /// </summary>
        public void INSERT_EMPSERV_COMPLTE(EMPPROS_OBJ emp_pros_obj, DbConnect dbconn)
        {

            // The three salary columns are not bound as parameters. Their values are written into
            // the SQL text through Query.Encrypt, with dbconn.IsEncrypt deciding whether they are
            // encrypted. GROSS_WAGE is bound as a plain parameter.
            string qry = @"INSERT INTO EMPSERV
 ( 
 [EMP_NO] 
 ,[NEW_SALARY] 
 ,[EMP_STATUS] 
 ,[PERIOD] 
 ,[AGE] 
 ,[LEN_OF_SVS_YRS] 
 ,[LEN_OF_SVS_MTH] 
 ,[OLD_SALARY] 
 ,[INCREMENT_SALARY] 
 ,[EFFECTIVE_DATE] 
 ,[PAYMENT_DATE] 
 ,[COST_CENTRE] 
 ,[SECTION] 
 ,[CATEGORY] 
 ,[DIVISION] 
 ,[DEPARTMENT] 
 ,[OCCUPATION] 
 ,[COMPANY] 
 ,[GROSS_WAGE] 
 ,[GRADE] 
 ,[JOB_GRADE] 
 ,[CODE] 
 ,[JOBLEVEL] 
 ,[OLD_CATEGORY] 
 ,[OLD_DEPARTMENT] 
 ,[OLD_COMPANY] 
 ,[OLD_SECTION] 
 ,[OLD_COST_CENTRE] 
 ,[OLD_PROGRESSION] 
 ,[OLD_SCALE] 
 ,[OLD_OCCUPATION] 
 ,[OLD_GRADE] 
 ,[OLD_JOBGRADE] 
 ,[REJOIN_CREATION_DATE] 
 ,[NEWHIRE_CREATION_DATE] 
 ,[RESIGN_CREATION_DATE] 
 ) 
 values( 
 @EMP_NO 
," + Query.Encrypt(emp_pros_obj.NEW_SALARY.ToString(), dbconn.IsEncrypt) + @"
 ,@EMP_STATUS 
 ,@PERIOD 
 ,@AGE 
 ,@LEN_OF_SVS_YRS 
 ,@LEN_OF_SVS_MTH 
," + Query.Encrypt(emp_pros_obj.OLD_SALARY.ToString(), dbconn.IsEncrypt) + @"
," + Query.Encrypt(emp_pros_obj.INCREMENT_AMT.ToString(), dbconn.IsEncrypt) + @"
 ,@EFFECTIVE_DATE 
 ,@PAYMENT_DATE 
 ,@COST_CENTRE 
 ,@SECTION 
 ,@CATEGORY 
 ,@DIVISION 
 ,@DEPARTMENT 
 ,@OCCUPATION 
 ,@COMPANY 
 ,@GROSS_WAGE 
 ,@GRADE 
 ,@JOB_GRADE 
 ,@CODE 
 ,@JOBLEVEL 
 ,@OLD_CATEGORY 
 ,@OLD_DEPARTMENT 
 ,@OLD_COMPANY 
 ,@OLD_SECTION 
 ,@OLD_COST_CENTRE 
 ,@OLD_PROGRESSION 
 ,@OLD_SCALE 
 ,@OLD_OCCUPATION 
 ,@OLD_GRADE 
 ,@OLD_JOBGRADE 
 ,@REJOIN_CREATION_DATE 
 ,@NEWHIRE_CREATION_DATE 
 ,@RESIGN_CREATION_DATE)";
            // This Replace runs over the whole statement, including the inlined salary
            // expressions, so the placeholders match the dictionary keys built with the same
            // ParamSyntax prefix.
            qry = qry.Replace("@", dbconn.ParamSyntax);
            // EMPSERV's COST_CENTRE, GROSS_WAGE, EMP_STATUS and JOB_GRADE columns take values from
            // the object's COSTCENTRE, GROSSWAGE, EMPSTATUS and JOBGRADE properties. Keep this
            // mapping when renaming either side.
            param = new Dictionary<string, object>() { 
                  { dbconn.ParamSyntax + "EMP_NO", emp_pros_obj.EMP_NO }
                , {dbconn.ParamSyntax + "PERIOD",emp_pros_obj.PERIOD}
                , {dbconn.ParamSyntax + "CODE",emp_pros_obj.CODE}
                , {dbconn.ParamSyntax + "COST_CENTRE",emp_pros_obj.COSTCENTRE}
                , {dbconn.ParamSyntax + "CATEGORY",emp_pros_obj.CATEGORY}
                , {dbconn.ParamSyntax + "DEPARTMENT",emp_pros_obj.DEPARTMENT}
                , {dbconn.ParamSyntax + "OCCUPATION",emp_pros_obj.OCCUPATION}
                , {dbconn.ParamSyntax + "SECTION",emp_pros_obj.SECTION}
                , {dbconn.ParamSyntax + "DIVISION",emp_pros_obj.DIVISION}
                , {dbconn.ParamSyntax + "GRADE",emp_pros_obj.GRADE}
                , {dbconn.ParamSyntax + "JOBLEVEL",emp_pros_obj.JOBLEVEL}
                , {dbconn.ParamSyntax + "GROSS_WAGE",emp_pros_obj.GROSSWAGE}
                , {dbconn.ParamSyntax + "CREATION_DATE",emp_pros_obj.CREATION_DATE}
                , {dbconn.ParamSyntax + "EMP_STATUS",emp_pros_obj.EMPSTATUS}
                , {dbconn.ParamSyntax + "AGE",emp_pros_obj.AGE}
                , {dbconn.ParamSyntax + "LEN_OF_SVS_YRS",emp_pros_obj.LEN_OF_SVS_YRS}
                , {dbconn.ParamSyntax + "LEN_OF_SVS_MTH",emp_pros_obj.LEN_OF_SVS_MTH}
                , {dbconn.ParamSyntax + "COMPANY",emp_pros_obj.COMPANY}
                , {dbconn.ParamSyntax + "JOB_GRADE",emp_pros_obj.JOBGRADE}
                 ,{dbconn.ParamSyntax + "OLD_CATEGORY",emp_pros_obj.OLD_CATEGORY}
                , {dbconn.ParamSyntax + "OLD_DEPARTMENT",emp_pros_obj.OLD_DEPARTMENT}
                , {dbconn.ParamSyntax + "OLD_COMPANY",emp_pros_obj.OLD_COMPANY}
                , {dbconn.ParamSyntax + "OLD_SECTION",emp_pros_obj.OLD_SECTION}
                , {dbconn.ParamSyntax + "OLD_COST_CENTRE",emp_pros_obj.OLD_COST_CENTRE}
                , {dbconn.ParamSyntax + "OLD_PROGRESSION",emp_pros_obj.OLD_PROGRESSION}
                , {dbconn.ParamSyntax + "OLD_SCALE",emp_pros_obj.OLD_SCALE}
                , {dbconn.ParamSyntax + "OLD_OCCUPATION",emp_pros_obj.OLD_OCCUPATION}
                , {dbconn.ParamSyntax + "OLD_JOBGRADE",emp_pros_obj.OLD_JOBGRADE}
                , {dbconn.ParamSyntax + "OLD_GRADE",emp_pros_obj.OLD_GRADE}};
            // An unset DateTime (new DateTime(), i.e. 0001-01-01) means "no date" and is stored as
            // NULL. The five date columns below all follow this rule.
            if (emp_pros_obj.EFFECTIVE_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", emp_pros_obj.EFFECTIVE_DATE);
            }
            if (emp_pros_obj.PAYMENT_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAYMENT_DATE", emp_pros_obj.PAYMENT_DATE);
            }
            if (emp_pros_obj.REJOIN_CREATION_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "REJOIN_CREATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "REJOIN_CREATION_DATE", emp_pros_obj.REJOIN_CREATION_DATE);
            }
            if (emp_pros_obj.NEWHIRE_CREATION_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "NEWHIRE_CREATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEWHIRE_CREATION_DATE", emp_pros_obj.NEWHIRE_CREATION_DATE);
            }
            if (emp_pros_obj.RESIGN_CREATION_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "RESIGN_CREATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RESIGN_CREATION_DATE", emp_pros_obj.RESIGN_CREATION_DATE);
            }
            try
            {
                // The command runs inside dbconn.dbTrans, so the row becomes permanent only when
                // the caller commits that transaction.
                dbconn.ExecuteNonQuery(qry, dbconn.dbTrans, param);
                // ExecuteNonQuery signals failure by setting ErrMsg instead of throwing. Checking
                // ErrMsg here turns that into an exception, so the caller's transaction handling
                // can roll back.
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
        /// Returns the caller's EMPSERV row with the greatest PERIOD as a one-row DataTable, or an
        /// empty table when the employee has none.
        /// </summary>
        public DataTable LOAD_TOP_EMPSERV_BY_EMPNO(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Query.Decrypt wraps each salary column name, and the alias keeps the original column
            // names in the result. This mirrors how INSERT_EMPSERV_COMPLTE writes those columns,
            // so both methods must use the same IsEncrypt setting. Example: rows with periods
            // 202301 and 202306 return only the 202306 row.
            string qry = @"SELECT TOP 1 [EMP_NO] 
," + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY
 ,[EMP_STATUS] 
 ,[PERIOD] 
 ,[AGE] 
 ,[LEN_OF_SVS_YRS] 
 ,[LEN_OF_SVS_MTH] 
," + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY
," + Query.Decrypt("INCREMENT_SALARY", dbconn.IsEncrypt) + @" INCREMENT_SALARY
 ,[EFFECTIVE_DATE] 
 ,[PAYMENT_DATE] 
 ,[COST_CENTRE] 
 ,[SECTION] 
 ,[CATEGORY] 
 ,[DIVISION] 
 ,[DEPARTMENT] 
 ,[OCCUPATION] 
 ,[NVCAMT] 
 ,[ANNUALINC] 
 ,[AIPERCENT] 
 ,[NVCPERCENT] 
 ,[NVCACCUM] 
 ,[NVCMAX] 
 ,[COMPANY] 
 ,[GROSS_WAGE] 
 ,[SVC] 
 ,[SVCTOTAL] 
 ,[GRADE] 
 ,[JOB_GRADE] 
 ,[LAST_SALARY] 
 ,[LAST_INCREMENT] 
 ,[CODE] 
 ,[OLD_DIVISION] 
 ,[OLD_CATEGORY] 
 ,[OLD_DEPARTMENT] 
 ,[OLD_COMPANY] 
 ,[OLD_SECTION] 
 ,[OLD_COST_CENTRE] 
 ,[OLD_PROGRESSION] 
 ,[OLD_SCALE] 
 ,[OLD_OCCUPATION] 
 ,[OLD_GRADE] 
 ,[OLD_JOBGRADE] 
 ,[USERID] 
 ,[REJOIN_CREATION_DATE] 
 ,[NEWHIRE_CREATION_DATE] 
 ,[RESIGN_CREATION_DATE] 
 ,[JOBLEVEL] 
 ,[id] 
 FROM EMPSERV
 WHERE EMP_NO = @EMP_NO ORDER BY PERIOD DESC";

            // Only EMP_NO is bound, so only that placeholder has to match the ParamSyntax-prefixed
            // key.
            qry = qry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { 
                  { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
            };

            try
            {
                // FillTable fills dt in place. If nothing matches, dt stays empty rather than
                // null.
                dbconn.FillTable(qry, dbconn.dbTrans, dt, param);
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
            return dt;
        }

        /// <summary>
        /// Removes an employee's EMPSERV rows whose PERIOD lies between obj.PERIOD and obj.PERIOD2.
        /// Callers use it to clear a range before inserting fresh rows.
        /// </summary>
        public void DELETE_EMPSERV_PERIOD_FROM_TO_EMP_NO(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // SQL BETWEEN includes both ends. With PERIOD1 = 202301 and PERIOD2 = 202303, rows for
            // 202301, 202302 and 202303 are deleted. If PERIOD1 is greater than PERIOD2, no row
            // matches.
            string qry = @"DELETE EMPSERV WHERE PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND EMP_NO = @EMPCODE";
            // The employee number is bound under the name EMPCODE, not EMP_NO, to match the
            // placeholder in this statement.
            param = new Dictionary<string, object>() { 
                  { dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO }
                , { dbconn.ParamSyntax + "PERIOD1", obj.PERIOD }
                , { dbconn.ParamSyntax + "PERIOD2", obj.PERIOD2 }
            };

            try
            {
                dbconn.ExecuteNonQuery(qry, dbconn.dbTrans, param);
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
        /// Writes the termination result back onto the EMPLOYEE master row for obj.EMP_NO. It
        /// touches five columns and leaves the rest unchanged.
        /// </summary>
        public void UPDATE_EMPLOYEE_BY_TERMINATION(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {

            // All rows with the given EMP_NO are updated. If no row matches, nothing changes and
            // no error is raised.
            string qry = @"UPDATE EMPLOYEE
 SET 
 [TERMINATION_DATE] = @TERMINATION_DATE, 
 [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE, 
 [LAST_PAYMENT_DATE] = @LAST_PAYMENT_DATE, 
 [AGE] = @AGE, 
 [TERMINATION_STATUS] = @TERMINATION_STATUS 
 WHERE  [EMP_NO] = @EMP_NO ";
            qry = qry.Replace("@", dbconn.ParamSyntax);
            // The AGE column receives obj.RETIRE_AGE, not a separate age property.
            param = new Dictionary<string, object>() { 
                  {dbconn.ParamSyntax + "AGE",obj.RETIRE_AGE}
                , {dbconn.ParamSyntax + "TERMINATION_STATUS",obj.TERMINATION_STATUS}
                , {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO}
            };
            // An unset termination, last-payment or retire-age date is written as NULL, so
            // clearing a date in the object clears it in the table.
            if (obj.TERMINATION_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TERMINATION_DATE);
            }
            if (obj.LAST_PAYMENT_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LAST_PAYMENT_DATE);
            }
            if (obj.RETIRE_AGE_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", obj.RETIRE_AGE_DATE);
            }
            try
            {
                dbconn.ExecuteNonQuery(qry, dbconn.dbTrans, param);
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
        /// Returns the ID of the EMPLOYMT row that matches the employee, status and effective date.
        /// It returns 0 when no row matches, so callers treat 0 as "not found".
        /// </summary>
        public int LoadIDEmploymentByEmpNoStatusAndDate(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            string qry = "";
            int id = 0;
            DataTable dt = new DataTable();
            // Several rows can share the same employee, status and date. Ordering by ID DESC makes
            // the most recently inserted of them come first.
            qry = @"SELECT ID 
 FROM EMPLOYMT WHERE EMP_NO = @EMP_NO AND EMPLOYMENT_STATUS=@EMPLOYMENT_STATUS AND EFFECTIVE_DATE=@EFFECTIVE_DATE ORDER BY EFFECTIVE_DATE DESC, ID DESC";
            qry = qry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { 
                {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                {dbconn.ParamSyntax + "EMPLOYMENT_STATUS", obj.EMPLOYMENT_STATUS}
            };

            try
            {
                // For an unset effective date, no date parameter is bound. Instead the Replace
                // targets the equality filter and swaps in a test for a null or empty
                // EFFECTIVE_DATE.
                if (obj.EFFECTIVE_DATE == new DateTime())
                {
                    qry = qry.Replace("EFFECTIVE_DATE=@EFFECTIVE_DATE", " ISNULL(EFFECTIVE_DATE,'') = ''");
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.EFFECTIVE_DATE);
                }
                dbconn.FillTable(qry, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Only the first row is read, so with IDs 14 and 21 on the same date the method
                // returns 21.
                if (dt != null && dt.Rows.Count > 0) id = Convert.ToInt32(dt.Rows[0]["ID"]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return id;
        }

        /// <summary>
        /// Same lookup as LoadIDEmploymentByEmpNoStatusAndDate but without a date filter. It
        /// returns the ID from the latest effective date for that employee and status, or 0 when
        /// none exists.
        /// </summary>
        public int LoadIDEmploymentByEmpNoStatus(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            string qry = "";
            int id = 0;
            DataTable dt = new DataTable();
            // The sort picks the latest EFFECTIVE_DATE first and breaks ties by the highest ID.
            // Example: rows (2023-01-01, ID 5) and (2023-06-01, ID 3) give 3.
            qry = @"SELECT ID 
 FROM EMPLOYMT WHERE EMP_NO = @EMP_NO AND EMPLOYMENT_STATUS=@EMPLOYMENT_STATUS ORDER BY EFFECTIVE_DATE DESC, ID DESC";
            qry = qry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { 
                {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                {dbconn.ParamSyntax + "EMPLOYMENT_STATUS", obj.EMPLOYMENT_STATUS}
            };

            try
            {
                dbconn.FillTable(qry, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // The ID column is read through Convert.ToInt32.
                if (dt != null && dt.Rows.Count > 0) id = Convert.ToInt32(dt.Rows[0]["ID"]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return id;
        }

        /// <summary>
        /// Returns the full top EMPLOYMT row for the employee, status and exact effective date, or
        /// an empty table when none matches.
        /// </summary>
        public DataTable LoadTopEmploymentByEmpNoStatusAndDate(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            string qry = "";
            DataTable dt = new DataTable();
            // Unlike the ID lookup, this binds EFFECTIVE_DATE as given. An unset DateTime is
            // passed as 0001-01-01 instead of being turned into a null test.
            qry = @"SELECT TOP 1 * 
 FROM EMPLOYMT WHERE EMP_NO = @EMP_NO AND EMPLOYMENT_STATUS=@EMPLOYMENT_STATUS AND EFFECTIVE_DATE=@EFFECTIVE_DATE ORDER BY EFFECTIVE_DATE DESC, ID DESC";
            qry = qry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { 
                {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                {dbconn.ParamSyntax + "EMPLOYMENT_STATUS", obj.EMPLOYMENT_STATUS},
                {dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.EFFECTIVE_DATE}
            };

            try
            {
                dbconn.FillTable(qry, dbconn.dbTrans, dt, param);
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
            return dt;
        }

        /// <summary>
        /// Returns every TERMINATION row for the employee whose TERMINATION_DATE equals
        /// obj.TERMINATION_DATE. An empty table means no termination is recorded for that date.
        /// </summary>
        public DataTable LOAD_BY_EMP_NO_AND_TERMINATION_DATE(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The date is compared for exact equality, so a stored value with a time part other
            // than the one bound will not match.
            string qry = " SELECT * FROM TERMINATION WHERE EMP_NO=@EMP_NO AND TERMINATION_DATE=@TERMINATION_DATE ";
            qry = qry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { 
                 {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
                ,{dbconn.ParamSyntax+"TERMINATION_DATE",obj.TERMINATION_DATE}
             };

            try
            {
                dbconn.FillTable(qry, dbconn.dbTrans, dt, param);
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
            return dt;
        }

        #region CHECK EMP_PROS DUPLICATE BY KEY
        /// <summary>
        /// Counts EMP_PROS rows sharing the four-part key of employee, code, progression date and
        /// pay effective date. A result above 0 means the key already exists.
        /// </summary>
        public int GET_EMPPROS_BY_KEY(EMPPROS_KEY obj, DbConnect dbconn)
        {
            // COUNT always returns one row, so result is 0 rather than empty when there is no
            // match.
            string qry = @"SELECT COUNT(EMP_NO)FROM EMP_PROS 
 WHERE EMP_NO=@EMP_NO AND CODE=@CODE AND PROGRESSION_DATE = @PROGRESSION_DATE AND PAY_EFFECTIVE_DATE = @PAY_EFFECTIVE_DATE";
            int result = 0;
            param = new Dictionary<string, object>() { 
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
                                    ,{ dbconn.ParamSyntax + "CODE", obj.CODE }
                                    ,{ dbconn.ParamSyntax + "PROGRESSION_DATE", obj.PROGRESSION_DATE }
                                    ,{ dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.PAY_EFFECTIVE_DATE }
            };

            try
            {
                // ExecuteScalar writes the count back through the ref argument. result starts at 0
                // and keeps that value if nothing is written.
                dbconn.ExecuteScalar(qry, dbconn.dbTrans, ref result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;

        }
        #endregion

        #region INDO

        /// <summary>
        /// Loads the company's INCOMETB rates for the calendar year of fund.Period, limited to a
        /// fixed set of FORWHAT codes.
        /// </summary>
        public DataTable LOAD_INDO_INCOMETAX(Cfund fund, DbConnect dbconn)
        {
            // Only the year of fund.Period is used. Any period in 2024, for example, loads the
            // 2024 rows.
            string qry = "SELECT * FROM INCOMETB WHERE COMPANY_CODE = @COMPANYCODE AND [YEAR]=@YEAR AND FORWHAT IN ('JHE','JHR','JIT','NEE','NER','JPE','JPR')";
            DataTable dt = new DataTable();
            try
            {
                qry = qry.Replace("@", dbconn.ParamSyntax);
                // The year is bound as an int taken from DateTime.Year.
                param = new Dictionary<string, object>() { 
                    {dbconn.ParamSyntax+"YEAR",fund.Period.Year}
                    ,{dbconn.ParamSyntax + "COMPANYCODE",fund.Companycode }
                };
                // This call uses the FillTable overload that takes dt by ref, unlike the other
                // loaders in this class.
                dbconn.FillTable(qry, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Stores the seven contribution settings from INDO_TAX_OBJ on the EMPLOYEE row for
        /// obj.EMP_NO. It overwrites whatever values were there before.
        /// </summary>
        public void SAVE_INDO_DEFAULT(INDO_TAX_OBJ obj, DbConnect dbconn)
        {
            string qry = @"UPDATE EMPLOYEE
 SET    [JAMSOS_EE] = @JAMSOS_EE, 
 [JAMSOS_ER] = @JAMSOS_ER, 
 [JAMSOS_IT] = @JAMSOS_IT, 
 [JKN_EE] = @JKN_EE, 
 [JKN_ER] = @JKN_ER, 
 [JP_EE] = @JP_EE, 
 [JP_ER] = @JP_ER 
 WHERE  [EMP_NO] = @EMP_NO ";

            qry = qry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { 
                  {dbconn.ParamSyntax + "JAMSOS_EE",obj.JAMSOS_EE}
                , {dbconn.ParamSyntax + "JAMSOS_ER",obj.JAMSOS_ER}
                , {dbconn.ParamSyntax + "JAMSOS_IT",obj.JAMSOS_IT}
                , {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO}
                , {dbconn.ParamSyntax + "JKN_EE",obj.Jkn_ee}
                , {dbconn.ParamSyntax + "JKN_ER",obj.Jkn_er}
                , {dbconn.ParamSyntax + "JP_EE",obj.Jp_ee}
                , {dbconn.ParamSyntax + "JP_ER",obj.Jp_er}
            };

            try
            {
                dbconn.ExecuteNonQuery(qry, dbconn.dbTrans, param);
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
        /// Returns the CODE column of every EMP_PROS row for obj.EMP_NO, with one row per EMP_PROS
        /// record.
        /// </summary>
        public DataTable LOAD_ALL_EMP_PROS_CODE_BY_EMPNO(EMPPROS_KEY obj, DbConnect dbconn, string CustomizeCompany = null)
        {
            DataTable dt = new DataTable();
            // No DISTINCT or ORDER BY is used, so a code can appear more than once and the row
            // order is whatever the database returns.
            string qry = @" SELECT 
CODE
FROM EMP_PROS 
WHERE EMP_NO=@EmpNo";
            qry = qry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { 
                 { dbconn.ParamSyntax + "EmpNo", obj.EMP_NO }
                
            };

            try
            {
                // The placeholder is named EmpNo, and the dictionary key uses the same spelling so
                // they match.
                dbconn.FillTable(qry, dbconn.dbTrans, dt, param);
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
            return dt;
        }
        #endregion
    }

}
