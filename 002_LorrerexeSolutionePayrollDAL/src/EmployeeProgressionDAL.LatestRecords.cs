/*
 * Data-access methods that read and write employee career rows in the EMP_PROS table, mostly by
 * taking an employee's latest row, ordered by PAY_EFFECTIVE_DATE then CAREERID, both descending.
 * Every method follows the same pattern. It builds SQL text, swaps each "@" for
 * dbconn.ParamSyntax, and fills the class-level param dictionary with keys carrying that same
 * prefix. It then runs the statement through dbconn on dbconn.dbTrans and turns any non-blank
 * dbconn.ErrMsg into an exception. Encrypted money columns are wrapped by
 * Query.Decrypt/Decrypt_Audit on reads and Query.Encrypt/Encrypt_Audit on writes, and each wrapper
 * depends on dbconn.IsEncrypt. param is shared state that every method overwrites and then resets
 * to null in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeProgressionDAL
    {
        /// <summary>
        /// Returns the single most recent career row, with its money columns passed through the
        /// decrypt wrappers. Which row it picks depends on emppors.TerID (see the WHERE clause
        /// below).
        /// </summary>
        public DataTable LoadLatestRecordBeforeResignDate(EmployeeProgression emppors, DbConnect dbconn)
        {
            String sqlQuery = "";
            DataTable dtableRecordRows = new DataTable();

            // When TerID is positive, the filter is TER_ID alone and the employee number and date
            // are ignored. Otherwise only rows with PAY_EFFECTIVE_DATE strictly before the given
            // date qualify, so a row dated exactly on that date is excluded. TOP 1 with CAREERID
            // DESC as the second sort key picks the higher CAREERID when two rows share the newest
            // date. Each decrypted column is aliased back to its own name so callers can read it
            // by the plain column name.
            sqlQuery = "SELECT TOP 1 CODE,DEPARTMENT," + Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + " SALARY_SCALE,SECTION,JOBGRADE,CATEGORY,OCCUPATION,GRADE,COST_CENTRE,DIVISION,CLASSIFICATION_CODE,COMPANYCODE"
                         + ",INCRE_REVIEW_DATE,NEXT_INCR_DATE, JOBLEVEL,"
                         + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT,SALTYPE,PERCENTAMT,IS_DELETE,PAY_GROUP"
                         + ",REASONS,REMARKS," + Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC," + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC," + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX,"
                         + Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + " EXTRA_SALARY1," + Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + " EXTRA_SALARY2," + Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + " EXTRA_SALARY3," + Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + " EXTRA_SALARY4," + Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + " EXTRA_SALARY5,"
                         + Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + " EXTRA_SALARY6," + Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + " EXTRA_SALARY7," + Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + " EXTRA_SALARY8," + Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + " EXTRA_SALARY9," + Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + " EXTRA_SALARY10,"
                         + Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + " EXTRA_SALARY11," + Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + " EXTRA_SALARY12,"
                         + Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + " GROSS_PAY,FTE_EMP_TYPE,FTE_INC_TYPE,FTE_INC_AMT,FTE_NEW_SAL,FTE_OLD_SAL,FTE_PT_HR,FTE_FT_HR "
                         + " FROM  EMP_PROS "
                         + " WHERE " + (emppors.TerID > 0 ? "TER_ID=@TER_ID" : " EMP_NO = @EMP_NO AND PAY_EFFECTIVE_DATE < @PAY_EFFECTIVE_DATE ")
                         + " ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            // Runs before the parameters are built so that the placeholders in the SQL and the
            // dictionary keys (ParamSyntax plus name) use the same prefix.
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            // All three values are bound whatever TerID is, even though the WHERE text refers only
            // to TER_ID or to EMP_NO and PAY_EFFECTIVE_DATE.
            param = new Dictionary<string, object>
                     {
                        {dbconn.ParamSyntax+"EMP_NO", emppors.Employee.No},
                        {dbconn.ParamSyntax+ "PAY_EFFECTIVE_DATE", emppors.PayeffectiveDate},
                        {dbconn.ParamSyntax+ "TER_ID", emppors.TerID}
                     };

            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dtableRecordRows, param);
                // A failure reported through dbconn.ErrMsg, rather than by an exception from
                // FillTable, is rethrown here so the caller sees it as an exception.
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
                // Clears the shared dictionary whether the query succeeded or threw, so no
                // parameter values stay on the instance after the call.
                param = null;
            }

            return dtableRecordRows;
        }

        /// <summary>
        /// Returns every career row of one employee, newest first by PAY_EFFECTIVE_DATE and then
        /// CAREERID. The result has the decrypted old salary, new salary and increment amount
        /// together with the date and CAREERID of each row.
        /// </summary>
        public DataTable LoadSalaryByEmpNoOrderByPayEffDateAndID(EmployeeProgression emppors, DbConnect dbconn)
        {
            String sqlQuery = "";
            DataTable dtableRecordRows = new DataTable();

            sqlQuery = "SELECT " + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT,PAY_EFFECTIVE_DATE,CAREERID "
                       + "FROM  EMP_PROS "
                       + " WHERE EMP_NO = @EMP_NO "
                       + " ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                     {
                          {dbconn.ParamSyntax+"EMP_NO", emppors.Employee.No},
                     };

            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dtableRecordRows, param);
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

            return dtableRecordRows;
        }

        /// <summary>
        /// Inserts a career row for emppros.EmpNo. Plain fields are bound as parameters.
        /// SALARY_SCALE and the NVC, NVCACCUM, NVCPERCENT, AIPERCENT, ANNUALINC and NVCMAX values
        /// are not bound; instead each value's ToString() text is passed through the encrypt
        /// wrappers and spliced straight into the VALUES list.
        /// </summary>
        public void InsertDefaultCareerDB(EmsDetailCareerItem emppros, DbConnect dbconn)
        {
            String sqlQuery = @"INSERT INTO EMP_PROS
        ([EMP_NO],[CODE],[PROGRESSION_DATE],[PAY_EFFECTIVE_DATE],[PERCENTAMT],[SALARY_SCALE],[IS_DELETE],
        [COMPANYCODE],[CLASSIFICATION_CODE],[CREATION_DATE],[PAY_GROUP],[LASTUPDATEDATE],[NVC],
        [NVCACCUM],[NVCPERCENT],[AIPERCENT],[ANNUALINC],[NVCMAX])
  VALUES(@EMP_NO,@CODE,@PROGRESSION_DATE,@PAY_EFFECTIVE_DATE,@PERCENTAMT, 
" + Query.Encrypt_Audit(emppros.SalarRange.ToString(), dbconn.IsEncrypt) + @",
 @IS_DELETE,
 @COMPANYCODE,@CLASSIFICATION_CODE,@CREATION_DATE, @PAY_GROUP,@LASTUPDATEDATE,
" + Query.Encrypt(emppros.Nvc.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.NvcAccum.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.NvcPercent.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.AnnualIncPer.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.AnnualAmt.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(emppros.NvcMax.ToString(), dbconn.IsEncrypt) + ")";

            // This replacement runs after the encrypted fragments are concatenated, so it applies
            // to the whole statement text, including those fragments.
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> 
                     {  
                        {dbconn.ParamSyntax+"EMP_NO", emppros.EmpNo},
                        {dbconn.ParamSyntax+ "CODE", emppros.Code},
                        {dbconn.ParamSyntax+ "PERCENTAMT", emppros.Percent},
            
                        {dbconn.ParamSyntax+ "IS_DELETE", emppros.Isdelete},
                        {dbconn.ParamSyntax+ "COMPANYCODE", emppros.CompanyCode},
                        {dbconn.ParamSyntax+ "CLASSIFICATION_CODE", emppros.Classification},
                        {dbconn.ParamSyntax+ "CREATION_DATE", emppros.CreationDate},
                        {dbconn.ParamSyntax+ "PAY_GROUP", emppros.PayGroup},
                        {dbconn.ParamSyntax+ "LASTUPDATEDATE", emppros.LastupdateDate}
                     };

            // An unset date (the default DateTime value) is stored as NULL rather than as that
            // minimum date. Any other value is bound as a DateTime.
            if (emppros.ProgressionDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", (DateTime)emppros.ProgressionDate);
            }

            // Same rule as the progression date: the default DateTime value becomes DBNull and any
            // other value is written as given.
            if (emppros.PayeffectiveDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", (DateTime)emppros.PayeffectiveDate);
            }


            try
            {
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);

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
        /// Finds the employee's latest career row and overwrites one column in it with
        /// obj.COLUMN_VALUE. It returns that row's pay period as a yyyymm string and, through
        /// OldCode, the column's previous value. OldCode is assigned before the UPDATE runs, so if
        /// the update fails the caller's variable already holds the old value.
        /// </summary>
        public string UpdateEmpProsFromGlobalChange(ref string OldCode, GlobalChangeSchema obj, DbConnect dbconn)
        {
            String sqlQuery = "";
            var dtCareer = new DataTable();

            int career_id = 0;
            string period = string.Empty;
            // Quotes the column name as a bracketed identifier and doubles any "]" inside it. For
            // example, A]B becomes [A]]B], which keeps the name from closing the brackets early. A
            // null name becomes [].
            string columnName = "[" + (obj.COLUMN_NAME ?? string.Empty).Replace("]", "]]") + "]";

            try
            {
                // The latest-row ordering here matches the other methods, so the UPDATE below
                // targets the same row they would report as current.
                sqlQuery = "SELECT TOP 1 CAREERID, PAY_EFFECTIVE_DATE, " + columnName + " FROM EMP_PROS WHERE EMP_NO = @EMP_NO "
                            + "ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax+"EMP_NO", obj.EMP_NO_VALUE},
                        };

                //table results
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dtCareer, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // With no row for the employee the method throws, so neither OldCode nor the table
                // is changed.
                if(dtCareer != null && dtCareer.Rows.Count > 0)
                {
                    career_id = Convert.ToInt32(dtCareer.Rows[0]["CAREERID"]);
                    // The DataTable column is looked up by the unquoted name, because the SELECT
                    // returns the column under its plain name. Trim and ToUpper normalise the old
                    // value before it is handed back.
                    OldCode = dtCareer.Rows[0][obj.COLUMN_NAME].ToString().Trim().ToUpper();
                    // Builds the period from the row's PAY_EFFECTIVE_DATE. The month is padded to
                    // two digits, so month 7 becomes "07" appended to the four-digit year, giving
                    // a six-character yyyymm string.
                    period = Convert.ToDateTime(dtCareer.Rows[0]["PAY_EFFECTIVE_DATE"]).Year.ToString() + Convert.ToDateTime(dtCareer.Rows[0]["PAY_EFFECTIVE_DATE"]).Month.ToString().PadLeft(2, '0');
                }
                else
                {
                    throw new Exception("Career record not found.");
                }

                // The update is keyed on CAREERID alone, so only the single row selected above
                // changes, even when the employee has other rows.
                sqlQuery = " UPDATE EMP_PROS\r\n "     
                                   + " SET " + columnName + " = @COLUMN_VALUE\r\n "          
                                   + " WHERE CAREERID = @CAREERID";

                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax+"CAREERID", career_id},
                            {dbconn.ParamSyntax+"COLUMN_VALUE", obj.COLUMN_VALUE},
                        };

                // Runs on dbconn.dbTrans, the same transaction handle as the SELECT.
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);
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
                // Disposes the lookup table on every path, including the not-found exception.
                dtCareer.Dispose();
            }
            return period;
        }

        /// <summary>
        /// Variant of the latest-row lookup without any date cut-off. It returns the newest row
        /// overall, or the TER_ID row when TerID is positive. It also returns the AWS fields,
        /// EMPLOYMENT_TYPE, WORKGROUP, SCHEME and COMPUTED_AMT.
        /// </summary>
        public DataTable LoadLatestRecordByEmpNoOrderByEffDateAndIDMCD(EmployeeProgression emppors, DbConnect dbconn)
        {
            String sqlQuery = "";
            DataTable dtableRecordRows = new DataTable();

            sqlQuery = "SELECT TOP 1 CODE,DEPARTMENT," + Query.Decrypt_Audit("SALARY_SCALE",dbconn.IsEncrypt) + " SALARY_SCALE, JOBLEVEL,SECTION,JOBGRADE,CATEGORY,OCCUPATION,GRADE,COST_CENTRE,DIVISION,CLASSIFICATION_CODE,COMPANYCODE"
                         + " ,INCRE_REVIEW_DATE ,NEXT_INCR_DATE,AWS_DATE,NEXT_AWS_DATE,IS_AWS,"
                         + Query.Decrypt("NEW_SALARY",dbconn.IsEncrypt) + " NEW_SALARY," + Query.Decrypt("OLD_SALARY",dbconn.IsEncrypt) + " OLD_SALARY," + Query.Decrypt("INCREMENT_AMT",dbconn.IsEncrypt) + " INCREMENT_AMT,SALTYPE,PERCENTAMT,IS_DELETE,PAY_GROUP"
                         + " ,REASONS,REMARKS," + Query.Decrypt("NVC",dbconn.IsEncrypt) + " NVC," + Query.Decrypt("NVCACCUM",dbconn.IsEncrypt) + " NVCACCUM," + Query.Decrypt("NVCPERCENT",dbconn.IsEncrypt) + " NVCPERCENT," + Query.Decrypt("AIPERCENT",dbconn.IsEncrypt) + " AIPERCENT," + Query.Decrypt("ANNUALINC",dbconn.IsEncrypt) + " ANNUALINC," + Query.Decrypt("NVCMAX",dbconn.IsEncrypt) + " NVCMAX,"
                          + Query.Decrypt("EXTRA_SALARY1",dbconn.IsEncrypt) + " EXTRA_SALARY1," + Query.Decrypt("EXTRA_SALARY2",dbconn.IsEncrypt) + " EXTRA_SALARY2," + Query.Decrypt("EXTRA_SALARY3",dbconn.IsEncrypt) + " EXTRA_SALARY3," + Query.Decrypt("EXTRA_SALARY4",dbconn.IsEncrypt) + " EXTRA_SALARY4," + Query.Decrypt("EXTRA_SALARY5",dbconn.IsEncrypt) + " EXTRA_SALARY5,"
                          + Query.Decrypt("EXTRA_SALARY6",dbconn.IsEncrypt) + " EXTRA_SALARY6," + Query.Decrypt("EXTRA_SALARY7",dbconn.IsEncrypt) + " EXTRA_SALARY7," + Query.Decrypt("EXTRA_SALARY8",dbconn.IsEncrypt) + " EXTRA_SALARY8," + Query.Decrypt("EXTRA_SALARY9",dbconn.IsEncrypt) + " EXTRA_SALARY9," + Query.Decrypt("EXTRA_SALARY10",dbconn.IsEncrypt) + " EXTRA_SALARY10,"
                          + Query.Decrypt("EXTRA_SALARY11",dbconn.IsEncrypt) + " EXTRA_SALARY11," + Query.Decrypt("EXTRA_SALARY12",dbconn.IsEncrypt) + " EXTRA_SALARY12,"
                         + Query.Decrypt("GROSS_PAY",dbconn.IsEncrypt) + " GROSS_PAY,EMPLOYMENT_TYPE,WORKGROUP,SCHEME,COMPUTED_AMT"
                         + " FROM  EMP_PROS "
                         + " WHERE " + (emppors.TerID > 0 ? "TER_ID=@TER_ID" : " EMP_NO = @EMP_NO") /*BECAUSE LIMITED TO EMPLOYEE LATEST MANPOWER RECORD FOR BENEFIT ENTRY*/
                         + " ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            // Only EMP_NO and TER_ID are bound, matching the two possible WHERE forms; no
            // effective-date parameter is used here.
            param = new Dictionary<string, object>
                     {
                        {dbconn.ParamSyntax+"EMP_NO", emppors.Employee.No},
                        {dbconn.ParamSyntax+ "TER_ID", emppors.TerID}
                     };

            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dtableRecordRows, param);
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

            return dtableRecordRows;
        }

        /// <summary>
        /// Returns each employee's latest career row whose NEXT_INCR_DATE month lies in the
        /// FROMPERIOD to TOPERIOD range. Employees are restricted to the given EMP_TYPE and to
        /// those with a blank or null LAST_PAYMENT_DATE. The department code must match a CODE row
        /// of category DEP, and that row supplies TIER and SUNSET_TIER. Rows without such a match
        /// are dropped by the join.
        /// </summary>
        public DataTable LoadEmployeeByIncrementDatePeriodAllDepartment(FilterBy obj, DbConnect dbconn)
        {
            // The inner query uses TOP (1) WITH TIES over ROW_NUMBER() partitioned by EMP_NO.
            // Every row numbered 1 ties, so exactly one row per employee survives: the one with
            // the newest PAY_EFFECTIVE_DATE, then the highest CAREERID. The period filter is
            // applied afterwards in the outer query, so an employee whose latest row falls outside
            // the range is left out even if an older row would match. INC_PERIOD and the outer
            // comparisons combine CONVERT style 120 cut to four characters (the year) with style
            // 101 cut to two (the month), giving a yyyymm string. A fixed-width string like this
            // compares in calendar order, which makes both bounds inclusive. obj.Query.XQuery and
            // UQuery are appended as raw SQL text after the EMP_NO test. They must therefore be a
            // valid continuation of the WHERE clause, and any "@" they contain is converted along
            // with the rest of the text.
            String sqlQuery = @"SELECT * FROM (SELECT TOP (1) WITH TIES T.CAREERID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.HIRED_DATE, NEXT_INCR_DATE AS INC_DATE,INCRE_REVIEW_DATE,
 DATEADD(YEAR,1,NEXT_INCR_DATE)NEXT_INC_DATE,T.NEW_SALARY,T.OLD_SALARY, 
 EMPLOYEE.PAY_GROUP, 
 (SELECT DAYWORKPERWEEK FROM PAYGROUPMASTER WHERE [YEAR]=@YEAR AND PAYGROUP=EMPLOYEE.PAY_GROUP)WORK_PER_WEEK,
 INCREMENT_AMT,T.EMPLOYMENT_TYPE,T.OCCUPATION,SCHEME,T.GRADE,T.DEPARTMENT,T.JOBGRADE,EDUCATION_CODE,
 CONVERT(CHAR(4), NEXT_INCR_DATE, 120) + CONVERT(CHAR(2), NEXT_INCR_DATE, 101)INC_PERIOD, 
 C.MAPCODE AS TIER,C.MAPFIELD AS SUNSET_TIER 
 FROM EMP_PROS T,EMPLOYEE,CODE C 
 WHERE 
 C.CODE = T.DEPARTMENT AND C.CATEGORY = 'DEP'
 AND EMPLOYEE.EMP_NO = T.EMP_NO 
 AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '')
 AND EMPLOYEE.EMP_TYPE = @EMPLOYMENT_TYPE  
 AND EMPLOYEE.EMP_NO <>'' " + obj.Query.XQuery + obj.Query.UQuery + @"
 GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,EMPLOYEE.HIRED_DATE,NEXT_INCR_DATE,INCRE_REVIEW_DATE,NEW_SALARY,OLD_SALARY,EMPLOYEE.PAY_GROUP,T.INCREMENT_AMT, 
 T.EMPLOYMENT_TYPE,T.OCCUPATION,SCHEME,T.GRADE,T.DEPARTMENT,T.JOBGRADE,EDUCATION_CODE, 
 MAPCODE,MAPFIELD,T.CODE,CAREERID,T.INCRE_REVIEW_DATE,T.PAY_EFFECTIVE_DATE 
 ORDER BY  
        ROW_NUMBER() OVER ( 
        PARTITION BY EMPLOYEE.EMP_NO 
 ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC 
 )) A 
 WHERE 
 CONVERT(CHAR(4), INC_DATE, 120) + CONVERT(CHAR(2), INC_DATE, 101) >= @FROMPERIOD
 AND CONVERT(CHAR(4), INC_DATE, 120) + CONVERT(CHAR(2), INC_DATE, 101) <= @TOPERIOD";

            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            // YEAR comes from obj.Period, not from the from/to periods, so WORK_PER_WEEK reflects
            // the pay group's settings for that single year. The scalar subquery needs at most one
            // PAYGROUPMASTER row per year and pay group; if none exists the column is NULL.
            param = new Dictionary<string, object>
                    {
                        {dbconn.ParamSyntax+"FROMPERIOD", obj.FromPeriod},
                        {dbconn.ParamSyntax+"TOPERIOD", obj.ToPeriod},
                        {dbconn.ParamSyntax+ "EMPLOYMENT_TYPE", obj.EmploymentType},
                        {dbconn.ParamSyntax+ "YEAR", obj.Period.Year}
                        };

            var dataRows = new DataTable();

            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dataRows, param);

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

            return dataRows;
        }

        /// <summary>
        /// Same query as the all-department version, with one added filter on
        /// EMPLOYEE.DEPARTMENT_CODE. That filter uses the employee master's department, not the
        /// DEPARTMENT column of the selected career row.
        /// </summary>
        public DataTable LoadEmployeeByIncrementDatePeriod(FilterBy obj, DbConnect dbconn)
        {
            String sqlQuery = @"SELECT * FROM (SELECT TOP (1) WITH TIES T.CAREERID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.HIRED_DATE, NEXT_INCR_DATE AS INC_DATE,INCRE_REVIEW_DATE,
 DATEADD(YEAR,1,NEXT_INCR_DATE)NEXT_INC_DATE,T.NEW_SALARY,T.OLD_SALARY, 
 EMPLOYEE.PAY_GROUP, 
 (SELECT DAYWORKPERWEEK FROM PAYGROUPMASTER WHERE [YEAR]=@YEAR AND PAYGROUP=EMPLOYEE.PAY_GROUP)WORK_PER_WEEK,
 INCREMENT_AMT,T.EMPLOYMENT_TYPE,T.OCCUPATION,SCHEME,T.GRADE,T.DEPARTMENT,T.JOBGRADE,EDUCATION_CODE,
 CONVERT(CHAR(4), NEXT_INCR_DATE, 120) + CONVERT(CHAR(2), NEXT_INCR_DATE, 101)INC_PERIOD, 
 C.MAPCODE AS TIER,C.MAPFIELD AS SUNSET_TIER 
 FROM EMP_PROS T,EMPLOYEE,CODE C 
 WHERE 
 C.CODE = T.DEPARTMENT AND C.CATEGORY = 'DEP'
 AND EMPLOYEE.EMP_NO = T.EMP_NO 
 AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '')
 AND EMPLOYEE.EMP_TYPE = @EMPLOYMENT_TYPE  
 AND EMPLOYEE.DEPARTMENT_CODE = @DEPARTMENT 
 AND EMPLOYEE.EMP_NO <>'' " + obj.Query.XQuery + obj.Query.UQuery + @"
 GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,EMPLOYEE.HIRED_DATE,NEXT_INCR_DATE,INCRE_REVIEW_DATE,NEW_SALARY,OLD_SALARY,EMPLOYEE.PAY_GROUP,T.INCREMENT_AMT, 
 T.EMPLOYMENT_TYPE,T.OCCUPATION,SCHEME,T.GRADE,T.DEPARTMENT,T.JOBGRADE,EDUCATION_CODE, 
 MAPCODE,MAPFIELD,T.CODE,CAREERID,T.INCRE_REVIEW_DATE,T.PAY_EFFECTIVE_DATE 
 ORDER BY  
        ROW_NUMBER() OVER ( 
        PARTITION BY EMPLOYEE.EMP_NO 
 ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC 
 )) A 
 WHERE 
 CONVERT(CHAR(4), INC_DATE, 120) + CONVERT(CHAR(2), INC_DATE, 101) >= @FROMPERIOD
 AND CONVERT(CHAR(4), INC_DATE, 120) + CONVERT(CHAR(2), INC_DATE, 101) <= @TOPERIOD";

            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            // Matches the all-department parameter set plus DEPARTMENT, taken from obj.Department.
            param = new Dictionary<string, object>
                    {
                        {dbconn.ParamSyntax+"FROMPERIOD", obj.FromPeriod},
                        {dbconn.ParamSyntax+"TOPERIOD", obj.ToPeriod},
                        {dbconn.ParamSyntax+ "EMPLOYMENT_TYPE", obj.EmploymentType},
                        {dbconn.ParamSyntax+ "DEPARTMENT", obj.Department},
                        {dbconn.ParamSyntax+ "YEAR", obj.Period.Year}
                        };

            var dataRows = new DataTable();

            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dataRows, param);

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

            return dataRows;
        }

        /// <summary>
        /// Joins one career row to its SALARY_INC rows by CAREERID, giving one result row per
        /// matching SALARY_INC row.
        /// </summary>
        public DataTable LoadLatestRecordBySalaryIncID(int CareerID, DbConnect dbconn)
        {
            String sqlQuery = "";
            DataTable dtableRecordRows = new DataTable();

            // SELECT * over both tables can repeat names such as NEW_SALARY, OLD_SALARY and
            // PROGRESSION_DATE. The short aliases (NS, OS, CS, ED, AID, INC_PERIOD, PD) give
            // callers unambiguous names for the SALARY_INC values. ISNULL makes a missing P_BONUS
            // read as 0. No decrypt wrapper is applied here, so values come back as stored.
            sqlQuery = "SELECT *,S.NEW_SALARY NS, S.OLD_SALARY OS,S.COMPUTED_SALARY CS,S.EFFECTIVE_DATE ED,"
                        + "S.ANNU_INC_DATE AID,S.PERIOD INC_PERIOD,ISNULL(S.P_BONUS,0)S_PB_BONUS,S.PB_RATING,"
                        + "S.PROGRESSION_DATE PD FROM EMP_PROS,SALARY_INC S \r\n"
                        + " WHERE EMP_PROS.CAREERID = S.CAREERID AND EMP_PROS.CAREERID = @CAREERID ";

            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                     {
                        {dbconn.ParamSyntax+"CAREERID", CareerID}
                     };


            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dtableRecordRows, param);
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

            return dtableRecordRows;
        }

        /// <summary>
        /// Returns the department, cost centre, section, division and company code from the
        /// employee's newest career row, using the same date-then-CAREERID ordering as the other
        /// latest-row lookups.
        /// </summary>
        public DataTable LoadDefaultLorrevexCareerDataByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dtableRecordRows = new DataTable();
            String sqlQuery = @" SELECT TOP 1 
DEPARTMENT,
COST_CENTRE,
SECTION,
DIVISION,COMPANYCODE FROM EMP_PROS
WHERE EMP_NO=@EmpNo
ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            // The key uses the mixed-case name EmpNo, matching the placeholder in the SQL text
            // above after the prefix replacement.
            param = new Dictionary<string, object>
                     {
                        {dbconn.ParamSyntax+"EmpNo", EmpNo}
                     };


            try
            {
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, dtableRecordRows, param);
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

            return dtableRecordRows;
        }
    }
}
