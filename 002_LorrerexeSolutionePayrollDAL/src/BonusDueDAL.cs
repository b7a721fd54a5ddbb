/*
 * Data access for bonus-due records: it reads and writes BONUS_DUE rows and BONU_MAP employee-type
 * mappings, shifts the AWS dates kept on EMP_PROS, and runs read queries over EMP_PROS, EMPLOYEE,
 * P_HTRX and ALLOWNCE that pick the employees due a bonus and gather their wage transactions. Most
 * methods follow one pattern: build the SQL, replace each '@' with dbconn.ParamSyntax, fill the
 * shared param field with keys that carry the same prefix, run the statement on dbconn.dbTrans,
 * turn a non-blank dbconn.ErrMsg into an exception, and null param in a finally block. The caller
 * owns the connection and its transaction. DeleteByAutoID returns the CAREERID and AWS dates of
 * the removed row, which is the shape ResetAwsDate reads to undo what
 * UpdateCareerBonusDateByCareerID did to EMP_PROS.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class BonusDueDAL
    {
        /// <summary>
        /// Name of the main table. The SQL strings in this class write the table name out in full
        /// instead of reading this constant.
        /// </summary>
        public const string tablename = "BONUS_DUE";
        /// <summary>
        /// Parameter set for the statement currently being run. Each method builds a new dictionary
        /// here and sets it back to null in its finally block, so it holds a value only while a
        /// call is running. Two calls on the same instance must not overlap.
        /// </summary>
        private Dictionary<string, object> param;

        public BonusDueDAL()
        {

        }

        /// <summary>
        /// Returns every column of every BONUS_DUE row. The query has no parameters, so it skips
        /// the ParamSyntax rewrite. An empty BONUS_DUE table gives a table with no rows, not an
        /// error.
        /// </summary>
        public DataTable Load(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string Query = "Select\r\n" +
                   "*\r\n" +
                   "From BONUS_DUE";
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt);
                // A failure that dbconn reports through ErrMsg instead of throwing is raised here
                // as an exception. Text that is blank after trimming counts as success. The same
                // check follows every database call in this class.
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
                // Load never sets param, but it clears it the same way the other methods do.
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Adds one BONUS_DUE row built from every persisted field of obj except AUTOID, which the
        /// statement does not supply. It returns 0 when the insert completes; any failure reaches
        /// the caller as the rethrown exception, not as a return value.
        /// </summary>
        public int Insert(BonusDue obj, DbConnect dbconn)
        {

            Employee Entity = new Employee();
            int reVal = 0;
            string Query = "INSERT INTO BONUS_DUE\r\n ( EMP_NO, \r\n     WORK_PAID_PERIOD, \r\n     TOTAL_WAGE, \r\n     BONUS_DUE_AMT, \r\n     IS_PAYMENT, \r\n     BONUS_CODE, \r\n     PERIOD,\r\n     CYCLE,\r\n     NEXT_AWS_DATE,\r\n     AWS_DATE,\r\n     IS_CONFIRMED,\r\n     CAREERID \r\n ) \r\n VALUES  ( @EMP_NO, \r\n           @WORK_PAID_PERIOD, \r\n           @TOTAL_WAGE, \r\n           @BONUS_DUE_AMT, \r\n           @IS_PAYMENT, \r\n           @BONUS_CODE, \r\n           @PERIOD, \r\n           @CYCLE,\r\n           @NEXT_AWS_DATE, \r\n           @AWS_DATE,\r\n           @IS_CONFIRMED,\r\n           @CAREERID \r\n         ) ";

            // Every '@' in the text is swapped for the connection's parameter prefix. The
            // dictionary keys below are built as ParamSyntax plus the bare name, so "@EMP_NO" in
            // the SQL and the key ParamSyntax+"EMP_NO" always end up as the same string, whatever
            // the prefix is.
            Query = Query.Replace("@", dbconn.ParamSyntax);

            // One entry per placeholder in the VALUES list. The order of the entries does not
            // matter, because values are matched by name and not by position.
            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"EMP_NO",obj.EMP_NO},
                 {dbconn.ParamSyntax+"WORK_PAID_PERIOD",obj.WORK_PAID_PERIOD},
                 {dbconn.ParamSyntax+"TOTAL_WAGE",obj.TOTAL_WAGE},
                 {dbconn.ParamSyntax+"BONUS_DUE_AMT",obj.BONUS_DUE_AMT},
                 {dbconn.ParamSyntax+"IS_PAYMENT",obj.IS_PAYMENT},
                 {dbconn.ParamSyntax+"PERIOD",obj.PERIOD},
                 {dbconn.ParamSyntax+"CYCLE",obj.CYCLE},
                 {dbconn.ParamSyntax+"BONUS_CODE",obj.BONUS_CODE},
                 {dbconn.ParamSyntax+"NEXT_AWS_DATE",obj.NEXT_AWS_DATE},
                 {dbconn.ParamSyntax+"AWS_DATE",obj.AWS_DATE},
                 {dbconn.ParamSyntax+"IS_CONFIRMED",obj.IS_CONFIRMED},
                 {dbconn.ParamSyntax+"CAREERID",obj.CAREERID},

            };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                reVal = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }


            return reVal;

        }

        /// <summary>
        /// Returns the bonus-due row with the given AUTOID, joined to its EMP_PROS career row
        /// through CAREERID and to EMPLOYEE through EMP_NO. Grade, type, occupation and job-grade
        /// codes are read from EMP_PROS; education code and hire date come from EMPLOYEE. If there
        /// is no match in any of the three tables, the result has no rows.
        /// </summary>
        public DataTable LoadbyID(int ID, DbConnect dbconn)
        {
            // Each scalar subquery looks up a code in CODE under its CATEGORY and shows it as the
            // upper-cased description followed by the code in brackets. In SQL Server a scalar
            // subquery that matches more than one row fails the whole query, so each CATEGORY and
            // CODE pair must be unique in CODE. SCHEME maps 'L' and 'F' to words; any other value
            // comes back as an empty string.
            string Query = @"SELECT E.GRADE,(SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.EMPLOYMENT_TYPE)+']') 
 FROM CODE WHERE CATEGORY = 'ETT' AND CODE = E.EMPLOYMENT_TYPE)EMPLOYMENT_TYPE,  
 CASE WHEN E.SCHEME = 'L' THEN  'LOCAL'  
      WHEN E.SCHEME = 'F' THEN 'FOREIGNER' 
 ELSE ''  
 END SCHEME,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.OCCUPATION)+']') FROM CODE WHERE CATEGORY = 'OCU' AND CODE = E.OCCUPATION)OCCUPATION,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.JOBGRADE)+']') FROM CODE WHERE CATEGORY = 'JOB' AND CODE = E.JOBGRADE)JOBGRADE,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(EMPLOYEE.EDUCATION_CODE)+']') FROM CODE WHERE CATEGORY = 'EDU' AND CODE = EMPLOYEE.EDUCATION_CODE)EDUCATION_CODE,  
 EMPLOYEE.HIRED_DATE, E.INCRE_REVIEW_DATE,S.TOTAL_WAGE,S.BONUS_DUE_AMT,S.PERIOD,S.WORK_PAID_PERIOD  
 FROM BONUS_DUE S,EMP_PROS E,EMPLOYEE
 WHERE E.CAREERID = S.CAREERID  
 AND E.EMP_NO = EMPLOYEE.EMP_NO  
 AND S.AUTOID = @AUTOID";

            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"AUTOID",ID}
             };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Overwrites the bonus code, amount, payment flag, period and cycle of a single BONUS_DUE
        /// row found by AUTOID. The BONUS_AMT placeholder fills the BONUS_DUE_AMT column. If no row
        /// has that AUTOID, nothing changes and no error is raised by this method.
        /// </summary>
        public void UpdateBonusDueByID(int ID, string IsPayment, string BonusCode, decimal BonusAmt, string PERIOD, string CYCLE, DbConnect dbconn)
        {
            string Query = @"
 UPDATE BONUS_DUE
 SET    [BONUS_CODE]=@BONUS_CODE,BONUS_DUE_AMT=@BONUS_AMT, IS_PAYMENT=@IS_PAYMENT, PERIOD=@PERIOD, CYCLE=@CYCLE WHERE AUTOID=@AUTOID";

            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"AUTOID",ID},
                 {dbconn.ParamSyntax+"BONUS_CODE",BonusCode},
                 {dbconn.ParamSyntax+"IS_PAYMENT",IsPayment},
                 {dbconn.ParamSyntax+"BONUS_AMT",BonusAmt},
                 {dbconn.ParamSyntax+"PERIOD",PERIOD},
                  {dbconn.ParamSyntax+"CYCLE",CYCLE}

             };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Writes the payment flag, bonus amount, total wage and paid-period count from obj into
        /// the row identified by obj.AUTOID. Unlike Insert, it leaves the period, cycle, bonus code
        /// and AWS dates of the row as they are.
        /// </summary>
        public void UpdateIsPaymentByID(BonusDue obj, DbConnect dbconn)
        {
            string Query = @"
 UPDATE BONUS_DUE
 SET    [IS_PAYMENT]=@IS_PAYMENT,BONUS_DUE_AMT=@BONUS_AMT,TOTAL_WAGE=@TOTAL_WAGE,WORK_PAID_PERIOD=@WORK_PAID_PERIOD WHERE AUTOID=@AUTOID";

            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"AUTOID",obj.AUTOID},
                 {dbconn.ParamSyntax+"IS_PAYMENT",obj.IS_PAYMENT},
                 {dbconn.ParamSyntax+"BONUS_AMT",obj.BONUS_DUE_AMT},
                 {dbconn.ParamSyntax+"TOTAL_WAGE",obj.TOTAL_WAGE},
                 {dbconn.ParamSyntax+"WORK_PAID_PERIOD",obj.WORK_PAID_PERIOD}

             };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Sets the payment flag of one row back to the literal 'N'. Only AUTOID is taken from the
        /// caller.
        /// </summary>
        public void UpdateIsPaymentByID(int ID, DbConnect dbconn)
        {
            string Query = @"
 UPDATE BONUS_DUE
 SET    [IS_PAYMENT]= 'N' WHERE AUTOID=@AUTOID";

            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"AUTOID",ID}
             };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Moves the AWS dates on the EMP_PROS career row that obj.CAREERID names, not on
        /// BONUS_DUE. The previous AWS_DATE is kept in LAST_AWS_DATE, and the new current and next
        /// dates come from obj.
        /// </summary>
        public void UpdateCareerBonusDateByCareerID(BonusDue obj, DbConnect dbconn)
        {
            // SQL Server evaluates every right-hand side in a SET list against the row as it was
            // before the update. So LAST_AWS_DATE receives the old AWS_DATE even though AWS_DATE
            // is assigned in the same statement. ResetAwsDate relies on this to reverse the shift.
            string Query = @"
 UPDATE EMP_PROS
 SET    LAST_AWS_DATE=AWS_DATE, AWS_DATE=@AWS_DATE,NEXT_AWS_DATE=@NEXT_AWS_DATE WHERE CAREERID=@CAREERID";

            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"CAREERID",obj.CAREERID},
                 {dbconn.ParamSyntax+"AWS_DATE",obj.AWS_DATE},
                 {dbconn.ParamSyntax+"NEXT_AWS_DATE",obj.NEXT_AWS_DATE}

             };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Deletes the BONUS_DUE row with the given AUTOID and returns what it held, so that the
        /// caller can restore the career's AWS dates afterwards.
        /// </summary>
        public DataTable DeleteByAutoID(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The OUTPUT clause makes the DELETE produce a result set, which is why the statement
            // runs through FillTable instead of ExecuteNonQuery. The returned CAREERID, AWS_DATE
            // and NEXT_AWS_DATE columns are exactly the ones ResetAwsDate reads. If no row
            // matches, the table has no rows.
            string Query = "DELETE\r\n" +
                   " FROM BONUS_DUE OUTPUT DELETED.CAREERID,DELETED.AWS_DATE,DELETED.NEXT_AWS_DATE\r\n" +
                " WHERE\r\n" +
                " [AUTOID] = @AUTOID ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"AUTOID",ID}
            };
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Lists the bonus-due rows of one period and cycle, together with the employee's name and
        /// type description, narrowed by the filter's extra conditions. GetMTITE chooses between
        /// two disjoint groups: employees with OCCUPATION_CODE 'M-TITE' and type 'MRRT', or
        /// everyone else whose type is in filter.EmploymentType.
        /// </summary>
        public DataTable LoadBonusDueAmount(FilterBy filter, DbConnect dbconn, bool GetMTITE = false)
        {
            // Only PERIOD and CYCLE are bound as parameters; everything else is pasted into the
            // text. XQuery and UQuery are appended as they are. EmploymentType goes between
            // quotes, so several types must come as A','B. An IsPayment equal to two single quotes
            // drops the payment condition; any other value goes inside IN (...) and so must
            // already be a quoted list. A non-empty RetentionCode is appended after AND as a
            // complete condition.
            string Query = "SELECT AUTOID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_TYPE,(SELECT [DESC] FROM CODE WHERE CATEGORY = 'ETT' AND CODE = EMPLOYEE.EMP_TYPE)EMP_TYPE_DESC, WORK_PAID_PERIOD,TOTAL_WAGE,BONUS_DUE_AMT,IS_PAYMENT,BONUS_CODE,AWS_DATE,CYCLE,PERIOD,NEXT_AWS_DATE,CAREERID \r\n"
                            + " FROM BONUS_DUE B, EMPLOYEE \r\n"
                            + " WHERE B.PERIOD = @PERIOD \r\n"
                            + " AND B.CYCLE = @CYCLE \r\n"
                            + " AND EMPLOYEE.EMP_NO = B.EMP_NO \r\n"
                            + " AND EMPLOYEE.EMP_NO <> '' " + filter.Query.XQuery + filter.Query.UQuery +
                            (GetMTITE ? " AND EMPLOYEE.OCCUPATION_CODE = 'M-TITE' AND EMPLOYEE.EMP_TYPE = 'MRRT'" : " AND EMPLOYEE.OCCUPATION_CODE <> 'M-TITE' AND EMPLOYEE.EMP_TYPE IN ('" + filter.EmploymentType + "')") + @"
 " + (filter.IsPayment == "''" ? "" : " AND IS_PAYMENT IN (" + filter.IsPayment + ")") +
 (string.IsNullOrEmpty(filter.RetentionCode) ? " " : @"
 AND " + filter.RetentionCode + "");

            // The rewrite runs after the filter fragments are appended, so any '@' inside XQuery,
            // UQuery, EmploymentType, IsPayment or RetentionCode is rewritten as well.
            Query = Query.Replace("@", dbconn.ParamSyntax);

            // PERIOD comes from filter.Period.Value and CYCLE from filter.Period.sCycle. These are
            // the only two values bound in this query.
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"PERIOD",filter.Period.Value},
                {dbconn.ParamSyntax+"CYCLE",filter.Period.sCycle}
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Same listing as LoadBonusDueAmount, built the same way, with one extra bound condition
        /// that keeps only employees whose EMPLOYEE.DEPARTMENT_CODE equals filter.Department. No
        /// 'ALL' value is special-cased here, so the caller must pass a real department code.
        /// </summary>
        public DataTable LoadBonusDueAmountByDepartment(FilterBy filter, DbConnect dbconn, bool GetMTITE = false)
        {
            string Query = "SELECT  AUTOID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMP_TYPE,(SELECT [DESC] FROM CODE WHERE CATEGORY = 'ETT' AND CODE = EMPLOYEE.EMP_TYPE)EMP_TYPE_DESC, WORK_PAID_PERIOD,TOTAL_WAGE,BONUS_DUE_AMT,IS_PAYMENT,BONUS_CODE,AWS_DATE,CYCLE,PERIOD,NEXT_AWS_DATE,CAREERID \r\n"
                            + " FROM BONUS_DUE B, EMPLOYEE \r\n"
                            + " WHERE B.PERIOD = @PERIOD \r\n"
                            + " AND B.CYCLE = @CYCLE \r\n"
                            + " AND EMPLOYEE.EMP_NO = B.EMP_NO \r\n"
                            + " AND EMPLOYEE.DEPARTMENT_CODE =@DEPARTMENT_CODE \r\n"
                            + " AND EMPLOYEE.EMP_NO <> '' " + filter.Query.XQuery + filter.Query.UQuery +
                            (GetMTITE ? " AND EMPLOYEE.OCCUPATION_CODE = 'M-TITE' AND EMPLOYEE.EMP_TYPE = 'MRRT'" : " AND EMPLOYEE.OCCUPATION_CODE <> 'M-TITE' AND EMPLOYEE.EMP_TYPE IN ('" + filter.EmploymentType + "')") + @"
 " + (filter.IsPayment == "''" ? "" : " AND IS_PAYMENT IN (" + filter.IsPayment + ")") +
 (string.IsNullOrEmpty(filter.RetentionCode) ? " " : @"
 AND " + filter.RetentionCode + "");

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"DEPARTMENT_CODE",filter.Department},
                {dbconn.ParamSyntax+"PERIOD",filter.Period.Value},
                {dbconn.ParamSyntax+"CYCLE",filter.Period.sCycle}
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Sets the payment flag on every BONUS_DUE row of one career, in every period and cycle,
        /// not only on a single row.
        /// </summary>
        public void UpdateIsPaymentByCareerID(string IsPayment,int CareerID, DbConnect dbconn)
        {
            string Query = "UPDATE BONUS_DUE SET IS_PAYMENT = @IS_PAYMENT WHERE CAREERID=@CAREERID";

            Query = Query.Replace("@",dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"IS_PAYMENT",IsPayment },
                {dbconn.ParamSyntax+"CAREERID",CareerID }
            };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);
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
        /// Returns one bonus-due row by AUTOID with the employee's details. Unlike LoadbyID, this
        /// query takes the code columns from EMPLOYEE and not from EMP_PROS, and it also resolves
        /// the nationality and department codes. Each lookup is shown as the upper-cased
        /// description followed by the code in brackets.
        /// </summary>
        public DataTable LoadBonusDueDetailByID( int ID, DbConnect dbconn)
        {
            string Query = "SELECT S.EMP_NO,S.PERIOD,S.AUTOID,S.BONUS_DUE_AMT,S.TOTAL_WAGE,S.WORK_PAID_PERIOD,S.AWS_DATE,E.CONFIRM_ON_DATE,IS_PAYMENT, \r\n"
             +" E.GRADE,(SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.EMP_TYPE)+']') FROM CODE WHERE CATEGORY = 'ETT' AND CODE = E.EMP_TYPE)EMPLOYMENT_TYPE,  \r\n"
             +" (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.OCCUPATION_CODE)+']') FROM CODE WHERE CATEGORY = 'OCU' AND CODE = E.OCCUPATION_CODE)OCCUPATION,  \r\n"
             +" (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.JOB_GRADE_CODE)+']') FROM CODE WHERE CATEGORY = 'JOB' AND CODE = E.JOB_GRADE_CODE)JOBGRADE,  \r\n"
             +" (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.EDUCATION_CODE)+']') FROM CODE WHERE CATEGORY = 'EDU' AND CODE = E.EDUCATION_CODE)EDUCATION_CODE,  \r\n"
             +" (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.NATIONAL_CODE)+']') FROM CODE WHERE CATEGORY = 'NAT' AND CODE = E.NATIONAL_CODE)NATIONAL_CODE,  \r\n"
             +" (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.DEPARTMENT_CODE)+']') FROM CODE WHERE CATEGORY = 'DEP' AND CODE = E.DEPARTMENT_CODE)DEPARTMENT_CODE,  \r\n"
             +" E.HIRED_DATE \r\n"
             +" FROM BONUS_DUE S,EMPLOYEE E \r\n"
             +" WHERE E.EMP_NO = S.EMP_NO  \r\n"
             +" AND S.AUTOID = @AUTOID  ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"AUTOID",ID}
            };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Deletes the BONUS_DUE rows of one period that have the given payment flag, for the
        /// employees in an employment-type group and, optionally, in one department.
        /// </summary>
        public void DeleteByPeriodAndIsPay(FilterBy obj, DbConnect dbconn)
        {
            string EMPTYPE = "";
            string Query = "";
            // The group code is turned into a list fragment that already includes the inner quote
            // marks, so wrapping it in (' ') gives a valid IN list. For example, "HR" becomes
            // ('HRRT','HRNC'). Any value other than "HR" or "MS" falls through to 'HRIC' alone.
            if (obj.EmploymentType == "HR")
            {
                EMPTYPE = "HRRT','HRNC";
            }
            else if (obj.EmploymentType == "MS")
            {
                EMPTYPE = "MRRT','MRPE','MRPO','SAEE','SATM','SAGA";
            }
            else
            {
                EMPTYPE = "HRIC";
            }
            // "ALL" leaves out the department condition; any other value is matched against
            // EMPLOYEE.DEPARTMENT_CODE.
            if (obj.Department == "ALL")
            {
                Query = @"DELETE FROM BONUS_DUE WHERE EMP_NO IN 
 (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_TYPE IN ('" + EMPTYPE + "')) AND PERIOD = @PERIOD AND IS_PAYMENT =@IS_PAYMENT ";
            }
            else
            {
                Query = @"DELETE FROM BONUS_DUE WHERE EMP_NO IN 
 (SELECT EMP_NO FROM EMPLOYEE WHERE DEPARTMENT_CODE = @DEPARTMENT_CODE
 AND EMP_TYPE IN ( '" + EMPTYPE + "')) AND PERIOD = @PERIOD AND IS_PAYMENT =@IS_PAYMENT ";
            }

            // For "MS", the query built above is replaced by one that also takes in employees with
            // OCCUPATION_CODE 'M-TITE', whatever their type. The OR is put in parentheses so that
            // the department condition still applies to both halves.
            if (obj.EmploymentType == "MS")
            {
                if (obj.Department == "ALL")
                {
                    Query = @"DELETE FROM BONUS_DUE WHERE EMP_NO IN 
 (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_TYPE IN('" + EMPTYPE + "')  OR OCCUPATION_CODE ='M-TITE') AND PERIOD = @PERIOD AND IS_PAYMENT =@IS_PAYMENT ";
                }
                else
                {
                    Query = @"DELETE FROM BONUS_DUE WHERE EMP_NO IN 
 (SELECT EMP_NO FROM EMPLOYEE WHERE DEPARTMENT_CODE = @DEPARTMENT_CODE
 AND (EMP_TYPE IN ('" + EMPTYPE + "')  OR OCCUPATION_CODE ='M-TITE')) AND PERIOD = @PERIOD AND IS_PAYMENT =@IS_PAYMENT ";
                }
            }

            Query = Query.Replace("@", dbconn.ParamSyntax);


            // DEPARTMENT_CODE and EMP_TYPE are bound in every case. The SQL refers to
            // DEPARTMENT_CODE only when Department is not "ALL", and the type list is pasted in,
            // not bound.
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"PERIOD",obj.Period.Value},
                {dbconn.ParamSyntax+"DEPARTMENT_CODE",obj.Department},
                {dbconn.ParamSyntax+"EMP_TYPE",obj.EmploymentType},
                {dbconn.ParamSyntax+"IS_PAYMENT",obj.IsPayment}
            };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Deletes one BONUS_DUE row by AUTOID without returning its contents. Use DeleteByAutoID
        /// instead when the career's AWS dates must be restored afterwards.
        /// </summary>
        public void Delete(int ID, DbConnect dbconn)
        {
            string Query = "DELETE\r\nFROM BONUS_DUE\r\nWHERE\r\n[AUTOID] = @AUTOID ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"AUTOID",ID}
            };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Marks an employee's rows for one period with payment flag 'T' and records the next bonus
        /// period on them. Every cycle of that period is updated.
        /// </summary>
        public void UpdateBonusDueFromProcessTransfer(string Period, string NextBonusPeriod, string EmpNo, DbConnect dbconn)
        {
            string Query = "UPDATE BONUS_DUE SET IS_PAYMENT = 'T', NEXT_BONUS_PERIOD = @NEXT_BONUS_PERIOD WHERE EMP_NO=@EMP_NO AND PERIOD=@PERIOD";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"NEXT_BONUS_PERIOD",NextBonusPeriod },
                {dbconn.ParamSyntax+"EMP_NO",EmpNo },
                {dbconn.ParamSyntax+"PEriOD",Period }
            };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);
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
        /// Finds the employees whose current AWS date falls between filter.FromPeriod and
        /// filter.ToPeriod and who have no last payment date. It returns one career row per
        /// employee, with NOW_AWS_DATE set to the stored next AWS date and NEXT_AWS_DATE moved one
        /// year further on. The filter's XQuery and UQuery fragments are appended to the inner
        /// WHERE clause as they are.
        /// </summary>
        public DataTable GetElegibleEmployeeForBonus(FilterBy filter, string OcuCode, DbConnect dbconn)
        {
            string Query = @"SELECT * FROM (SELECT TOP (1) WITH TIES T.CAREERID, PAY_EFFECTIVE_DATE, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,T.NEXT_AWS_DATE AS NOW_AWS_DATE,
 DATEADD(YEAR,1,NEXT_AWS_DATE)NEXT_AWS_DATE,T.EMPLOYMENT_TYPE,CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE,  
 T.OCCUPATION,T.AWS_DATE 
 FROM EMP_PROS T,EMPLOYEE  
 WHERE  
 EMPLOYEE.EMP_NO = T.EMP_NO  
 AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '') 
 AND EMPLOYEE.EMP_NO <> '' " + filter.Query.XQuery + filter.Query.UQuery;

            // For "ME" and "SE", employees confirmed on or after the cutoff date are left out when
            // IsNextAWSUpdate is "T" or UnconfirmedStaff is set. Other groups never get this
            // condition.
            if (filter.EmploymentType == "ME" || filter.EmploymentType == "SE")
            {
                if (filter.IsNextAWSUpdate == "T")
                {
                    Query = Query + @"
  AND EMPLOYEE.CONFIRM_ON_DATE < @CONFIRM_ON_DATE ";
                }
                else
                {
                    if (filter.UnconfirmedStaff)
                        Query = Query + @"
  AND EMPLOYEE.CONFIRM_ON_DATE < @CONFIRM_ON_DATE ";
                }
            }
            // Any department other than "ALL" is matched against the career row's DEPARTMENT, not
            // against EMPLOYEE.
            if (filter.Department != "ALL")
                Query = Query + @"
 AND T.DEPARTMENT = @DEPARTMENT  ";
            // A non-empty PROCESS_EMPNO limits the search to that one employee. The EMP_NO
            // parameter is bound in every case.
            if (filter.PROCESS_EMPNO.ToString() != string.Empty)
                Query = Query + @"
 AND EMPLOYEE.EMP_NO = @EMP_NO ";


            // TOP (1) WITH TIES ordered by ROW_NUMBER keeps every row numbered 1, which is one row
            // per employee: the career with the latest PAY_EFFECTIVE_DATE, with ties going to the
            // highest CAREERID. The GROUP BY lists every selected column, so identical join rows
            // collapse before they are numbered.
            Query = Query + @"
 GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,NEXT_AWS_DATE,T.AWS_DATE,T.EMPLOYMENT_TYPE,T.OCCUPATION,CAREERID, PAY_EFFECTIVE_DATE,CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE ORDER BY   
        ROW_NUMBER() OVER (  
        PARTITION BY EMPLOYEE.EMP_NO  
 ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC  
 )) A  
 WHERE  ";

            // The outer WHERE clause begins with one of these type conditions, and the period
            // range below is joined to it with AND. So filter.EmploymentType has to be one of the
            // five listed codes for the finished text to hold a condition straight after WHERE.
            if (filter.EmploymentType == "HR")
                Query = Query + @"
 EMPLOYMENT_TYPE IN ('HRRT','HRCO') ";
            else if (filter.EmploymentType == "IC")
                Query = Query + @"
 EMPLOYMENT_TYPE = 'HRIC' ";
            else if (filter.EmploymentType == "ME")
                Query = Query + @"
 EMPLOYMENT_TYPE IN ('MRRT','MRPE','MRPO','HRFM','MRGE','HRGE') ";
            else if (filter.EmploymentType == "SE")
                Query = Query + @"
 EMPLOYMENT_TYPE IN ('SAEE','SATM','SAGA') ";
            else if (filter.EmploymentType == "ML")
                Query = Query + @"
 EMPLOYMENT_TYPE IN('MRRT')";

            // Style 120 begins with the four-digit year and style 101 with the two-digit month, so
            // the expression turns NOW_AWS_DATE into a yyyyMM string. That string is compared as
            // text with FROMPERIOD and TOPERIOD; for example, a date in month 07 of year 2030
            // gives "203007".
            Query = Query + @"
 AND CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) >= @FROMPERIOD 
 AND CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) <= @TOPERIOD ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            // Period.Value is read as yyyyMM. The first day of that month plus one month minus one
            // day is the last day of the month: month 04 gives day 30, and month 02 of a leap year
            // gives day 29. A value that is not in that form makes ParseExact throw before any
            // query runs.
            DateTime date = DateTime.ParseExact(filter.Period.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            date = date.AddMonths(1);

            // OCCUPATION is bound here as well. Every parameter is supplied, whether or not the
            // conditions above put its placeholder into the text.
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"FROMPERIOD",filter.FromPeriod},
                {dbconn.ParamSyntax+"TOPERIOD",filter.ToPeriod},
                 {dbconn.ParamSyntax+"DEPARTMENT",filter.Department},
                 {dbconn.ParamSyntax+"OCCUPATION",OcuCode},
                 {dbconn.ParamSyntax+"CONFIRM_ON_DATE",date.AddDays(-1) },
                 {dbconn.ParamSyntax+"EMP_NO",filter.PROCESS_EMPNO }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Same search as GetElegibleEmployeeForBonus, with a smaller set of type groups. This
        /// version does not return AWS_DATE, applies the confirmation cutoff only through
        /// UnconfirmedStaff, and uses a year-end cutoff date.
        /// </summary>
        public DataTable GetElegibleEmployeeForBonusMTITE(FilterBy filter, string OcuCode, DbConnect dbconn)
        {
            string Query = @"SELECT * FROM (SELECT TOP (1) WITH TIES T.CAREERID, PAY_EFFECTIVE_DATE, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,T.NEXT_AWS_DATE AS NOW_AWS_DATE,
 DATEADD(YEAR,1,NEXT_AWS_DATE)NEXT_AWS_DATE,T.EMPLOYMENT_TYPE,CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE,  
 T.OCCUPATION 
 FROM EMP_PROS T,EMPLOYEE  
 WHERE  
 EMPLOYEE.EMP_NO = T.EMP_NO  
 AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '') 
 AND EMPLOYEE.EMP_NO <> '' " + filter.Query.XQuery + filter.Query.UQuery;

            if (filter.UnconfirmedStaff)
                Query = Query + @"
  AND EMPLOYEE.CONFIRM_ON_DATE < @CONFIRM_ON_DATE ";
            if (filter.Department != "ALL")
                Query = Query + @"
 AND T.DEPARTMENT = @DEPARTMENT  ";
            if (filter.PROCESS_EMPNO.ToString() != string.Empty)
                Query = Query + @"
 AND EMPLOYEE.EMP_NO = @EMP_NO ";


            Query = Query + @"
 GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,NEXT_AWS_DATE,T.AWS_DATE,T.EMPLOYMENT_TYPE,T.OCCUPATION,CAREERID, PAY_EFFECTIVE_DATE, CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE ORDER BY   
        ROW_NUMBER() OVER (  
        PARTITION BY EMPLOYEE.EMP_NO  
 ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC  
 )) A  
 WHERE  ";

            // Here the "HR" group means type 'MRRT' together with the occupation code given in
            // OcuCode. As in the method above, filter.EmploymentType has to match one of these
            // branches for the WHERE clause to begin with a condition.
            if (filter.EmploymentType == "HR")
                Query = Query + @"
 EMPLOYMENT_TYPE ='MRRT' AND OCCUPATION = @OCCUPATION ";
            else if (filter.EmploymentType == "IC")
                Query = Query + @"
 EMPLOYMENT_TYPE = 'HRIC' ";
            else if (filter.EmploymentType == "ME")
                Query = Query + @"
 EMPLOYMENT_TYPE IN ('MRRT','MRPE','MRPO','HRFM') ";
            else if (filter.EmploymentType == "SE")
                Query = Query + @"
 EMPLOYMENT_TYPE IN ('SAEE','SATM','SAGA') ";

            Query = Query + @"
 AND CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) >= @FROMPERIOD 
 AND CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) <= @TOPERIOD ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"FROMPERIOD",filter.FromPeriod},
                {dbconn.ParamSyntax+"TOPERIOD",filter.ToPeriod},
                 {dbconn.ParamSyntax+"DEPARTMENT",filter.Department},
                 {dbconn.ParamSyntax+"OCCUPATION",OcuCode},
                 {dbconn.ParamSyntax+"CONFIRM_ON_DATE",Convert.ToDateTime(filter.Period.Value.Substring(0,4).ToString()+"-12-31") },
                 {dbconn.ParamSyntax+"EMP_NO",filter.PROCESS_EMPNO }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Totals each employee's P_HTRX amounts per period and cycle, for the bonus pay codes and
        /// the E and M cycles within the period range. ROW_NUMBER numbers each employee's groups by
        /// period in ascending order. Within one period, 'M' sorts before 'E' because the cycle is
        /// sorted in descending order.
        /// </summary>
        public DataTable GetTransactionByEligibleHourlyRatedEmployee(FilterBy obj, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            // Both IN lists are produced by BonusDueAWSDAL.BindInList from the given value, a name
            // stem and listParams. The fragment it returns is placed between the parentheses.
            string Query = "\r\n" +
 "  SELECT ROW_NUMBER() OVER (PARTITION BY e.EMP_NO ORDER BY e.EMP_NO,p.PERIOD ASC,p.CYCLE DESC) ID,SUM(p.AMT_EE)AMT_EE, \r\n" +
 " p.PERIOD,e.EMP_NO,p.CYCLE \r\n" +
 " FROM dbo.P_HTRX p, EMPLOYEE e\r\n" +
 " WHERE "+
 " p.CYCLE IN ('E','M') \r\n" +
 " AND p.PAYCODE IN (" + BonusDueAWSDAL.BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn) + ") \r\n" +
 " AND p.PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \r\n" +
 " AND p.EMPCODE = e.EMP_NO  \r\n" +
 " AND e.EMP_NO = e.EMP_NO \r\n" +
 " AND e.EMP_NO in (" + BonusDueAWSDAL.BindInList(obj.EmpNo, "EMPNO", listParams, dbconn) + ") \r\n" +
 " GROUP BY p.PERIOD,e.EMP_NO,p.CYCLE \r\n" +
 " order by e.EMP_NO,ID  ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"PERIOD",obj.Period.Value},
                 {dbconn.ParamSyntax+"FROMPERIOD",obj.FromPeriod},
                 {dbconn.ParamSyntax+"TOPERIOD",obj.ToPeriod},
                 {dbconn.ParamSyntax+"NUMBEROFCYCLE",obj.NumberOfCycle},
                 {dbconn.ParamSyntax+"IS_PAYMENT",obj.IsPayment},
                 {dbconn.ParamSyntax+"CYCLE",obj.Period.sCycle},


            };
            // param is created from scratch above, so whatever BindInList stored in listParams has
            // to be copied in after that assignment. Dictionary.Add throws if a key repeats, so
            // keys from the list must not clash with the fixed ones.
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Returns one row per employee: the summed bonus-code amounts in the period range, plus
        /// WORK_PAID_PERIOD. WORK_PAID_PERIOD counts period and cycle groups, not distinct periods.
        /// For example, amounts of 500 (period A, cycle M), 300 (period A, cycle E) and 700 (period
        /// B, cycle M) give AMT_EE 1500 and WORK_PAID_PERIOD 3. No cycle filter applies here.
        /// </summary>
        public DataTable GetTransactionByEligibleMonthlyRateEmployee(FilterBy obj, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string Query = " SELECT SUM(A.AMT_EE)AMT_EE,EMP_NO,COUNT(A.PERIOD)WORK_PAID_PERIOD FROM ( \r\n"
 +" SELECT SUM(AMT_EE)AMT_EE,EMPCODE EMP_NO, PERIOD,CYCLE FROM P_HTRX \r\n"
 +" WHERE EMPCODE IN (" + BonusDueAWSDAL.BindInList(obj.EmpNo, "EMPNO", listParams, dbconn) + ")  \r\n"
 +" AND PAYCODE IN (" + BonusDueAWSDAL.BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn) + ")  \r\n"
 +" AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \r\n"
 +" GROUP BY EMPCODE,EMPCODE, PERIOD,CYCLE)A \r\n"
 +" GROUP BY A.EMP_NO ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"YEAR",obj.Period.Value.Substring(0,4)},
                 {dbconn.ParamSyntax+"FROMPERIOD",obj.FromPeriod},
                 {dbconn.ParamSyntax+"TOPERIOD",obj.ToPeriod}
                 };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Same inner grouping as GetTransactionByEligibleMonthlyRateEmployee, returned as one row
        /// per employee, period and cycle, without the outer total and count.
        /// </summary>
        public DataTable GetTransactionByEligibleMonthlyRateEmployeeInMultipleRow(FilterBy obj, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string Query = "\r\n SELECT SUM(AMT_EE)AMT_EE,EMPCODE EMP_NO, PERIOD,CYCLE FROM P_HTRX \r\n"
 +" WHERE EMPCODE IN (" + BonusDueAWSDAL.BindInList(obj.EmpNo, "EMPNO", listParams, dbconn) + ")  \r\n"
 +" AND PAYCODE IN (" + BonusDueAWSDAL.BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn) + ")  \r\n"
 +" AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \r\n"
 +" GROUP BY EMPCODE,EMPCODE, PERIOD,CYCLE";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"YEAR",obj.Period.Value.Substring(0,4)},
                 {dbconn.ParamSyntax+"FROMPERIOD",obj.FromPeriod},
                 {dbconn.ParamSyntax+"TOPERIOD",obj.ToPeriod}
                 };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Same grouping as the multiple-row query, but EmpNo and IsBonusCode are pasted between
        /// quotes instead of being bound. A single value works as it is; several values must be
        /// given as A','B.
        /// </summary>
        public DataTable GetPerformanceBonusMultiPle(FilterBy obj, DbConnect dbconn)
        {
            string Query = " \r\n SELECT SUM(AMT_EE)AMT_EE,EMPCODE EMP_NO, PERIOD,CYCLE FROM P_HTRX \r\n"
 +" WHERE EMPCODE IN ('" + obj.EmpNo + "')  \r\n"
 +" AND PAYCODE IN ('" + obj.IsBonusCode + "')  \r\n"
 +" AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \r\n"
 +" GROUP BY EMPCODE,EMPCODE,PERIOD,CYCLE ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"YEAR",obj.Period.Value.Substring(0,4)},
                 {dbconn.ParamSyntax+"FROMPERIOD",obj.FromPeriod},
                 {dbconn.ParamSyntax+"TOPERIOD",obj.ToPeriod}
                 };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// The same query and parameters as GetTransactionByEligibleMonthlyRateEmployee, giving one
        /// total and one paid-group count per employee.
        /// </summary>
        public DataTable GetPerformanceBonus(FilterBy obj, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string Query = " SELECT SUM(A.AMT_EE)AMT_EE,EMP_NO,COUNT(A.PERIOD)WORK_PAID_PERIOD FROM ( \r\n"
 +" SELECT SUM(AMT_EE)AMT_EE,EMPCODE EMP_NO, PERIOD,CYCLE FROM P_HTRX \r\n"
 +" WHERE EMPCODE IN ("+ BonusDueAWSDAL.BindInList(obj.EmpNo, "EMPNO", listParams, dbconn) +")  \r\n"
 +" AND PAYCODE IN (" + BonusDueAWSDAL.BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn) + ")  \r\n"
 +" AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \r\n"
 +" GROUP BY EMPCODE,EMPCODE,PERIOD,CYCLE)A \r\n"
 +" GROUP BY A.EMP_NO ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"YEAR",obj.Period.Value.Substring(0,4)},
                 {dbconn.ParamSyntax+"FROMPERIOD",obj.FromPeriod},
                 {dbconn.ParamSyntax+"TOPERIOD",obj.ToPeriod}
                 };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Picks up to 25 positive wage groups for the employees in obj.EmpNo and records each kept
        /// group in dtdetail. It returns a single summary row holding their total and their count.
        /// dtdetail must not be null and must not already have PERIOD, CYCLE or AMT_EE columns,
        /// because adding a column name twice throws.
        /// </summary>
        public DataTable GetTransactionByEligibleMonthlyRateEmployeeDetails(FilterBy obj, ref DataTable dtdetail, DbConnect dbconn)
        {
            DataTable dtSummary = new DataTable();
            // WHERE 1=0 returns no rows, but it gives dtSummary the AMT_EE, EMP_NO and
            // WORK_PAID_PERIOD columns that the summary row is written into.
            string Query = @"SELECT TOP 1 SUM(AMT_EE) AMT_EE,EMPCODE EMP_NO,COUNT(PERIOD)WORK_PAID_PERIOD FROM P_HTRX WHERE 1=0 GROUP BY EMPCODE";
            dbconn.FillTable(Query, dbconn.dbTrans, dtSummary);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            dtdetail.Columns.Add(new DataColumn("PERIOD", typeof(string)));
            dtdetail.Columns.Add(new DataColumn("CYCLE", typeof(string)));
            dtdetail.Columns.Add(new DataColumn("AMT_EE", typeof(decimal)));

            Dictionary<string, object> listParams = new Dictionary<string, object>();
            Query = "\r\n" +
 "  SELECT ROW_NUMBER() OVER (PARTITION BY e.EMP_NO ORDER BY e.EMP_NO ,p.PERIOD ASC,p.CYCLE DESC) ID,SUM(p.AMT_EE)AMT_EE, \r\n" +
 " p.PERIOD,e.EMP_NO,p.CYCLE \r\n" +
 " FROM dbo.P_HTRX p, EMPLOYEE e\r\n" +
 " WHERE " +
 " p.CYCLE IN ('E','M') \r\n" +
 " AND p.PAYCODE IN (" + BonusDueAWSDAL.BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn) + ") \r\n" +
 " AND p.PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \r\n" +
 " AND p.EMPCODE = e.EMP_NO  \r\n" +
 " AND e.EMP_NO = e.EMP_NO \r\n" +
 " AND e.EMP_NO in (" + BonusDueAWSDAL.BindInList(obj.EmpNo, "EMPNO", listParams, dbconn) + ") \r\n" +
 " GROUP BY p.PERIOD,e.EMP_NO,p.CYCLE \r\n" +
 " order by e.EMP_NO,ID  ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                
                 {dbconn.ParamSyntax+"FROMPERIOD",obj.FromPeriod},
                 {dbconn.ParamSyntax+"TOPERIOD",obj.ToPeriod}
                 };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // When the query returns no rows, dtSummary is returned empty. When it returns
                // rows, a summary row is added even if every group is skipped, with a total of 0
                // and a count of 0.
                if (dt != null && dt.Rows.Count > 0)
                {
                    int count = 0;
                    int IsInsert = 0;
                    double totWage = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // count goes up before any skip check, so it is simply the row's position.
                        // Neither counter is reset between employees, so the limits apply across
                        // all the rows returned.
                        count = count + 1;
                        int period = Convert.ToInt32(dt.Rows[i]["PERIOD"]);
                        string Cycle = dt.Rows[i]["CYCLE"].ToString();
                        double wage = Convert.ToDouble(dt.Rows[i]["AMT_EE"]);
                        // Rows after the 25th are passed over. The row's values are read before
                        // this check, so a bad PERIOD or AMT_EE value still throws, even on a row
                        // that is skipped.
                        if (count > 25)
                        {
                            continue;
                        }
                        if (period <= Convert.ToInt32(obj.ToPeriod))
                        {
                            // Groups of cycle M in the opening period are dropped when CycleDue is
                            // "M" or "skip". For example, with FromPeriod A and CycleDue "M", the
                            // rows (A,M,400), (A,E,300), (B,M,0) and (B,E,250) keep only 300 and
                            // 250, giving a total of 550 and a count of 2. With CycleDue "E", 400
                            // is kept as well, giving 950 and 3.
                            if (period == Convert.ToInt32(obj.FromPeriod) && obj.CycleDue == Cycle && obj.CycleDue == "M")
                                continue;
                            else if (period == Convert.ToInt32(obj.FromPeriod) && obj.CycleDue == "skip" && Cycle == "M")
                                continue;
                            else
                            {
                                // IsInsert runs from 0 to 24 here, so at most 25 groups are
                                // recorded. Groups with zero or negative wages are not counted.
                                if (IsInsert <= 24)
                                {
                                    if (wage > 0)
                                    {
                                        IsInsert = IsInsert + 1;
                                        totWage = totWage + wage;
                                        DataRow drow = dtdetail.NewRow();
                                        drow["PERIOD"] = period;
                                        drow["CYCLE"] = Cycle;
                                        drow["AMT_EE"] = wage;
                                        dtdetail.Rows.Add(drow);
                                    }
                                }
                            }
                        }
                    }
                    
                        // The summary row takes obj.EmpNo exactly as it was passed in, even if
                        // that value names several employees.
                        DataRow dr = dtSummary.NewRow();
                        dr["AMT_EE"] = totWage;
                        dr["WORK_PAID_PERIOD"] = IsInsert;
                        dr["EMP_NO"] = obj.EmpNo;
                        dtSummary.Rows.Add(dr);
                    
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

            return dtSummary;
        }
        /// <summary>
        /// Same per-period, per-cycle totals as GetTransactionByEligibleHourlyRatedEmployee,
        /// limited to employees who have a BONUS_DUE row matching Period.Value, sCycle and
        /// IsPayment. The result is ordered by ID only, so rows of different employees are
        /// interleaved by their sequence number.
        /// </summary>
        public DataTable GetTransactionMultipleCycleHoulryRatedByEmpNo(FilterBy obj, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string Query = "\r\n" +
 "      SELECT ROW_NUMBER() OVER (PARTITION BY e.EMP_NO ORDER BY e.EMP_NO,p.PERIOD ASC,p.CYCLE DESC) ID,SUM(p.AMT_EE)AMT_EE, \r\n" +
 " p.PERIOD,e.EMP_NO,p.CYCLE \r\n" +
 " FROM dbo.P_HTRX p, EMPLOYEE e, BONUS_DUE b \r\n" +
 " WHERE "+
 " p.CYCLE IN ('E','M') \r\n" +
 " AND p.PAYCODE IN (" + BonusDueAWSDAL.BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn) + ") \r\n" +
 " AND p.PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \r\n" +
 " AND p.EMPCODE = e.EMP_NO  \r\n" +
 " AND e.EMP_NO = b.EMP_NO \r\n" +
 " AND e.EMP_NO = e.EMP_NO \r\n" +
 " AND e.EMP_NO in (" + BonusDueAWSDAL.BindInList(obj.EmpNo, "EMPNO", listParams, dbconn) + ") \r\n" +
 " AND b.CYCLE = @CYCLE \r\n" +
 " AND b.PERIOD = @PERIOD \r\n" +
 " AND b.IS_PAYMENT = @IS_PAYMENT \r\n" +
 " GROUP BY p.PERIOD,e.EMP_NO,p.CYCLE \r\n" +
 " order by ID  ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"PERIOD",obj.Period.Value},
                 {dbconn.ParamSyntax+"FROMPERIOD",obj.FromPeriod},
                 {dbconn.ParamSyntax+"TOPERIOD",obj.ToPeriod},
                 {dbconn.ParamSyntax+"NUMBEROFCYCLE",obj.NumberOfCycle},
                 {dbconn.ParamSyntax+"IS_PAYMENT",obj.IsPayment},
                 {dbconn.ParamSyntax+"CYCLE",obj.Period.sCycle},


            };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Returns all BONUS_DUE columns for the given employees in one period, across every cycle
        /// and payment flag.
        /// </summary>
        public DataTable GetBonusDueCareeridByPeriod(FilterBy filter, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string Query = " SELECT * FROM BONUS_DUE WHERE PERIOD = @PERIOD  AND EMP_NO IN (" + BonusDueAWSDAL.BindInList(filter.EmpNo, "EMPNO", listParams, dbconn) + ")";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"PERIOD",filter.Period.Value}
             };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Same rows as GetBonusDueCareeridByPeriod; only the order of the two conditions in the
        /// SQL differs.
        /// </summary>
        public DataTable GetBonusDueCareeridByPeriodAndEmpNo(FilterBy filter, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string Query = " SELECT  *  FROM BONUS_DUE WHERE EMP_NO IN (" + BonusDueAWSDAL.BindInList(filter.EmpNo, "EMPNO", listParams, dbconn) + ") AND PERIOD = @PERIOD";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"PERIOD",filter.Period.Value}
             };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Counts the ALLOWNCE rows that have the given allowance code and year. A result of 0
        /// means there are none.
        /// </summary>
        public int IsHasRecord(string Code, string Year, DbConnect dbconn)
        {
            string Query = "SELECT COUNT(ID) FROM ALLOWNCE WHERE ALLOW_CODE=@ALLOW_CODE AND [YEAR]=@YEAR ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"ALLOW_CODE",Code},
                 {dbconn.ParamSyntax+"YEAR",Year}
             };
            int reVal = 0;
            try
            {
                // The count is written into reVal through the ref argument, not returned by the
                // call.
                dbconn.ExecuteScalar(Query, dbconn.dbTrans,ref reVal, param);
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
            return reVal;
        }
        /// <summary>
        /// Removes every BONU_MAP row for one employment type. Calling it before InsertBonuMapping
        /// replaces that type's mappings.
        /// </summary>
        public void DeleteMappCode(string EmpType, DbConnect dbconn)
        {
            string Query = "DELETE\r\n" +
            "FROM BONU_MAP \r\n" +
            "WHERE\r\n" +
            "[EMP_TYPE] = @EMP_TYPE ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"EMP_TYPE",EmpType }
            };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Adds one mapping from an employment type to a bonus code. It returns 0 when the insert
        /// completes; a failure reaches the caller as the rethrown exception.
        /// </summary>
        public int InsertBonuMapping(BonusMapping obj, DbConnect dbconn)
        {
            int reVal = 0;
            string Query = "INSERT INTO BONU_MAP \r\n" +
 " ( EMP_TYPE, \r\n" +
 "     BONU_CODE\r\n" +
 " ) \r\n" +
 " VALUES  ( @EMP_TYPE, \r\n" +
 "           @BONU_CODE \r\n" +
 "         ) ";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"EMP_TYPE",obj.EMP_TYPE},
                 {dbconn.ParamSyntax+"BONU_CODE",obj.BONU_CODE}
            };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                reVal = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
           

            return reVal;

        }
        /// <summary>
        /// Returns every BONU_MAP row with no parameters, so the query is not rewritten with
        /// ParamSyntax.
        /// </summary>
        public DataTable LoadBonMapingAll(DbConnect dbconn)
        {
            string Query = "SELECT * FROM BONU_MAP ";
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt);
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
        /// Sets BONU_CODE on every mapping row of the given employment type. If no row has that
        /// type, nothing changes and this method raises no error.
        /// </summary>
        public void UpdateBonuMappingByEmpType(BonusMapping obj, DbConnect dbconn)
        {
            string Query = @"
 UPDATE BONU_MAP 
 SET    BONU_CODE=@BONU_CODE  WHERE EMP_TYPE=@EMP_TYPE";

            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"EMP_TYPE",obj.EMP_TYPE},
                 {dbconn.ParamSyntax+"BONU_CODE",obj.BONU_CODE}
             };
            try
            {
                dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param);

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
        /// Returns the mapping rows of one employment type. If the type has no rows, the table is
        /// empty.
        /// </summary>
        public DataTable LoadBonMapingbyID(string EmpType, DbConnect dbconn)
        {

            string Query = "SELECT * FROM BONU_MAP WHERE EMP_TYPE=@EmpType";
            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                 {dbconn.ParamSyntax+"EmpType",EmpType },
             };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
        /// Reverses UpdateCareerBonusDateByCareerID for each row in dt, which is expected to carry
        /// CAREERID, AWS_DATE and NEXT_AWS_DATE as returned by DeleteByAutoID. An exception on one
        /// row stops the loop; the earlier rows have already been updated.
        /// </summary>
        public void ResetAwsDate(DataTable dt, DbConnect dbconn)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // This local dictionary hides the param field, so the field is not touched by this
                // method.
                Dictionary<String, Object> param = new Dictionary<String, Object>();
                param.Add("CAREERID", dt.Rows[i]["CAREERID"]);
                param.Add("AWS_DATE", dt.Rows[i]["AWS_DATE"]);
                param.Add("NEXT_AWS_DATE", dt.Rows[i]["NEXT_AWS_DATE"]);
                // The right-hand sides see the row as it was before the update. The current
                // AWS_DATE goes back to the saved LAST_AWS_DATE, the next date becomes the
                // AWS_DATE from dt, and LAST_AWS_DATE is cleared.
                string Query = "UPDATE EMP_PROS SET LAST_AWS_DATE=NULL, AWS_DATE=LAST_AWS_DATE,NEXT_AWS_DATE=@AWS_DATE WHERE CAREERID=@CAREERID";
                // A false result raises an exception only when ErrMsg has text. Otherwise the loop
                // moves on to the next row.
                if (!dbconn.ExecuteNonQuery(Query, dbconn.dbTrans, param))
                {
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Deletes an employee's rows for one period and cycle, but only those whose payment flag
        /// is 'P'. The statement runs through FillTable, and the table that call fills is returned.
        /// </summary>
        public DataTable DeleteByEmployeePeriodCycleStatus(BonusDue obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string Query = "DELETE\r\n" +
                    " FROM BONUS_DUE\r\n" +
                    " WHERE\r\n" +
                    " [EMP_NO] = @EMP_NO AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND IS_PAYMENT='P'";

            Query = Query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                            {dbconn.ParamSyntax+"EMP_NO",obj.EMP_NO},
                            {dbconn.ParamSyntax+"PERIOD",obj.PERIOD },
                            {dbconn.ParamSyntax+"CYCLE",obj.CYCLE },
        };
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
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
    }
}
