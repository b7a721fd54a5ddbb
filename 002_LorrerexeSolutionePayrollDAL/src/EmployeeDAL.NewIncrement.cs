/*
 * Data-access methods on the employee data class that build SQL Server query text, run it through
 * a DbConnect, and return scalars, rows or tables for new-hire and increment statistics,
 * stop-payment and Indonesian statutory fields, and a total payout report. Every method follows
 * the same path: assemble SQL with @ placeholders, append caller-supplied filter fragments from
 * Query, rewrite every @ to dbconn.ParamSyntax, fill the shared param dictionary with keys using
 * the same prefix, then execute. DbConnect reports failure through ErrMsg, so each call checks it
 * and turns a non-empty message into an exception. The read methods, except the statutory load and
 * the payout report, roll back the connection's transaction before rethrowing; the update methods
 * do not. param is a class member rather than a local, so each method sets and clears it within
 * one call, and calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Sums employee amounts from the Gross_wage transaction of the given period for employees
        /// hired between the period's start and end dates who have at least one Family row.
        /// </summary>
        public double LoadNewWagesWithFamilybyQueryandPeriod(Query query, Period period,DbConnect dbconn)
        {
            double value = 0;
            // The OUTER APPLY numbers an employee's Family rows by birth_date descending and keeps
            // only row 1, so each employee gets at most one row. rownum is non-null exactly when a
            // Family row exists, so "is not null" keeps employees with family. The inner query
            // lists distinct EMP_NO values so an employee is summed once.
            string strSql = "	Select SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                            "select  distinct EMPLOYEE.EMP_NO\r\n" +
                            "from EMPLOYEE\r\n " +
                            "outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 \r\n " +
                            "where   HIRED_DATE between @startdate  and @enddate\r\n " +
                            "and rownum is not null";
            // UQuery and XQuery are raw SQL appended after the WHERE conditions, so each must be
            // empty or text that continues that clause, such as a fragment starting with and.
            strSql = strSql + "\r\n " + query.UQuery;
            strSql = strSql + "\r\n " + query.XQuery;
            // WageQuery adds an extra filter only for "Y" or "Q"; any other value, including null,
            // adds nothing.
            switch (query.WageQuery)
            {
                // EMP_NO='' keeps only employees whose number is the empty string.
                case "Y":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO='' ";                    
                    break;     
                // Excludes every employee matched by WQuery, which is appended as raw SQL inside
                // the subquery's WHERE and so must also start with a connective such as and.
                case "Q":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;     
            }
            // Closes the derived table and aliases it EMPLOYEE so the join can still refer to
            // EMPLOYEE.EMP_NO. This is a LEFT join, so employees with no matching transaction add
            // NULL, which SUM ignores.
            strSql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";
      
            // Runs after every fragment is appended, so any @ inside UQuery, XQuery or WQuery is
            // rewritten too.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            // Keys carry the same ParamSyntax prefix the text now uses. startdate and enddate
            // bound the inclusive BETWEEN on HIRED_DATE, and PERIOD selects the transaction
            // period.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "startdate",period.StartDate},
                {dbconn.ParamSyntax + "enddate",period.EndDate},
                {dbconn.ParamSyntax + "PERIOD",period.Value}
            };

            try
            {
                // value is passed by ref and starts at 0, which is what the method returns if
                // ExecuteScalar does not overwrite it.
                dbconn.ExecuteScalar(strSql,dbconn.dbTrans, ref value,param);
                // DbConnect signals errors through ErrMsg instead of throwing, so a non-empty
                // message is turned into an exception here.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Rolls back the transaction held by dbconn before rethrowing, so the caller's
                // transaction is abandoned on any failure here.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                // Clears the shared dictionary whether or not the query succeeded, so the next
                // method starts from nothing.
                param = null;
            }

            return value;
        }

        /// <summary>
        /// Same query as the with-family wage sum except for "rownum is null". Through the OUTER
        /// APPLY this keeps only employees hired in the period who have no Family row, so the two
        /// results split the same hired set between them.
        /// </summary>
        public double LoadNewWagesWithoutFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            double value = 0;
            string strSql = "	Select SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                            "select  distinct EMPLOYEE.EMP_NO\r\n" +
                            "from EMPLOYEE\r\n " +
                            "outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 \r\n " +
                            "where   HIRED_DATE between @startdate  and @enddate\r\n " +
                            "and rownum is null";
            strSql = strSql + "\r\n " + query.UQuery;
            strSql = strSql + "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO='' ";                    
                    break;     
                case "Q":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;     
            }
            strSql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";
      
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "startdate",period.StartDate},
                {dbconn.ParamSyntax + "enddate",period.EndDate},
                {dbconn.ParamSyntax + "PERIOD",period.Value}
            };

            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref value, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return value;
        }

        /// <summary>
        /// Counts employees with an EMP_PROS row coded INCR whose PROGRESSION_DATE falls in the
        /// period, under the same Query filters as the wage sums.
        /// </summary>
        public int LoadNewIncrementHeadCountbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int value = 0;
            // Although EMP_PROS is left-joined, the WHERE conditions on CODE and PROGRESSION_DATE
            // drop employees without a matching progression row. COUNT(distinct) counts an
            // employee once even with several INCR rows in range.
            string strSql = "select COUNT(distinct Employee.EMP_NO)\r\n" +
                            "from EMPLOYEE left join EMP_PROS on EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                            "where  CODE='INCR' and PROGRESSION_DATE   between @startdate  and @enddate";
            strSql = strSql + "\r\n " + query.UQuery;
            strSql = strSql + "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO='' ";                    
                    break;     
                case "Q":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;     
            }    

            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "startdate",period.StartDate},
                {dbconn.ParamSyntax + "enddate",period.EndDate}
            };

            try
            {
                dbconn.ExecuteScalar(strSql,dbconn.dbTrans, ref value,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return value;
        }

        /// <summary>
        /// Increment head count limited to employees with at least one Family row, using the same
        /// OUTER APPLY rownum=1 test as the wage sums.
        /// </summary>
        public int LoadNewIncrementHeadCountWithFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int value = 0;
            string strSql = "select COUNT(distinct Employee.EMP_NO)\r\n" +
                            "from EMPLOYEE left join EMP_PROS on EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                            "outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 \r\n " +
                            "where  CODE='INCR' and PROGRESSION_DATE   between @startdate  and @enddate\r\n" +
                            "and rownum is not null";
            strSql = strSql + "\r\n " + query.UQuery;
            strSql = strSql + "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO='' ";                    
                    break;     
                case "Q":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;     
            }    

            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "startdate",period.StartDate},
                {dbconn.ParamSyntax + "enddate",period.EndDate}
            };

            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref value, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return value;
        }

        /// <summary>
        /// Counts Family rows, not employees, for employees with an INCR progression in the period.
        /// </summary>
        public int LoadNewIncrementFamilyCountbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int value = 0;
            // rownum>=1 keeps every Family row instead of just the first, and COUNT has no
            // distinct. An employee with 3 family members and one INCR row in range adds 3; with
            // two INCR rows in range the join doubles that to 6.
            string strSql = "select COUNT(Employee.EMP_NO)\r\n" +
                            "from EMPLOYEE left join EMP_PROS on EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                            "outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum>=1)as c1 \r\n " +
                            "where  CODE='INCR' and PROGRESSION_DATE   between @startdate  and @enddate\r\n" +
                            "and rownum is not null";
            strSql = strSql + "\r\n " + query.UQuery;
            strSql = strSql + "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO='' ";                    
                    break;     
                case "Q":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;     
            }    

            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            // The text has no @PERIOD placeholder, so the PERIOD entry is passed but not
            // referenced by this query.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PERIOD",period.Value},
                {dbconn.ParamSyntax + "startdate",period.StartDate},
                {dbconn.ParamSyntax + "enddate",period.EndDate}
            };

            try
            {
                dbconn.ExecuteScalar(strSql,dbconn.dbTrans, ref value, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return value;
        }

        /// <summary>
        /// Gross_wage sum for the period over distinct employees who have an INCR progression in
        /// the period and at least one Family row.
        /// </summary>
        public double LoadNewIncrementWagesWithFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            double value = 0;
            // The distinct EMP_NO list in the derived table stops an employee with several INCR
            // rows, or joined family data, from being summed more than once.
            string strSql = "	Select SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                            "select  distinct EMPLOYEE.EMP_NO\r\n" +
                            "from EMPLOYEE left join EMP_PROS on EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                            "outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 \r\n " +
                            "where  CODE='INCR' and PROGRESSION_DATE   between @startdate  and @enddate\r\n" +
                            "and rownum is not null";
            strSql = strSql + "\r\n " + query.UQuery;
            strSql = strSql + "\r\n " + query.XQuery;
      
            switch (query.WageQuery)
            {
                case "Y":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO='' ";                    
                    break;     
                case "Q":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;     
            }
            strSql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";
      
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "startdate",period.StartDate},
                {dbconn.ParamSyntax + "enddate",period.EndDate},
                {dbconn.ParamSyntax + "PERIOD",period.Value}
            };

            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref value, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return value;
        }

        /// <summary>
        /// Counterpart of the increment wage sum for employees with no Family row ("rownum is
        /// null"), so the two sums together cover all incremented employees that pass the filters.
        /// </summary>
        public double LoadNewIncrementWagesWithoutFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            double value = 0;
            string strSql = "	Select SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                            "select  distinct EMPLOYEE.EMP_NO\r\n" +
                            "from EMPLOYEE left join EMP_PROS on EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                            "outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 \r\n " +
                            "where  CODE='INCR' and PROGRESSION_DATE   between @startdate  and @enddate\r\n" +
                            "and rownum is null";
            strSql = strSql + "\r\n " + query.UQuery;
            strSql = strSql + "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO='' ";                    
                    break;     
                case "Q":
                    strSql = strSql + "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;     
            }
            strSql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";
      
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "startdate",period.StartDate},
                {dbconn.ParamSyntax + "enddate",period.EndDate},
                {dbconn.ParamSyntax + "PERIOD",period.Value}
            };

            try
            {
                dbconn.ExecuteScalar(strSql,dbconn.dbTrans, ref value,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return value;
        }
        /// <summary>
        /// Writes the stop indicator and the stop start and end dates for one employee identified
        /// by obj.No.
        /// </summary>
        public void UpdateStopPayment(Employee obj,DbConnect dbconn)
        {

            // The parameter names in this text must match the dictionary keys below once both
            // carry the ParamSyntax prefix.
            string strSql = "UPDATE EMPLOYEE SET STOP_IND=@STOP_IND,STOP_STDATE=@STOP_STDATE,STOP_ENDDATE=@STOP_ENDDATE  WHERE EMP_NO=@EMP_NO";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                 {dbconn.ParamSyntax + "STOP_IND",obj.Stop_indicator},				
                 {dbconn.ParamSyntax + "EMP_NO",obj.No}
            };

            // default(DateTime) is treated as "no date", so the column is set to NULL instead of
            // storing the minimum date.
            if (obj.StartDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "STOP_STDATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "STOP_STDATE", obj.StartDate);
            }

            // Same rule for the end date, checked independently, so either date can be cleared
            // while the other is kept.
            if (obj.EndDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "STOP_ENDDATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "STOP_ENDDATE", obj.EndDate);
            }
            

            try
            {
                dbconn.ExecuteNonQuery(strSql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Rethrows without rolling back, unlike the read methods above.
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Returns the employee's stop indicator and dates as a single row.
        /// </summary>
        public DataRow GetStopPayment(Employee obj, DbConnect dbconn)
        {
            DataTable dtb = new DataTable();

            string strSql = "SELECT STOP_IND,STOP_STDATE,STOP_ENDDATE FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                 {dbconn.ParamSyntax + "EMP_NO",obj.No}
            };

            try
            {
                dbconn.FillTable(strSql,dbconn.dbTrans, ref dtb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            // No matching employee gives null, so callers must check before reading columns. If
            // EMP_NO matched several rows, only the first is returned.
            if (dtb==null || dtb.Rows.Count==0) return null;
            return dtb.Rows[0];
        }
        /// <summary>
        /// Overwrites all the Indonesian statutory columns of one employee in one statement,
        /// including account numbers, tax status, expatriate flag, refund flag and the contribution
        /// flags.
        /// </summary>
        public void UpdateStatutoryIndonesia(Employee obj, DbConnect dbconn)
        {

            // The column list here and LoadStatutoryIndonesia's select list cover the same
            // columns, so a new statutory column needs adding to both plus a dictionary entry.
            string strSql = "UPDATE EMPLOYEE SET FUND_AC_NO=@FUND_AC_NO,\r\n" +
                            " DEPENDENT_CHILD=@DEPENDENT_CHILD,\r\n" +
                            " INCOME_TAX_AC_NO=@INCOME_TAX_AC_NO,\r\n" +
                            " JAMSOS_EE=@JAMSOS_EE,\r\n" +
                            " JAMSOS_ER=@JAMSOS_ER,\r\n" +
                            " JAMSOS_IT=@JAMSOS_IT,\r\n" +
                            " NK_NO=@NK_NO,\r\n" +
                            " TAX_STATUS = @TAX_STATUS,\r\n" +
                            " JOB_TITLE_TAX=@JOB_TITLE_TAX,\r\n" +
                            " IS_EXPATRIATE = @IS_EXPATRIATE, \r\n" +
                            " JKN_EE = @JKN_EE, \r\n"+
                            " JKN_ER = @JKN_ER, \r\n"+
                            " JP_EE = @JP_EE, \r\n"+
                            " JP_ER = @JP_ER,TAX_REFUND=@TAX_REFUND, \r\n"+
                            " JKK_ER =@JKK_ER, JKM_ER=@JKM_ER \r\n"+
                            " WHERE EMP_NO = @EMP_NO";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            // Every placeholder in the statement needs a key here. NK_NO is filled from
            // obj.LocalForeigner, and the entries may be in any order because parameters are
            // matched by name.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "FUND_AC_NO",obj.Fund_ac_no},
				{dbconn.ParamSyntax + "DEPENDENT_CHILD",obj.Dependent_child},
				{dbconn.ParamSyntax + "INCOME_TAX_AC_NO",obj.Income_tax_ac_no},
				{dbconn.ParamSyntax + "JAMSOS_EE",obj.Jamsos_ee},
                {dbconn.ParamSyntax + "JAMSOS_ER",obj.Jamsos_er},
                {dbconn.ParamSyntax + "JAMSOS_IT",obj.Jamsos_it},
                {dbconn.ParamSyntax + "NK_NO",obj.LocalForeigner},
                {dbconn.ParamSyntax + "TAX_STATUS",obj.Tax_status},
                {dbconn.ParamSyntax + "JOB_TITLE_TAX",obj.Job_title_tax},
                {dbconn.ParamSyntax + "IS_EXPATRIATE",obj.Expatriate},
				{dbconn.ParamSyntax + "EMP_NO",obj.No},
                        {dbconn.ParamSyntax + "JKN_EE",obj.Jkn_ee},
                        {dbconn.ParamSyntax + "JKN_ER",obj.Jkn_er},
                        {dbconn.ParamSyntax + "JP_EE",obj.JpEmployee},
                        {dbconn.ParamSyntax + "JP_ER",obj.JpEmployer},
                        {dbconn.ParamSyntax + "JKK_ER",obj.JkkEmployer},
                        {dbconn.ParamSyntax + "JKM_ER",obj.JkmEmployer},
					    {dbconn.ParamSyntax + "TAX_REFUND",obj.TaxRefund}
            };
            

            try
            {
                dbconn.ExecuteNonQuery(strSql,dbconn.dbTrans, param);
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
        /// Reads the statutory columns of one employee. It returns the table rather than a row, so
        /// an unknown EMP_NO gives an empty table, not null.
        /// </summary>
        public DataTable LoadStatutoryIndonesia(Employee obj, DbConnect dbconn)
        {
            DataTable dtb = new DataTable();

            string strSql = "SELECT FUND_AC_NO,DEPENDENT_CHILD,INCOME_TAX_AC_NO,JAMSOS_EE,JAMSOS_ER,JAMSOS_IT,NK_NO,TAX_STATUS,JOB_TITLE_TAX,IS_EXPATRIATE \r\n"+
                            ",JKN_EE,JKN_ER,JP_EE,JP_ER,JKK_ER,JKM_ER,TAX_REFUND FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
				{dbconn.ParamSyntax + "EMP_NO",obj.No}
            };

            try
            {
                dbconn.FillTable(strSql,dbconn.dbTrans, dtb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Rethrows without rolling back, unlike GetStopPayment.
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dtb;
        }
        /// <summary>
        /// Updates only the contribution columns, JAMSOS, JKN, JP, JKK and JKM. Unlike
        /// UpdateStatutoryIndonesia it leaves account numbers, tax status and the other statutory
        /// fields unchanged.
        /// </summary>
        public void SaveIndonesiaDefault(Employee obj,DbConnect dbconn)
        {


            string strSql = "UPDATE EMPLOYEE\r\n" +
                            " SET    [JAMSOS_EE] = @JAMSOS_EE, \r\n" +
                            " [JAMSOS_ER] = @JAMSOS_ER, \r\n" +
                            " [JAMSOS_IT] = @JAMSOS_IT, \r\n" +
                            " [JKN_EE] = @JKN_EE, \r\n"+
                            " [JKN_ER] = @JKN_ER, \r\n"+
                            " [JP_EE] = @JP_EE, \r\n"+
                            " [JP_ER] = @JP_ER, \r\n"+
                            " [JKK_ER] = @JKK_ER,\r\n"+
                            " [JKM_ER] = @JKM_ER \r\n"+
                            " WHERE  [EMP_NO] = @EMP_NO ";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
				{dbconn.ParamSyntax + "JAMSOS_EE",obj.Jamsos_ee},
                {dbconn.ParamSyntax + "JAMSOS_ER",obj.Jamsos_er},
                {dbconn.ParamSyntax + "JAMSOS_IT",obj.Jamsos_it},
                {dbconn.ParamSyntax + "JKN_EE",obj.Jkn_ee},
                {dbconn.ParamSyntax + "JKN_ER",obj.Jkn_er},
                {dbconn.ParamSyntax + "JP_EE",obj.JpEmployee},
                {dbconn.ParamSyntax + "JP_ER",obj.JpEmployer},
                {dbconn.ParamSyntax + "JKK_ER",obj.JkkEmployer},
                {dbconn.ParamSyntax + "JKM_ER",obj.JkmEmployer},
                {dbconn.ParamSyntax + "EMP_NO",obj.No}
            };

            try
            {
                dbconn.ExecuteNonQuery(strSql,dbconn.dbTrans, param);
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
        /// Builds a per-employee payout table for the given period, cycle and department, with
        /// optional one- or two-level grouping. Each employee gets gross wage, employer CPF, FWL
        /// and SDF totals plus their sum. A CTE T gathers the decrypted transaction amounts, and an
        /// outer query pivots them by pay code.
        /// </summary>
        public DataTable LoadTotalPayoutReport(Cycle cycle, Period period, Department department, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dtb = new DataTable();
            // Changes the caller's ReportUtility in place, so after this call GroupBy1 or GroupBy2
            // reads "COM" instead of "COMPANY". The changed value is also what is bound as
            // @GroupBy1 or @GroupBy2.
            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2;


            // Resolves each grouping code to the P_HTRX column name through
            // MiscDAL.RemoveAllKeyValue and PHtrxDAL.GetFieldNamebyCode. The result is spliced
            // into the SQL as a column name, not passed as a parameter.
            string gb1 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string gb2 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            string strSql = string.Empty;
            // The CTE's column list must match its SELECT list: 5 columns with no grouping, 6 with
            // GB1, and 7 with GB1 and GB2.
            if (string.IsNullOrEmpty(reportUtil.GroupBy1) && string.IsNullOrEmpty(reportUtil.GroupBy2))
            {
                strSql = "WITH T(EMPCODE,EMP_NAME,PAYCODE,AMT_EE,AMT_ER)\r\n" +
                "AS( \r\n" +
                "Select EMPCODE,EMP_NAME,PAYCODE," + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + "," + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + " \r\n";
            }else if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && string.IsNullOrEmpty(reportUtil.GroupBy2))
            {
                // GB1 joins the trimmed code with its CODE-table description in that category, so
                // code D01 with description Finance becomes "D01 (Finance)". Under SQL Server's
                // default null concatenation, a code with no CODE row makes GB1 NULL.
                strSql = "WITH T(EMPCODE,EMP_NAME,PAYCODE,AMT_EE,AMT_ER,GB1)\r\n" +
                "AS( \r\n" +
                "SELECT EMPCODE,EMP_NAME,PAYCODE," + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + "," + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + " \r\n" + ",RTRIM(P_HTRX." + gb1 + ")  +' (' +(SELECT RTRIM([DESC]) FROM CODE WHERE CODE=P_HTRX." + gb1 + " AND  CATEGORY= @GroupBy1) +')'  GB1 \r\n";
            }
            else
            {
                // Used whenever GroupBy2 is set; adds GB2 built the same way from gb2 and the
                // @GroupBy2 category.
                strSql = "WITH T(EMPCODE,EMP_NAME,PAYCODE,AMT_EE,AMT_ER,GB1,GB2)\r\n" +
                        "AS( \r\n" +
                        "SELECT EMPCODE,EMP_NAME,PAYCODE," + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + "," + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + " \r\n" + ",RTRIM(P_HTRX." + gb1 + ")  +' (' +(SELECT RTRIM([DESC]) FROM CODE WHERE CODE=P_HTRX." + gb1 + " AND  CATEGORY= @GroupBy1) +')'  GB1 \r\n" +
                        ",RTRIM(P_HTRX." + gb2 + ")  +' (' +(SELECT RTRIM([DESC]) FROM CODE WHERE CODE=P_HTRX." + gb2 + " AND  CATEGORY= @GroupBy2) +')'  GB2 \r\n";
            }

            // Rows are kept only where EMPSERV has a row for the same period as the transaction,
            // because that equality is in the WHERE clause. period.Value and department.Code go
            // inside IN (...) as raw text, so they must already be SQL lists such as quoted
            // comma-separated values. cycle.sCycle is wrapped in quotes, so it is a single value.
            strSql += "FROM P_HTRX,EMPLOYEE left outer join EMPSERV on EMPLOYEE.EMP_NO=EMPSERV.EMP_NO\r\n" +
                      "where P_HTRX.EMPCODE = EMPLOYEE.EMP_NO and P_HTRX.PERIOD=EMPSERV.PERIOD \r\n" +
                      "and P_HTRX.PAYCODE in ('GROSS_WAGE','CPFEMP','FWL','SDF') \r\n" +
                      "and P_HTRX.Period in (" + period.Value + ")\r\n" +
                      "and P_HTRX.Cycle in('" + cycle.sCycle + "')\r\n" +
                      "and P_HTRX.DEPARTMENT IN (" + department.Code + ") \r\n";
            // EmpNo, when given, is also raw text placed inside IN (...) to restrict the
            // employees.
            if (!string.IsNullOrEmpty(reportUtil.EmpNo))
                strSql += "and P_HTRX.EMPCODE in (" + reportUtil.EmpNo + ")\r\n";

            // Here the WageQuery filters come before UQuery and XQuery, the reverse of the methods
            // above. All are AND conditions in the same WHERE, so the order does not change the
            // rows.
            string wage = query.WageQuery;
            string wqueryStr = query.WQuery;
            if (wage == "Y")
                strSql = strSql + " and EMPLOYEE.EMP_NO='' \r\n";

            if (wage == "Q")
                strSql = strSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wqueryStr + ") \r\n";

            // These fragments end the CTE's WHERE clause, and the closing parenthesis of T is
            // added on the next step.
            strSql = strSql + query.UQuery + "\r\n";
            strSql = strSql + query.XQuery + "\r\n";

            // Outer totals: SUM skips the NULLs left by non-matching pay codes, and ISNULL turns a
            // missing pay code into 0. For example, GROSS_WAGE 3000, CPFEMP 510, no FWL and SDF
            // 7.5 give GRSWAGE 3000, ERCPF 510, FWL 0, SDF 7.5 and TPAIDOUT 3517.5.
            strSql += ")Select A.EMPCODE,EMP_NAME,ISNULL(SUM(A.GRSWAGE),0)GRSWAGE,ISNULL(SUM(A.ERCPF),0)ERCPF,ISNULL(SUM(A.FWL),0)FWL,ISNULL(SUM(A.SDF),0)SDF,\r\n" +
                    "ISNULL(SUM(GRSWAGE),0)+ISNULL(SUM(ERCPF),0)+ISNULL(SUM(FWL),0)+ISNULL(SUM(SDF),0)TPAIDOUT ";

            if (string.IsNullOrEmpty(reportUtil.GroupBy1) && string.IsNullOrEmpty(reportUtil.GroupBy2))
            {
                // The inner query groups T by employee and pay code. Each correlated SELECT
                // without FROM returns the group's sum only when its PAYCODE matches and NULL
                // otherwise, so each row fills one of the four columns. GRSWAGE and FWL take
                // AMT_EE, while ERCPF and SDF take AMT_ER. OrderBy is appended as raw text and
                // must name columns of the outer SELECT.
                strSql += "from \r\n" +
                "(\r\n" +
                "      Select EMPCODE,EMP_NAME,\r\n" +
                "(SELECT SUM(AMT_EE) where PAYCODE='GROSS_WAGE')GRSWAGE,\r\n" +
                "(SELECT SUM(AMT_ER) where PAYCODE='CPFEMP')ERCPF,\r\n" +
                "(SELECT SUM(AMT_EE) where PAYCODE='FWL')FWL,\r\n" +
                "(SELECT SUM(AMT_ER) where PAYCODE='SDF')SDF\r\n" +
                "FROM T Group by EMPCODE,EMP_NAME,PAYCODE \r\n" +
                ")A \r\n" +
                "group by EMPCODE,EMP_NAME \r\n" +
                "order by " + reportUtil.OrderBy;
            }
            // GroupBy1-only tail: GB1 is carried through both levels of grouping, so an employee
            // appearing under two GB1 values yields two rows.
            if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && string.IsNullOrEmpty(reportUtil.GroupBy2))
            {
                strSql += ",GB1 "+
                "from \r\n" +
                "(\r\n" +
                "      Select EMPCODE,EMP_NAME,\r\n" +
                "(SELECT SUM(AMT_EE) where PAYCODE='GROSS_WAGE')GRSWAGE,\r\n" +
                "(SELECT SUM(AMT_ER) where PAYCODE='CPFEMP')ERCPF,\r\n" +
                "(SELECT SUM(AMT_EE) where PAYCODE='FWL')FWL,\r\n" +
                "(SELECT SUM(AMT_ER) where PAYCODE='SDF')SDF,\r\n"+
                "GB1\r\n" +
                "FROM T Group by EMPCODE,EMP_NAME,PAYCODE,GB1 \r\n" +
                ")A \r\n" +
                "group by EMPCODE,EMP_NAME,GB1 \r\n" +
                "order by " + reportUtil.OrderBy;
            }
            // Tail for both groupings, matching the seven-column CTE built when both GroupBy1 and
            // GroupBy2 are set.
            if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !string.IsNullOrEmpty(reportUtil.GroupBy2))
            {
                strSql += ",GB1,GB2 "+
                "from \r\n" +
                "(\r\n" +
                "      Select EMPCODE,EMP_NAME,\r\n" +
                "(SELECT SUM(AMT_EE) where PAYCODE='GROSS_WAGE')GRSWAGE,\r\n" +
                "(SELECT SUM(AMT_ER) where PAYCODE='CPFEMP')ERCPF,\r\n" +
                "(SELECT SUM(AMT_EE) where PAYCODE='FWL')FWL,\r\n" +
                "(SELECT SUM(AMT_ER) where PAYCODE='SDF')SDF,\r\n" +
                "GB1,GB2\r\n" +
                "FROM T Group by EMPCODE,EMP_NAME,PAYCODE,GB1,GB2 \r\n" +
                ")A \r\n" +
                "group by EMPCODE,EMP_NAME,GB1,GB2 \r\n" +
                "order by " + reportUtil.OrderBy;
            }


            // @GroupBy1 is always bound, even when the text does not use it. @GroupBy2 is bound
            // only when both groupings are set, which is when the text contains it together with
            // @GroupBy1.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "GroupBy1",reportUtil.GroupBy1}
            };
            if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !string.IsNullOrEmpty(reportUtil.GroupBy2))
            {
                param.Add(dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2);
            }

            try
            {
                dbconn.FillTable(strSql,dbconn.dbTrans, dtb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Rethrows without calling TransRollback, unlike the scalar and stop-payment
                // reads.
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dtb;
        }

    }
}
