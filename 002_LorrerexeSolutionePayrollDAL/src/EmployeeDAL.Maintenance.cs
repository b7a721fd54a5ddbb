/*
 * Data-access methods for the EMPLOYEE table and a few related tables. They update an employee's
 * profile, e-pass, photo and leave scheme, delete rows keyed by employee number, and load lookup
 * tables for autocomplete, duplicate checks and global-change screens. Every method follows the
 * same path: build SQL text with '@' placeholders, replace each '@' with dbconn.ParamSyntax, key a
 * parameter dictionary by ParamSyntax plus the name, and run it on dbconn inside dbconn.dbTrans,
 * so the caller owns the connection and transaction. The updates, deletes and autocomplete or name
 * loaders treat a non-blank dbconn.ErrMsg as failure and raise it as an Exception. Several methods
 * build their parameters in the shared instance field param rather than a local.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Overwrites the personal profile columns of the EMPLOYEE row matched on EItem.EmpNo,
        /// using values from employee.EItem plus employee.LastupdateDate. The photo, the two
        /// retirement fund codes and the NRIC-related columns are written only when their change
        /// flags are true. When a flag is false, those columns keep their stored values.
        /// </summary>
        public void UpdateEmployeeDB(EmployeeInserItem employee, DbConnect dbconn)
        {
            // The base SET list is always present, and each flag appends its columns with a
            // leading comma before the WHERE clause. Example: IsChangePhoto true with the other
            // flags false adds only ',[PHOTOGRAPH]=@PHOTOGRAPH'. IsChangeNric true adds four
            // columns at once: NEW_IC, FUND_AC_NO, INCOME_TAX_AC_NO and E_PASS. The '@'
            // replacement below also runs over these appended pieces.
            string sqlCode = "UPDATE EMPLOYEE SET \r\n [HIRED_DATE] = @HIRED_DATE,\r\n [EMP_NAME] = @EMP_NAME,\r\n [SURNAME] = @SURNAME,\r\n [MIDDLENAME] = @MIDDLENAME,\r\n [FIRSTNAME] = @FIRSTNAME,\r\n [EMP_ALIAS] = @EMP_ALIAS,\r\n [EMP_NATIVE_NAME] = @EMP_NATIVE_NAME,\r\n [SEX_TITLE] = @SEX_TITLE,\r\n [SEX] = @SEX,\r\n [MARITAL_STATUS] = @MARITAL_STATUS,\r\n [EDUCATION_CODE] = @EDUCATION_CODE,\r\n [RACE_CODE] = @RACE_CODE,\r\n [RELIGION_CODE] = @RELIGION_CODE,\r\n [CITIZEN_CODE] = @CITIZEN_CODE,\r\n [NATIONAL_CODE] = @NATIONAL_CODE,\r\n [DOBCTRY] = @DOBCTRY,\r\n [DOB] = @DOB,\r\n [BLOOD_TYPE] = @BLOOD_TYPE,\r\n [BATCH_NO] = @BATCH_NO,\r\n [IS_EPF_OLD] = @IS_EPF_OLD,\r\n [PASSPORT_NO] = @PASSPORT_NO,\r\n [PASSPORT_PLACE_ISSUE] = @PASSPORT_PLACE_ISSUE,\r\n [PASSPORT_ISSUE_DATE] = @PASSPORT_ISSUE_DATE,\r\n [PASSPORT_EXPIRE_DATE] = @PASSPORT_EXPIRE_DATE,\r\n [SPOKEN_1] = @SPOKEN_1,\r\n [SPOKEN_2] = @SPOKEN_2,\r\n [SPOKEN_3] = @SPOKEN_3,\r\n [WRITTEN_1] = @WRITTEN_1,\r\n [WRITTEN_2] = @WRITTEN_2,\r\n [WRITTEN_3] = @WRITTEN_3,\r\n [HOBBY_1] = @HOBBY_1,\r\n [HOBBY_2] = @HOBBY_2,\r\n [HOBBY_3] = @HOBBY_3,\r\n [LASTUPDATEDATE] = @LASTUPDATEDATE,\r\n [ISLANG_SHOW] = @ISLANG_SHOW, \r\n [WIN_ID] = @WIN_ID, \r\n [MAIDEN_NAME] = @MAIDEN_NAME, \r\n [NEW_IC_EXPIRED_DATE] = @NEW_IC_EXPIRED_DATE" + (employee.IsChangePhoto == true ? ",[PHOTOGRAPH]=@PHOTOGRAPH" : "") + (employee.IsChgangeFund == true ? ",[RFUND_CODE1]=@RFUND_CODE1" : "") + (employee.IsChgangeFund == true ? ",[RFUND_CODE2]=@RFUND_CODE2" : "") + (employee.IsChangeNric == true ? ",[NEW_IC]=@NEW_IC" : "") + (employee.IsChangeNric == true ? ",[FUND_AC_NO]=@FUND_AC_NO" : "") + (employee.IsChangeNric == true ? ",[INCOME_TAX_AC_NO]=@INCOME_TAX_AC_NO" : "") + (employee.IsChangeNric == true ? ",[E_PASS]=@E_PASS" : "") + "\r\n WHERE [EMP_NO] = @EMP_NO";


            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);


            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", employee.EItem.EmpNo},
                   {dbconn.ParamSyntax + "HIRED_DATE", employee.EItem.Hireddate},
                   {dbconn.ParamSyntax + "EMP_NAME", employee.EItem.EmpName},
                   {dbconn.ParamSyntax + "SURNAME", employee.EItem.SurName},
                   {dbconn.ParamSyntax + "MIDDLENAME", employee.EItem.MiddleName},
                   {dbconn.ParamSyntax + "FIRSTNAME", employee.EItem.FirstName},
                   {dbconn.ParamSyntax + "EMP_ALIAS", employee.EItem.EmpAlias},
                   {dbconn.ParamSyntax + "EMP_NATIVE_NAME", employee.EItem.EmpNativeName},
                   {dbconn.ParamSyntax + "SEX_TITLE", employee.EItem.SexTitle},
                   {dbconn.ParamSyntax + "SEX", employee.EItem.Sex},
                   {dbconn.ParamSyntax + "MARITAL_STATUS", employee.EItem.MaritalStatus},
                   {dbconn.ParamSyntax + "EDUCATION_CODE", employee.EItem.Education},
                   {dbconn.ParamSyntax + "RACE_CODE", employee.EItem.RaceCode},
                   {dbconn.ParamSyntax + "RELIGION_CODE", employee.EItem.Religion},
                   {dbconn.ParamSyntax + "CITIZEN_CODE", employee.EItem.Citizen},
                   {dbconn.ParamSyntax + "NATIONAL_CODE", employee.EItem.Nationality},
                   {dbconn.ParamSyntax + "DOBCTRY", employee.EItem.CountryOfBirth},
                   {dbconn.ParamSyntax + "DOB", employee.EItem.DateOfBirth},
                   {dbconn.ParamSyntax + "BLOOD_TYPE", employee.EItem.BloodType},
                   {dbconn.ParamSyntax + "BATCH_NO", employee.EItem.BatchNo},
                   {dbconn.ParamSyntax + "IS_EPF_OLD", employee.EItem.Is_epf_old},
                   {dbconn.ParamSyntax + "PASSPORT_NO", employee.EItem.PassportNumber},
                   {dbconn.ParamSyntax + "PASSPORT_PLACE_ISSUE", employee.EItem.PassportPlaceIssue},
                   {dbconn.ParamSyntax + "SPOKEN_1", employee.EItem.Spoken1},
                   {dbconn.ParamSyntax + "SPOKEN_2", employee.EItem.Spoken2},
                   {dbconn.ParamSyntax + "SPOKEN_3", employee.EItem.Spoken3},
                   {dbconn.ParamSyntax + "WRITTEN_1", employee.EItem.Written1},
                   {dbconn.ParamSyntax + "WRITTEN_2", employee.EItem.Written2},
                   {dbconn.ParamSyntax + "WRITTEN_3", employee.EItem.Written3},
                   {dbconn.ParamSyntax + "HOBBY_1", employee.EItem.Hobby1},
                   {dbconn.ParamSyntax + "HOBBY_2", employee.EItem.Hobby2},
                   {dbconn.ParamSyntax + "HOBBY_3", employee.EItem.Hobby3},
                   {dbconn.ParamSyntax + "ISLANG_SHOW", employee.EItem.IsShow},
                   {dbconn.ParamSyntax + "WIN_ID", employee.EItem.Win_Id},
                   {dbconn.ParamSyntax + "MAIDEN_NAME", employee.EItem.MAIDEN_NAME},
                   {dbconn.ParamSyntax + "LASTUPDATEDATE", employee.LastupdateDate},
                   {dbconn.ParamSyntax + "PHOTOGRAPH", employee.EItem.EmpPhoto},
                   {dbconn.ParamSyntax + "RFUND_CODE1",employee.RfundCode1},
                   {dbconn.ParamSyntax + "RFUND_CODE2", employee.RfundCode2},
                    {dbconn.ParamSyntax + "NEW_IC", employee.EItem.Nric},
                   {dbconn.ParamSyntax + "FUND_AC_NO", employee.FundAccNo},
                   {dbconn.ParamSyntax + "INCOME_TAX_AC_NO", employee.IncomeTaxAccNo}
                   ,
                   {dbconn.ParamSyntax + "E_PASS",employee.EPass}
                };



            // A value equal to new DateTime() (0001-01-01, DateTime.MinValue) is taken as no date
            // entered and is stored as SQL NULL; any other value is stored as given. These date
            // keys are added after the initializer. A Dictionary holds each key once, so Add would
            // throw ArgumentException if the same key were also placed in the initializer.
            if (employee.EItem.NEW_IC_EXPIRED_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEW_IC_EXPIRED_DATE", employee.EItem.NEW_IC_EXPIRED_DATE);
               
            }


            // Passport issue date follows the same rule: the default DateTime becomes NULL, and
            // any other value is passed through.
            if (employee.EItem.PassportIssueDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_ISSUE_DATE", employee.EItem.PassportIssueDate);
            }


            // Passport expiry date uses the same MinValue-to-NULL mapping, giving three nullable
            // date columns in this update.
            if (employee.EItem.PassportExpiredDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PASSPORT_EXPIRE_DATE", employee.EItem.PassportExpiredDate);
            }
            

            try
            {
                // The dictionary carries PHOTOGRAPH, RFUND_CODE1/2, NEW_IC, FUND_AC_NO,
                // INCOME_TAX_AC_NO and E_PASS whatever the flags are. Only the SQL text decides
                // which of them are written.
                dbconn.ExecuteNonQuery(sqlCode,dbconn.dbTrans,param);
                // Failure is read from ErrMsg after the call. ErrMsg is trimmed first, so it must
                // not be null here, and a whitespace-only message counts as success.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                // Both database exceptions and the ErrMsg exception raised above reach the caller
                // through this rethrow.
                throw ex;
            }
            finally
            {
                // Clears the shared param field so the dictionary built for this update is not
                // left on the instance after the call.
                param = null;
            }
        }
        /// <summary>
        /// Sets only E_PASS for one employee. Unlike UpdateEmployeeDB, this needs no change flag,
        /// so the e-pass can be written on its own without touching the NRIC columns.
        /// </summary>
        public void UpdateEpassDB(string Epass, string EmpNo, DbConnect dbconn)
        {
            //Write the embed sql
            string sqlCode = @"
 UPDATE EMPLOYEE
 SET    [E_PASS] = @E_PASS
 WHERE  EMP_NO = @EMP_NO ";


            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);


            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "E_PASS",Epass},
                   {dbconn.ParamSyntax + "EMP_NO",EmpNo}
                   
                };

            try
            {
                // Runs inside the caller's transaction, so the change commits or rolls back with
                // whatever else the caller does on dbconn.
                dbconn.ExecuteNonQuery(sqlCode, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Returns employees for an autocomplete list, with trimmed number, name and pay group,
        /// hire and termination details, and a row index in SRNO. XQuery and UQuery are raw SQL
        /// fragments spliced after WHERE EMP_NO&lt;&gt;''. Each must therefore begin with AND or be
        /// empty, and is executed as written. Any '@' inside them is also rewritten by the
        /// parameter-syntax replacement.
        /// </summary>
        public DataTable LoadEmployeeForAutoComplete(EmployeeSearchParam obj, DbConnect dbconn)
        {
            // This local param hides the instance field of the same name, so this read leaves the
            // shared field untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            // SRNO is ROW_NUMBER over EMP_NO minus one, giving zero-based positions: the lowest
            // EMP_NO gets 0 and the next gets 1. An employee is kept if LAST_PAYMENT_DATE falls in
            // [StartDate, EndDate] inclusive, is NULL, equals the 1900-01-01 placeholder, or lies
            // in a year after Year. Example: with Year 2023, a last payment of 2024-02-29 passes
            // the last test even outside the date range.
            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 SRNO, RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP  FROM EMPLOYEE
 WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + @"
 AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";

                //Replace the parameter with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "Year", obj.Year},
                   {dbconn.ParamSyntax + "StartDate", obj.StartDate},
                   {dbconn.ParamSyntax + "EndDate", obj.EndDate}
                };

                // Dt is filled in place. The ErrMsg check that follows is what turns a failed fill
                // into an exception.
                dbconn.FillTable(sqlCode, dbconn.dbTrans, Dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return Dt;
        }

        /// <summary>
        /// Selects employees whose last payment is on or before LastPaymentDate, leaving out both
        /// NULL and the 1900-01-01 placeholder, which the other loaders include. Example: with
        /// LastPaymentDate 2023-12-31, an employee last paid on 2023-06-30 is returned and one last
        /// paid on 2024-01-31 is not. XQuery and UQuery are spliced in the same way as in
        /// LoadEmployeeForAutoComplete.
        /// </summary>
        public DataTable LoadEmployeeForAutoCompleteByPassYear(EmployeeSearchParam obj, DateTime LastPaymentDate, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 SRNO, RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP  FROM EMPLOYEE
 WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + @"
 AND (LAST_PAYMENT_DATE<= @LastPaymentDate) AND LAST_PAYMENT_DATE <>'1900-01-01' AND LAST_PAYMENT_DATE IS NOT NULL  ";

                //Replace the parameter with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "Year", obj.Year},
                   {dbconn.ParamSyntax + "StartDate", obj.StartDate},
                   {dbconn.ParamSyntax + "EndDate", obj.EndDate},
                   {dbconn.ParamSyntax + "LastPaymentDate", LastPaymentDate}
                };

                dbconn.FillTable(sqlCode, dbconn.dbTrans, Dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return Dt;
        }

        /// <summary>
        /// Uses the same filter as LoadEmployeeForAutoComplete but returns only two columns and no
        /// SRNO. The second column is a display label built as trimmed EMP_NO, ' - ', trimmed
        /// EMP_NAME and aliased EMP_NAME, for example 'E001 - NAME'.
        /// </summary>
        public DataTable LoadEmployeeForAutoCompleteWithDesc(EmployeeSearchParam obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NO) + ' - ' + RTRIM(EMP_NAME) EMP_NAME FROM EMPLOYEE
 WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + @"
 AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";

                //Replace the paramete with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "Year", obj.Year},
                   {dbconn.ParamSyntax + "StartDate", obj.StartDate},
                   {dbconn.ParamSyntax + "EndDate", obj.EndDate}
                };

                dbconn.FillTable(sqlCode, dbconn.dbTrans, Dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return Dt;
        }

        /// <summary>
        /// Lists employees that have EMPSERV rows and an EMP_PAYITEM_MY row whose ER_INCO_NO equals
        /// query.IncomeTaxNo. The inner joins can yield one row per matching service and pay-item
        /// combination, so DISTINCT collapses them to one row per employee and label.
        /// </summary>
        public DataTable LoadEmployeeForAutoCompleteWithCompanyAndIncomeTaxNo(Query query, DbConnect dbconn)
        {
            DataTable Dt = new DataTable();

            // Conditions are appended in a fixed order: period, UQuery, income tax number, then
            // XQuery. Each fragment supplies its own leading AND or operator.
            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT DISTINCT RTRIM(EMPLOYEE.EMP_NO)EMP_NO, RTRIM(EMPLOYEE.EMP_NO) + ' - ' + RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME FROM EMPLOYEE
 INNER JOIN EMPSERV ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
 WHERE EMPLOYEE.EMP_NO<>'' ";

                //if PeriodIn not empty
                if (!String.IsNullOrEmpty(query.PeriodIn.Trim()))
                {
                    // PeriodIn is placed straight after EMPSERV.PERIOD, so it must carry the
                    // comparison itself, such as an IN list or an '=' test. A blank PeriodIn
                    // leaves periods unfiltered.
                    sqlCode = sqlCode + " AND EMPSERV.PERIOD  " + query.PeriodIn.Trim();
                }

                // PeriodIn, UQuery and IncomeTaxNo are all trimmed, so none of them may be null. A
                // blank UQuery adds nothing.
                if (!String.IsNullOrEmpty(query.UQuery.Trim()))
                {
                    sqlCode = sqlCode + query.UQuery.Trim();
                }
                // The income tax number filter is always applied, so an employee without a
                // matching EMP_PAYITEM_MY row never appears.
                sqlCode = sqlCode + " AND EMP_PAYITEM_MY.ER_INCO_NO =@IncomeTaxNo ";
                // XQuery is appended untrimmed and last. The '@' replacement on the next step also
                // rewrites any '@' inside it.
                sqlCode = sqlCode + query.XQuery;  

                //Replace the paramete with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                // This assigns the shared instance field param. Unlike the other methods here,
                // there is no finally block setting it back to null.
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "IncomeTaxNo", query.IncomeTaxNo.Trim()}
                };

                dbconn.FillTable(sqlCode, dbconn.dbTrans, Dt,param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Dt;
        }


        /// <summary>
        /// Uses the same filter and fragment splicing as LoadEmployeeForAutoComplete, returning
        /// only the trimmed number and name under the aliases No and EmpName.
        /// </summary>
        public DataTable LoadEmployeeNoAndNameWithQuery(EmployeeSearchParam obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT RTRIM(EMP_NO)No, RTRIM(EMP_NAME) EmpName FROM EMPLOYEE
 WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + @"
 AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";

                //Replace the parameters with string syntax ie "@"
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "Year", obj.Year},
                   {dbconn.ParamSyntax + "StartDate", obj.StartDate},
                   {dbconn.ParamSyntax + "EndDate", obj.EndDate}
                };

                dbconn.FillTable(sqlCode, dbconn.dbTrans, Dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return Dt;
        }


        /// <summary>
        /// Deletes every row of TableName whose TableColumn equals EmpNo, so one method serves any
        /// table keyed by employee number. Both names are wrapped in brackets with each ']'
        /// doubled; for example, TableName 'A]B' becomes [A]]B], which keeps the name inside one
        /// quoted identifier. A null name becomes []. The '@' replacement runs after the names are
        /// spliced in, so it also rewrites any '@' inside them.
        /// </summary>
        public void DeleteEmployeeDB(string EmpNo, string TableName, string TableColumn, DbConnect dbconn)
        {
            //Write the embed sql
            string sqlCode = "DELETE [" + (TableName ?? "").Replace("]", "]]") + "] WHERE [" + (TableColumn ?? "").Replace("]", "]]") + "] = @EMP_NO";

            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

            try
            {
                // The delete joins the caller's transaction, so deletions across several tables
                // can be committed or rolled back together by the caller.
                dbconn.ExecuteNonQuery(sqlCode,dbconn.dbTrans,param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Removes the SL_CODE entry whose CODE is the employee number in category MEM. The IF
        /// EXISTS test against INFORMATION_SCHEMA.TABLES skips the delete when no table of that
        /// name exists, so the call still succeeds on such databases. The test matches on table
        /// name only, in any schema.
        /// </summary>
        public void DeleteCategoryMEMDB(string EmpNo, DbConnect dbconn)
        {
            //Write the embed sql
            string sqlCode = @"IF EXISTS (SELECT NULL FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'SL_CODE') " +
                             "\r\n DELETE SL_CODE " +
                             @"WHERE CODE =  @EMP_NO AND CATEGORY = 'MEM'";

            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlCode,dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Uses the same guarded pattern against the CODE table, but the employee number is matched
        /// in the [DESC] column, limited to category ESO and CODE 'SOLUTION'. DESC is bracketed
        /// because it is a reserved word in SQL.
        /// </summary>
        public void DeleteCategoryESODB(string EmpNo, DbConnect dbconn)
        {
            //Write the embed sql
            string sqlCode = @"IF EXISTS (SELECT NULL FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'CODE') " +
                                 "\r\n DELETE CODE " +
                                 @"WHERE [DESC] =  @EMP_NO  AND CATEGORY = 'ESO' AND CODE = 'SOLUTION' "; 

            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlCode, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Clears the stored photograph by setting PHOTOGRAPH to NULL for one employee. No other
        /// column changes.
        /// </summary>
        public int UpdatePhotoNullDB(string EmpNo, DbConnect dbconn)
        {
            int ret = 0;
            //Write the embed sql
            string sqlCode = @"UPDATE EMPLOYEE SET 
 [PHOTOGRAPH]= NULL
 WHERE [EMP_NO] = @EMP_NO";

            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);
            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlCode, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                // ret becomes 1 only on this path, which then rethrows. A call that completes
                // therefore returns 0, and failures reach the caller as exceptions.
                ret = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return ret;

        }

        #region Emp Maintenance Duplicate Checking

        /// <summary>
        /// Looks up an employee by exact EMP_NO; a non-empty result means the number is already in
        /// use. The department column is a scalar subquery on CODE with category DEP. It yields
        /// NULL when no code matches, makes SQL Server raise an error if more than one row matches,
        /// and has no alias, so it is read by position.
        /// </summary>
        public DataTable GetDuplicateByEmpNo(string EmpNo, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,(SELECT [DESC] FROM CODE C  WHERE C.CODE = E.DEPARTMENT_CODE AND C.CATEGORY='DEP'),COMPANYCODE,HIRED_DATE  FROM EMPLOYEE E WHERE EMP_NO=@EMP_NO";

                //Replace the paramete with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

                // Uses the ref overload of FillTable. Its bool result is kept in ret, and Dt is
                // returned as the fill leaves it, without the ErrMsg check used by the loaders
                // above.
                bool ret = dbconn.FillTable(sqlCode, dbconn.dbTrans, ref Dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return Dt;
        }

        /// <summary>
        /// Returns every employee whose NEW_IC equals NewIC, along with the fund account number. An
        /// empty table means no other record carries that NRIC.
        /// </summary>
        public DataTable GetDulicateByNric(string NewIC, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT EMP_NO,EMP_NAME,NEW_IC,FUND_AC_NO  FROM EMPLOYEE WHERE NEW_IC=@NEW_IC";

                //Replace the paramete with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "NEW_IC", NewIC}
                };

                bool ret = dbconn.FillTable(sqlCode, dbconn.dbTrans, ref Dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return Dt;
        }
        #endregion


        #region Emp Maintenance GlobalChange
        /// <summary>
        /// Reads the current value of one column for one employee from a table named at run time.
        /// Table and column names are bracketed with ']' doubled, as in DeleteEmployeeDB. The table
        /// must have an EMP_NO column, because the filter names it directly.
        /// </summary>
        public DataTable GetOldvalueFromGlobalChange(GlobalChangeSchema obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();
            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT [" + (obj.COLUMN_NAME ?? "").Replace("]", "]]") + "] FROM [" + (obj.TABLE_NAME ?? "").Replace("]", "]]") + "] WHERE EMP_NO=@EMP_NO";

                //Replace the paramete with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO_VALUE }
                };

                bool ret = dbconn.FillTable(sqlCode, dbconn.dbTrans, ref Dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return Dt;
        }

        /// <summary>
        /// Returns the EMPLOYEE rows for EmpNo with five date and check fields. An unknown number
        /// gives an empty table with those columns.
        /// </summary>
        public DataTable GetEmployeeDataForGlobalChange(string EmpNo, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode2 = @"SELECT EMP_PASS_ISSUE_DATE,PASSPORT_ISSUE_DATE,IC_CHECK_NO,CONFIRM_ON_DATE,DOB  FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";

                //Replace the paramete with string syntax
                sqlCode2 = sqlCode2.Replace("@", dbconn.ParamSyntax);

                    //Set the key and value
                    param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

                bool ret = dbconn.FillTable(sqlCode2, dbconn.dbTrans, ref Dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return Dt;
        }



        /// <summary>
        /// The first three columns read here, LEAVE_SCHEME, OLD_LV_SCHEME and OLD_LVSCHEME, are the
        /// ones UpdateLeaveScheme and UpdateLeaveSchemeChangeDate write. Hire date, pay group and
        /// company code come back alongside them.
        /// </summary>
        public DataTable GetEmployeeDataForGlobalChangeLs(string EmpNo, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT  LEAVE_SCHEME, OLD_LV_SCHEME,OLD_LVSCHEME,HIRED_DATE,PAY_GROUP,COMPANY_CODE  FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";

                //Replace the paramete with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

                bool ret = dbconn.FillTable(sqlCode, dbconn.dbTrans, ref Dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return Dt;
        }

        /// <summary>
        /// Does the same single-employee read for the benefit scheme fields: current and old
        /// scheme, hire date and BF_EFF_DATE.
        /// </summary>
        public DataTable GetEmployeeDataForGlobalChangeBenefitScheme(string EmpNo, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Dt = new DataTable();

            try
            {
                //Write the embed sql
                string sqlCode = @"SELECT  BENEFIT_SCHEME, OLD_BF_SCHEME,HIRED_DATE, BF_EFF_DATE  FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";

                //Replace the paramete with string syntax
                sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);

                //Set the key and value
                param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };

                bool ret = dbconn.FillTable(sqlCode, dbconn.dbTrans, ref Dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return Dt;
        }





        public void UpdateLeaveScheme(string EmpNo, string NewLS, string OldLS, DbConnect dbconn)
        {
            //Write the embed sql
            string sqlCode = @"UPDATE EMPLOYEE SET 
 [LEAVE_SCHEME]= @LEAVE_SCHEME,OLD_LV_SCHEME=@OLD_LV_SCHEME,OLD_LVSCHEME=@OLD_LV_SCHEME
 WHERE [EMP_NO] = @EMP_NO";

            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);
            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                   ,{dbconn.ParamSyntax + "LEAVE_SCHEME", NewLS}
                   ,{dbconn.ParamSyntax + "OLD_LV_SCHEME", OldLS}
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlCode, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Behaves as UpdateLeaveScheme and also writes CHANGE_DATE. ChangeDate is passed as given,
        /// without the default-date-to-NULL mapping that UpdateEmployeeDB applies to its dates.
        /// </summary>
        public void UpdateLeaveSchemeChangeDate(string EmpNo, string NewLS, string OldLS, DateTime ChangeDate, DbConnect dbconn)
        {
            //Write the embed sql
            string sqlCode = @"UPDATE EMPLOYEE SET 
 [LEAVE_SCHEME]= @LEAVE_SCHEME,OLD_LV_SCHEME=@OLD_LV_SCHEME,OLD_LVSCHEME=@OLD_LV_SCHEME,CHANGE_DATE=@CHANGE_DATE
 WHERE [EMP_NO] = @EMP_NO";

            //Replace the parameter with string syntax
            sqlCode = sqlCode.Replace("@", dbconn.ParamSyntax);
            //Set the key and value
            param = new Dictionary<string, object>() {
                   {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                   ,{dbconn.ParamSyntax + "LEAVE_SCHEME", NewLS}
                   ,{dbconn.ParamSyntax + "OLD_LV_SCHEME", OldLS}
                   ,{dbconn.ParamSyntax + "CHANGE_DATE", ChangeDate}
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlCode, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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



        #endregion



    }
}
