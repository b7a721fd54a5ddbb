/*
 * Reads employee data from the EMPLOYEE table, sometimes together with P_HTRX payroll history,
 * CODE, COMPANIES and EMPMISC, and returns it as DataTables or counts. Each public method builds a
 * SQL string and appends any filter fragments from Query. It then turns every @ marker into
 * dbconn.ParamSyntax, fills a parameter dictionary whose keys carry the same prefix, and runs the
 * query through dbconn.FillTable or ExecuteScalar inside dbconn.dbTrans. Most methods use the
 * class-level param dictionary and set it to null in finally; some declare a local of the same
 * name instead. In most methods a non-blank dbconn.ErrMsg after the call is rethrown as an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        #region Multi Company

        /// <summary>
        /// Returns employees who have at least one P_HTRX row for CompanyCode in the inclusive
        /// period range FromPeriod to ToPeriod. Blank employee numbers and anyone flagged IR21='1'
        /// in EMPMISC are skipped. Xquery is pasted into the WHERE clause as raw SQL before the
        /// EMPMISC exclusion, so it must be a complete condition that starts with a connector such
        /// as AND.
        /// </summary>
        public DataTable GetMultiCompanyEmployee(string FromPeriod, string ToPeriod, string CompanyCode, string Xquery, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // RTRIM strips trailing padding from the stored values, and the CODE and DESC aliases
            // become the DataTable column names.
            string sSQL = @" SELECT RTRIM(EMP_NO)CODE, RTRIM(NEW_IC)NEW_IC, RTRIM(EMP_NAME)[DESC],EMAIL_AC_NO,E_PASS
  FROM EMPLOYEE WHERE EMP_NO IN ( 
  SELECT DISTINCT EMPCODE 
  FROM P_HTRX 
  WHERE PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD 
  AND COMPANY = @COMPANY )
  AND EMP_NO<>'' " + Xquery + @"
  AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPMISC WHERE IR21='1') ";

            // The replacement runs over the whole string, Xquery included, so any @ in the
            // fragment also becomes the provider prefix. The dictionary keys below use the same
            // prefix so the names match. For example, if ParamSyntax were ":" then @COMPANY would
            // become :COMPANY, and the key would be ":COMPANY".
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "FROMPERIOD", FromPeriod);
            param.Add(dbconn.ParamSyntax + "TOPERIOD", ToPeriod);
            param.Add(dbconn.ParamSyntax + "COMPANY", CompanyCode);

            try
            {
                // Runs inside the connection's current transaction, dbconn.dbTrans, so it sees the
                // same data as other work in that transaction.
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                // The outcome of FillTable is read from dbconn.ErrMsg; a message that is non-blank
                // after trimming becomes an exception carrying that text.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing the class-level dictionary in finally leaves it null whether the query
                // succeeded or threw.
                param = null;
            }
        }

        #endregion Multi Company

        /// <summary>
        /// Lists employees of company.Code whose last payment date is on or after
        /// period.FirstDateOfYear, is NULL, or equals the '01/01/1900' value, which the query
        /// treats like NULL. query.UQuery is appended as raw SQL after the fixed conditions.
        /// </summary>
        public DataTable LoadEmpNoAndNameByCompanyAndCategory(Company company, Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // ROW_NUMBER() - 1 numbers rows from zero in EMP_NO order, so the first employee gets
            // ROWNO 0 and the third gets 2. The GROUP BY lists every selected column, so identical
            // rows collapse into one.
            string sSQL = @" SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE, EMP_NAME [DESC],EMAIL_AC_NO,E_PASS
 FROM EMPLOYEE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
 AND EMPLOYEE.EMP_NO <>'' " + query.UQuery + @"
 GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME,
 EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS 
 ORDER BY EMPLOYEE.EMP_NO";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            // The only date bound is period.FirstDateOfYear; employees whose last payment falls
            // before it are left out.
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear);
            param.Add(dbconn.ParamSyntax + "COMPANYCODE", company.Code);

            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Same selection as LoadEmpNoAndNameByCompanyAndCategory but across all companies: it only
        /// requires a non-blank COMPANYCODE. It also returns NEW_IC, which is added to the GROUP BY
        /// so the grouping still covers every selected column.
        /// </summary>
        public DataTable LoadEmpNoAndName(Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sSQL = @" SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE,RTRIM(NEW_IC)NEW_IC, EMP_NAME [DESC],EMAIL_AC_NO,E_PASS
 FROM EMPLOYEE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE<> '' 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
 AND EMP_NO <>'' " + query.UQuery + @"
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.NEW_IC,EMPLOYEE.EMP_NAME,
 EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS 
 ORDER BY EMPLOYEE.EMP_NO";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear);

            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Counts rows under the same date and company rules as LoadEmpNoAndName, but appends both
        /// query.XQuery and query.UQuery, in that order. Extra conditions in XQuery can therefore
        /// make the count smaller than that list.
        /// </summary>
        public int GetCountForAdHocQuery(Period period, Query query, DbConnect dbconn)
        {
            int iCount = 0;

            string sSQL = @" SELECT COUNT(EMP_NO)
 FROM EMPLOYEE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE<> '' 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
 AND EMP_NO <>'' " + query.XQuery + query.UQuery;

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear);
            try
            {
                // iCount starts at 0 and receives the single COUNT value from ExecuteScalar
                // through the ref argument.
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref iCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return iCount;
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
        /// Company-restricted variant of GetCountForAdHocQuery; the company is bound from
        /// query.CompanyCode rather than from a separate Company argument.
        /// </summary>
        public int GetCountForAdHocQueryAndCompany(Period period, Query query, DbConnect dbconn)
        {
            int iCount = 0;

            string sSQL = @" SELECT COUNT(EMP_NO)
 FROM EMPLOYEE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
 AND EMPLOYEE.EMP_NO <>'' " + query.XQuery + query.UQuery;

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear);
            param.Add(dbconn.ParamSyntax + "COMPANYCODE", query.CompanyCode);

            try
            {
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref iCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return iCount;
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
        /// Returns EMP_NO, NEW_IC, PASSPORT_NO and DOB for the employees in emplist. It stages
        /// their numbers in a temporary table named by TempDb and joins back to EMPLOYEE, all in
        /// one SQL batch.
        /// </summary>
        public DataTable LoadNRICandPassportNumberByCode(List<EmpNoAndEmpName> emplist,string TempDb, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sCriteria = string.Empty;

            param = new Dictionary<string, object>();
            // One placeholder per employee: three entries give "@EMP_NO0,@EMP_NO1,@EMP_NO2," with
            // matching keys ParamSyntax+"EMP_NO0" and so on.
            for (int i = 0; i < emplist.Count; i++)
            {
                sCriteria += "@EMP_NO" + i.ToString() + ",";
                param.Add(dbconn.ParamSyntax + "EMP_NO" + i.ToString(), emplist[i].No);
            }

            // Drops the trailing comma. With an empty list the clause becomes IN (''), which
            // matches only rows whose EMP_NO is an empty string.
            if (sCriteria.Length > 0)
            {
                sCriteria = sCriteria.Substring(0, sCriteria.Length - 1);
            }
            else
            {
                sCriteria = "''";
            }

            // The batch first removes any table of the same name, checked through tempdb, so
            // SELECT INTO does not fail on an existing table. TempDb is inserted as text, not
            // bound as a parameter.
            string sSQL = " IF OBJECT_ID('tempdb.." + TempDb + "') IS NOT NULL " +
                " DROP TABLE " + TempDb;

            sSQL += @"
 SELECT EMP_NO INTO " + TempDb +
              @" FROM EMPLOYEE WHERE  EMP_NO IN (" + sCriteria + ") ";

            // The join through the staged numbers limits the result to the requested employees;
            // there is no ORDER BY, so row order is not fixed.
            sSQL += @"SELECT RTRIM(E.EMP_NO)EMP_NO, RTRIM(NEW_IC)NEW_IC, RTRIM(PASSPORT_NO)PASSPORT_NO, DOB FROM EMPLOYEE E," + TempDb + " T WHERE T.EMP_NO = E.EMP_NO";

            // The staging table is dropped at the end of the same batch, so on success it does not
            // outlive the call.
            sSQL += @"
 DROP TABLE " + TempDb;

            // Runs after the batch is fully built, so the @EMP_NO placeholders from sCriteria are
            // converted along with the rest of the text.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns EMP_NO, EMP_NAME and E_PASS for whatever WHERE clause the caller passes in
        /// condition. The caller also supplies the parameter dictionary, whose keys must already
        /// use dbconn.ParamSyntax, because @ markers in condition are converted to that prefix.
        /// </summary>
        public DataTable LoadCodeAndNameAndEPassbyCode(string condition, Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            try
            {
                string sSQL = "SELECT EMP_NO,EMP_NAME,E_PASS FROM EMPLOYEE WHERE " + condition;
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This nulls only the method's own parameter variable; the caller's dictionary
                // object is not changed.
                param = null;
            }
        }

        /// <summary>
        /// Loads name, E_PASS, email, DOB, company code and company name for each employee in
        /// emplist. The {emplist} token in the SQL is replaced by an OR chain of EMP_NO equality
        /// tests.
        /// </summary>
        public DataTable LoadCodeAndNameAndEPassAndEmailByCodeHaveEmail(List<EmpNoAndEmpName> emplist, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string csql = "";
            // COMPANYNAME comes from a correlated subquery with TOP 1, so one name is taken even
            // if COMPANIES has several rows for the code, and NULL results when none match.
            string sSQL = @"SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,RTRIM(E_PASS)E_PASS,RTRIM(EMAIL_AC_NO)EMAIL_AC_NO,DOB,COMPANYCODE  ,(SELECT TOP 1 RTRIM(COMPANYNAME) FROM COMPANIES WHERE COMPANIES.COMPANYCODE= EMPLOYEE.COMPANYCODE)COMPANYNAME FROM EMPLOYEE WHERE {emplist}";

            param = new Dictionary<string, object>();
            try
            {
                // For two employees the loop builds "(EMP_NO=@EMP_NO0 OR EMP_NO=@EMP_NO1 ) ": the
                // first pass opens the bracket, each non-last pass adds OR, and the last pass
                // closes it. With one employee the result is "(EMP_NO=@EMP_NO0 ) ".
                for (int i = 0; i < emplist.Count; i++)
                {
                    if (i == 0)
                    {
                        csql = "(";
                    }

                    csql += "EMP_NO=@EMP_NO" + i.ToString();

                    if (emplist.Count != i + 1)
                    {
                        csql += " OR ";
                    }
                    else
                    {
                        csql += " ) ";
                    }
                    param.Add(dbconn.ParamSyntax + "EMP_NO" + i.ToString(), emplist[i].No);
                }
                // The token must be replaced before the @ conversion; in the other order the
                // placeholders added by the loop would keep their @ form.
                sSQL = sSQL.Replace("{emplist}", csql);
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns employees matching query.XQuery and query.UQuery who are relevant to
        /// period.Year. Each row carries a zero-based SRNO in EMP_NO order plus hire, termination
        /// and pay group fields.
        /// </summary>
        public DataTable LoadEmployeeCodeAndNameAndSRNObyQueryandYear(Query query, Period period, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // An employee passes the date test if the last payment lies between the year's
                // first and last dates, is NULL or 1900-01-01, or falls in a later year. With
                // @Year = Y, a payment in Y+1 passes through the last condition, while payments in
                // earlier years fail every branch. The query fragments come before this AND group,
                // so each must be a complete condition with its own connector.
                string sSQL = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 SRNO, RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME,  TERMINATION_DATE,TERMINATION_STATUS,HIRED_DATE,PAY_GROUP  FROM EMPLOYEE
 WHERE EMP_NO<>'' " + query.XQuery + query.UQuery + @"
 AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "Year", period.Year);
                param.Add(dbconn.ParamSyntax + "StartDate", period.FirstDateOfYear);
                param.Add(dbconn.ParamSyntax + "EndDate", period.LastDateOfYear);

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Same filter and columns as LoadEmployeeCodeAndNameAndSRNObyQueryandYear, but TOP(2) caps
        /// the result at two rows.
        /// </summary>
        public DataTable LoadTop1EmployeeCodeAndNameAndSRNObyQueryandYear(Query query, Period period, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string sSQL = @"SELECT TOP(2) ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 SRNO, RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, TERMINATION_DATE,TERMINATION_STATUS,HIRED_DATE,PAY_GROUP FROM EMPLOYEE
 WHERE EMP_NO<>'' " + query.XQuery + query.UQuery + @"
 AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "Year", period.Year);
                param.Add(dbconn.ParamSyntax + "StartDate", period.FirstDateOfYear);
                param.Add(dbconn.ParamSyntax + "EndDate", period.LastDateOfYear);

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Loads one employee's detail record by employee.No. The column list grows with settings
        /// in employee.Esetup0: LoginCountry "MALAYSIA" adds three columns, "SINGAPORE" adds
        /// PERFORMING_HR, and one Customize_Company value adds three medical and re-employment
        /// columns.
        /// </summary>
        public DataTable LoadEmployeeByEmpNo(Employee employee, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string sSQL = @"SELECT HIRED_DATE,COMPANY_CODE,DEPARTMENT_CODE,ORI_HIRED_DATE, EMP_NAME, SURNAME, MIDDLENAME, FIRSTNAME, EMP_ALIAS, EMP_NATIVE_NAME, BATCH_NO, IS_EPF_OLD, SEX, SEX_TITLE, MARITAL_STATUS, DOB, PHOTOGRAPH, DOBCTRY, EDUCATION_CODE, BLOOD_TYPE, RACE_CODE, RELIGION_CODE, CITIZEN_CODE, NATIONAL_CODE, NEW_IC, OLD_IC, PASSPORT_NO, PASSPORT_PLACE_ISSUE, PASSPORT_ISSUE_DATE, PASSPORT_EXPIRE_DATE, ISLANG_SHOW, SPOKEN_1, SPOKEN_2, SPOKEN_3, WRITTEN_1, WRITTEN_2, WRITTEN_3, HOBBY_1, HOBBY_2, HOBBY_3, WIN_ID,MAIDEN_NAME,NEW_IC_EXPIRED_DATE, PAY_GROUP,TERMINATION_DATE,INCOME_TAX_AC_NO,FUND_AC_NO " +
                 ((employee.Esetup0.LoginCountry == "MALAYSIA") ? (",[LOCAL_INDICATOR], [PASSPORT_COUNTRY_ISSUE], [GL_ENTITY_CODE]") : ("")) +
                 ((employee.Esetup0.LoginCountry == "SINGAPORE") ? (",[PERFORMING_HR]") : ("")) +
                 ((employee.Esetup0.Customize_Company == "LORREVEX") ? (",[MED_CHECKUP_DATE],[MED_STATUS],[DATE_RE_EMPLOYMENT]") : ("")) +
                 " FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";

                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "EMP_NO", employee.No);

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Fetches the employee with the same EMP_NO for a duplicate check. The department
        /// description is looked up in CODE with CATEGORY 'DEP'; that subquery column has no alias,
        /// so it is best read by position.
        /// </summary>
        public DataTable LoadEmployeeByEmpNoForCheckDuplicate(Employee employee, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string sSQL = @"SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,(SELECT [DESC] FROM CODE C  WHERE C.CODE = E.DEPARTMENT_CODE AND C.CATEGORY='DEP'),COMPANYCODE,HIRED_DATE  FROM EMPLOYEE E WHERE EMP_NO=@EMP_NO";

                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "EMP_NO", employee.No);

                // This FillTable overload takes dt by ref and returns a bool. The method does not
                // read ErrMsg here and returns dt as it stands.
                bool flag = dbconn.FillTable(sSQL, dbconn.dbTrans,ref dt, param);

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
        /// Finds every employee whose NEW_IC equals employee.Nric and returns their number, name
        /// and FUND_AC_NO. An empty table means no match.
        /// </summary>
        public DataTable LoadEmployeeByNricForCheckDuplicate(Employee employee, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string sSQL = @"SELECT EMP_NO,EMP_NAME,NEW_IC,FUND_AC_NO  FROM EMPLOYEE WHERE NEW_IC=@NEW_IC";

                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "NEW_IC", employee.Nric);

                bool flag = dbconn.FillTable(sSQL, dbconn.dbTrans, ref dt, param);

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
        /// Returns a one-column DOB table for employee.No; an unknown number gives an empty table.
        /// </summary>
        public System.Data.DataTable GetDOBByEmpNo(Employee employee, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sSQL = @"SELECT DOB FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", employee.No);

            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Overload that takes the employee number as a plain string, with the same query and
        /// result shape.
        /// </summary>
        public System.Data.DataTable GetDOBByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sSQL = @"SELECT DOB FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", EmpNo);
            
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Reads IS_EPF_OLD for the employee by matching employee.No against the EMPID column.
        /// </summary>
        public DataTable IsEmployeeSuper(Employee employee, DbConnect dbconn)
        {
            string sSQL = "SELECT IS_EPF_OLD FROM EMPLOYEE WHERE EMPID=@EMP_NO";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", employee.No);

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Maps a short filter code to an EMPLOYEE column name, comparing after ToUpper so "dep"
        /// and "DEP" both match. For example, "CST" gives "COST_CENTRE_CODE" and "PAYGROUP" gives
        /// "PAY_GROUP". A code not in the chain returns an empty string, and a null code throws on
        /// ToUpper.
        /// </summary>
        private string GetFieldNamebyCode(string code)
        {
            string sFieldName = "";
            if (code.ToUpper() == "DEP")
            {
                sFieldName = "DEPARTMENT_Code";
            }
            else if (code.ToUpper() == "CAT")
            {
                sFieldName = "CATEGORY_CODE";
            }
            else if (code.ToUpper() == "CST")
            {
                sFieldName = "COST_CENTRE_CODE"; ;
            }
            else if (code.ToUpper() == "OCU")
            {
                sFieldName = "OCCUPATION_CODE";
            }
            else if (code.ToUpper() == "JOB")
            {
                sFieldName = "JOB_GRADE_CODE";
            }
            else if (code.ToUpper() == "SEC")
            {
                sFieldName = "SECTION_CODE";
            }
            else if (code.ToUpper() == "REL")
            {
                sFieldName = "RELIGION_CODE";
            }
            else if (code.ToUpper() == "RAC")
            {
                sFieldName = "RACE_CODE";
            }
            else if (code.ToUpper() == "GEN")
            {
                sFieldName = "SEX";
            }
            else if (code.ToUpper() == "NAT")
            {
                sFieldName = "NATIONAL_CODE";
            }
            else if (code.ToUpper() == "MAS")
            {
                sFieldName = "MARITAL_Status";
            }
            else if (code.ToUpper() == "PAT")
            {
                sFieldName = "PAY_TYPE";
            }
            else if (code.ToUpper() == "DIV")
            {
                sFieldName = "DIVISION_CODE";
            }
            else if (code.ToUpper() == "SALARY")
            {
                sFieldName = "SALARY";
            }
            else if (code.ToUpper() == "CLS")
            {
                sFieldName = "CLASSIFICATION_CODE";
            }
            else if (code.ToUpper() == "LSC")
            {
                sFieldName = "LEAVE_SCHEME";
            }
            else if (code.ToUpper() == "BEN")
            {
                sFieldName = "BENEFIT_SCHEME";
            }
            else if (code.ToUpper() == "SVS")
            {
                sFieldName = "GRADE";
            }
            else if (code.ToUpper() == "ENO")
            {
                sFieldName = "EMP_NO";
            }
            else if (code.ToUpper() == "PAYGROUP")
            {
                sFieldName = "PAY_GROUP";
            }
            else if (code.ToUpper() == "NRIC")
            {
                sFieldName = "NEW_IC";
            }
            else if (code.ToUpper() == "COMPANY")
            {
                sFieldName = "COMPANY_CODE";
            }
            else if (code.ToUpper() == "AGE")
            {
                // AGE, SERVICEYEAR and SERVICEMONTH are returned under the same text they arrive
                // as.
                sFieldName = "AGE";
            }
            else if (code.ToUpper() == "SERVICEYEAR")
            {
                sFieldName = "SERVICEYEAR";
            }
            else if (code.ToUpper() == "SERVICEMONTH")
            {
                sFieldName = "SERVICEMONTH";
            }

            return sFieldName;
        }
        
        /// <summary>
        /// Fills the NPLSHIFTABS table with P_HTRX history rows for one period, one cycle and an
        /// employee range, limited to the transaction types ticked in reportUtil. Department,
        /// category, cost centre and company names are looked up for each row. Rows whose amount,
        /// rate and frequency are all zero are left out, and so are trial-run rows marked 'T'.
        /// </summary>
        public DataTable LoadData_NPL_Shift_OT_Absent(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Employee> emplst, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable("NPLSHIFTABS");

            // The CASE relabels a blank TRANSTYPE as 'Absent', NPL_DAY as 'NO PAY DAY' and
            // NPL_HOUR as 'NO PAY HOUR', and passes other types through. The EMP_FROM and EMP_TO
            // bounds are inclusive.
            string sSQL = @"SELECT
EMP_NO,EMP_NAME,PAYCODE,(SELECT CASE rtrim(TRANSTYPE) when '' then 'Absent'
   when 'NPL_DAY' then 'NO PAY DAY'
   when 'NPL_HOUR' then 'NO PAY HOUR'
   else TRANSTYPE end) TRANSTYPE,AMT_EE,RATE,FREQUENCY,
(select RTRIM([DESC]) from CODE where CODE=RTRIM(P_HTRX.DEPARTMENT) and CATEGORY='DEP') DEPARTMENT,
(select RTRIM([DESC]) from CODE where CODE=RTRIM(P_HTRX.CATEGORY) and CATEGORY='CAT') CATEGORY,
(select RTRIM([DESC]) from CODE where CODE=RTRIM(P_HTRX.COSTCENTER) and CATEGORY='CST') COSTCENTER,
(select RTRIM(COMPANYNAME) from Companies where COMPANYCODE=RTRIM(P_HTRX.COMPANY) ) COMPANY 
FROM EMPLOYEE,P_HTRX
WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
AND PERIOD=@period and CYCLE in (@cycle)
AND (AMT_EE<>0 OR RATE<>0 OR FREQUENCY<>0) and EMPCODE between @EMP_FROM and @EMP_TO
AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)
";
            // UQuery and then XQuery are appended as raw SQL on their own lines, so each must
            // start with a connector such as AND.
            sSQL = sSQL + query.UQuery + "\r\n";
            sSQL = sSQL + query.XQuery + "\r\n";

            // "Y" keeps only rows whose EMPLOYEE.EMP_NO is empty, and "Q" removes every employee
            // matched by query.WQuery; any other value adds nothing.
            if (query.WageQuery == "Y")
                sSQL += " and EMPLOYEE.EMP_NO=''\r\n";
            else if (query.WageQuery == "Q")
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")\r\n";

            string sTransType = "";

            // Each ticked option appends its quoted types with a trailing comma. NPL plus OT gives
            // "'NPL_DAY','NPL_HOUR','OVERTIME',", and the last comma is trimmed below.
            if (reportUtil.CheckNPL)
                sTransType += "'NPL_DAY','NPL_HOUR',";

            if (reportUtil.CheckOT)
                sTransType += "'OVERTIME',";

            if (reportUtil.CheckAbsent)
                sTransType += "'ABSENT',";

            if (reportUtil.CheckShift)
                sTransType += "'SHIFT',";

            // With nothing ticked the clause becomes TRANSTYPE in (NULL), which is never true in
            // SQL, so the table comes back empty. In WHERE, TRANSTYPE refers to the stored column,
            // not to the relabelled select alias.
            if (sTransType.Length > 0)
                sTransType = sTransType.Substring(0, sTransType.Length - 1);
            else
                sTransType = "NULL";
            sSQL += "and TRANSTYPE in (" + sTransType + ")";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            // Only periodlst[0] and emplst[0] and emplst[1] are read, so periodlst needs at least
            // one item and emplst at least two, or the indexer throws. cycle.sCycle is bound as a
            // single value, so CYCLE in (@cycle) compares against that one value.
            param.Add(dbconn.ParamSyntax + "period", periodlst[0].Value.Trim());
            param.Add(dbconn.ParamSyntax + "cycle", cycle.sCycle);
            param.Add(dbconn.ParamSyntax + "EMP_FROM", emplst[0].Value.Trim());
            param.Add(dbconn.ParamSyntax + "EMP_TO", emplst[1].Value.Trim());
            // The table is returned straight after the fill: this method has no ErrMsg check and
            // no finally block, so param keeps these values after the call.
            dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);

            return dt;
        }
    }
}
