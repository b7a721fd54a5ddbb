/*
 * Reads and writes the BONUS_AWS bonus-due table and gathers the data needed to compute those
 * bonuses. It selects eligible employees from EMP_PROS and totals their P_HTRX transaction amounts
 * over a period range. Each method writes SQL with "@" placeholders, replaces every "@" with
 * dbconn.ParamSyntax, fills a dictionary whose keys use the same prefix, and runs the statement
 * inside dbconn.dbTrans. A non-empty dbconn.ErrMsg after the call is turned into an exception. The
 * shared param field holds one call's parameters and is nulled in finally, so one instance must
 * not run two calls at the same time.
 */
using System;
using System.Collections.Generic;

using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Stateless apart from the param field, so a caller can create an instance per operation and
    /// pass the open DbConnect and its transaction in.
    /// </summary>
    public class BonusDueAWSDAL
    {
        /// <summary>
        /// Set at the start of each method and reset to null in that method's finally block, so its
        /// value is only meaningful during a single call.
        /// </summary>
        private Dictionary<string, object> param;

        public BonusDueAWSDAL()
        {

        }

        /// <summary>
        /// Holds the same table name that the statements below write out literally.
        /// </summary>
        public const string tablename = "BONUS_AWS";

        internal static string BindInList(string list, string prefix, Dictionary<string, object> target, DbConnect dbconn)
        {
            // A null list becomes an empty string, which still yields one item, so the IN clause
            // gets one parameter bound to "".
            string[] items = (list ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                // Each item is bound as a separate value, so a list of n items gives exactly n
                // parameters numbered 0 to n-1.
                target[dbconn.ParamSyntax + prefix + i] = items[i];
                names.Add("@" + prefix + i);
            }
            return string.Join(",", names);
        }


        /// <summary>
        /// Inserts one BONUS_AWS row built from obj and returns 0. On failure the flag is set to 1
        /// but the exception is rethrown, so the method only ever returns 0.
        /// </summary>
        public int Insert(BonusDue obj, DbConnect dbconn)
        {
            Lorrerex.eSolution.ePayroll.BO.Employee BOS = new Lorrerex.eSolution.ePayroll.BO.Employee();
            int ExecuteFlag = 0;
            string qry = @"INSERT INTO BONUS_AWS
 ( EMP_NO, 
     WORK_PAID_PERIOD, 
     TOTAL_WAGE, 
     BONUS_DUE_AMT, 
     IS_PAYMENT, 
     BONUS_CODE, 
     PERIOD,
     CYCLE,
     NEXT_AWS_DATE,
     AWS_DATE,
     IS_CONFIRMED,
     CAREERID 
 ) 
 VALUES  ( @EMP_NO, 
           @WORK_PAID_PERIOD, 
           @TOTAL_WAGE, 
           @BONUS_DUE_AMT, 
           @IS_PAYMENT, 
           @BONUS_CODE, 
           @PERIOD, 
           @CYCLE,
           @NEXT_AWS_DATE, 
           @AWS_DATE,
           @IS_CONFIRMED,
           @CAREERID 
         ) ";

            // Every "@" in the text is rewritten, so the parameter keys below must carry the same
            // dbconn.ParamSyntax prefix to match.
            qry = qry.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        { 
          {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO  },
					{dbconn.ParamSyntax + "WORK_PAID_PERIOD", obj.WORK_PAID_PERIOD},
					{dbconn.ParamSyntax + "TOTAL_WAGE",obj.TOTAL_WAGE  },
					{dbconn.ParamSyntax + "BONUS_DUE_AMT",obj.BONUS_DUE_AMT  },
					{dbconn.ParamSyntax + "IS_PAYMENT",obj.IS_PAYMENT},
          {dbconn.ParamSyntax + "PERIOD",obj.PERIOD},
					 {dbconn.ParamSyntax + "CYCLE",obj.CYCLE},
          {dbconn.ParamSyntax + "BONUS_CODE",obj.BONUS_CODE},
					{dbconn.ParamSyntax + "NEXT_AWS_DATE",  obj.NEXT_AWS_DATE},
					{dbconn.ParamSyntax + "AWS_DATE",obj.AWS_DATE},
         {dbconn.ParamSyntax + "IS_CONFIRMED",obj.IS_CONFIRMED},
          {dbconn.ParamSyntax + "CAREERID",obj.CAREERID}
				
          };

            try
            {
                // The insert joins whatever transaction dbconn currently holds. Commit or rollback
                // is left to the caller.
                dbconn.ExecuteNonQuery(qry, dbconn.dbTrans, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                ExecuteFlag = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return ExecuteFlag;
        }

        /// <summary>
        /// Overwrites BONUS_CODE, BONUS_DUE_AMT, IS_PAYMENT, PERIOD and CYCLE of the row with
        /// AUTOID = ID. The amount is bound under the name BONUS_AMT, not the column name. The
        /// affected-row count is not checked, so an ID with no row changes nothing and raises
        /// nothing.
        /// </summary>
        public void UpdateBonusDueByID(int ID, string IsPayment, string BonusCode, decimal BonusAmt, string PERIOD, string CYCLE, DbConnect dbconn)
        {
            string qry = @"
 UPDATE BONUS_AWS
 SET    [BONUS_CODE]=@BONUS_CODE,BONUS_DUE_AMT=@BONUS_AMT, IS_PAYMENT=@IS_PAYMENT, PERIOD=@PERIOD, CYCLE=@CYCLE WHERE AUTOID=@AUTOID";

            qry = qry.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        { 
          {dbconn.ParamSyntax + "AUTOID",ID  },
					{dbconn.ParamSyntax + "BONUS_CODE", BonusCode},
					{dbconn.ParamSyntax + "IS_PAYMENT",IsPayment  },
					{dbconn.ParamSyntax + "BONUS_AMT",BonusAmt  },
					{dbconn.ParamSyntax + "PERIOD", PERIOD},
         {dbconn.ParamSyntax + "CYCLE", CYCLE}
          
				
          };

            try
            {
                dbconn.ExecuteNonQuery(qry, dbconn.dbTrans, param);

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
        /// Marks one row as paid by writing the literal 'T' into IS_PAYMENT. Only AUTOID is bound.
        /// </summary>
        public void UpdateIsPaymentByID(int ID, DbConnect dbconn)
        {
            string qry = @"
 UPDATE BONUS_AWS
 SET    [IS_PAYMENT]= 'T' WHERE AUTOID=@AUTOID";

            qry = qry.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        { 
          {dbconn.ParamSyntax + "AUTOID",ID  },
				};

            try
            {
                dbconn.ExecuteNonQuery(qry, dbconn.dbTrans, param);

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
        /// Deletes the row with AUTOID = ID and returns its CAREERID, AWS_DATE and NEXT_AWS_DATE
        /// through SQL Server's OUTPUT DELETED clause. That is why FillTable is used instead of
        /// ExecuteNonQuery. An ID with no row yields an empty table.
        /// </summary>
        public DataTable DeleteByAutoID(int ID, DbConnect dbconn)
        {
            DataTable dtTable = new DataTable();
          
            string query = @"DELETE
 FROM BONUS_AWS OUTPUT DELETED.CAREERID,DELETED.AWS_DATE,DELETED.NEXT_AWS_DATE
 WHERE
 [AUTOID] = @AUTOID ";
            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        {				          
					 
          {dbconn.ParamSyntax + "AUTOID",ID  }
          };
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }

        /// <summary>
        /// Loads bonus-due rows for filter.Period.Value and filter.Period.sCycle, joined to
        /// EMPLOYEE. filter.Query.XQuery, UQuery and RetentionCode are appended as raw SQL text,
        /// while only PERIOD and CYCLE are bound as parameters.
        /// </summary>
        public DataTable LoadBonusDueAmount(FilterBy filter, DbConnect dbconn, bool GetMTITE = false)
        {
            // EMP_TYPE_DESC is looked up from CODE under category ETT. When GetMTITE is false, the
            // query keeps employees whose occupation is not M-TITE and whose EMP_TYPE is in
            // filter.EmploymentType. That value is wrapped in one pair of quotes, so several types
            // must arrive joined as A','B. When GetMTITE is true, it keeps only M-TITE occupation
            // with EMP_TYPE MRRT. An IsPayment of exactly "''" adds no payment condition. Any
            // other value is placed inside IN (...) as given, for example 'T','F'. A non-empty
            // RetentionCode is added after AND as a whole condition.
            string query = @"SELECT AUTOID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_TYPE,(SELECT [DESC] FROM CODE WHERE CATEGORY = 'ETT' AND CODE = EMPLOYEE.EMP_TYPE)EMP_TYPE_DESC, WORK_PAID_PERIOD,TOTAL_WAGE,BONUS_DUE_AMT,IS_PAYMENT,BONUS_CODE,AWS_DATE,CYCLE,PERIOD,NEXT_AWS_DATE,CAREERID 
 FROM BONUS_AWS B, EMPLOYEE 
 WHERE B.PERIOD = @PERIOD 
 AND B.CYCLE = @CYCLE 
 AND EMPLOYEE.EMP_NO = B.EMP_NO 
 AND EMPLOYEE.EMP_NO <> '' " + filter.Query.XQuery + filter.Query.UQuery + (GetMTITE == false ? " AND EMPLOYEE.OCCUPATION_CODE <> 'M-TITE' AND EMPLOYEE.EMP_TYPE IN ('" + filter.EmploymentType + "')" : " AND EMPLOYEE.OCCUPATION_CODE = 'M-TITE' AND EMPLOYEE.EMP_TYPE = 'MRRT'") +
          "\r\n " + (filter.IsPayment == "''" ? "" : " AND IS_PAYMENT IN (" + filter.IsPayment + ")") + (string.IsNullOrEmpty(filter.RetentionCode) ? " " : $"\r\n AND {filter.RetentionCode}");

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        {				          
					 
          {dbconn.ParamSyntax + "PERIOD",filter.Period.Value  },
          {dbconn.ParamSyntax + "CYCLE",filter.Period.sCycle  }
          };

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }

        /// <summary>
        /// Same selection as LoadBonusDueAmount, with one more condition: EMPLOYEE.DEPARTMENT_CODE
        /// must equal filter.Department. This comparison always applies; there is no "ALL" value
        /// that skips it here.
        /// </summary>
        public DataTable LoadBonusDueAmountByDepartment(FilterBy filter, DbConnect dbconn, bool GetMTITE = false)
        {
            string query = @"SELECT  AUTOID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMP_TYPE,(SELECT [DESC] FROM CODE WHERE CATEGORY = 'ETT' AND CODE = EMPLOYEE.EMP_TYPE)EMP_TYPE_DESC, WORK_PAID_PERIOD,TOTAL_WAGE,BONUS_DUE_AMT,IS_PAYMENT,BONUS_CODE,AWS_DATE,CYCLE,PERIOD,NEXT_AWS_DATE,CAREERID 
 FROM BONUS_AWS B, EMPLOYEE 
 WHERE B.PERIOD = @PERIOD 
 AND B.CYCLE = @CYCLE 
 AND EMPLOYEE.EMP_NO = B.EMP_NO 
 AND EMPLOYEE.DEPARTMENT_CODE =@DEPARTMENT_CODE 
 AND EMPLOYEE.EMP_NO <> '' " + filter.Query.XQuery + filter.Query.UQuery + (GetMTITE == false ? " AND EMPLOYEE.OCCUPATION_CODE <> 'M-TITE' AND EMPLOYEE.EMP_TYPE IN ('" + filter.EmploymentType + "')" : " AND EMPLOYEE.OCCUPATION_CODE = 'M-TITE' AND EMPLOYEE.EMP_TYPE = 'MRRT'") +
          "\r\n " + (filter.IsPayment == "''" ? "" : " AND IS_PAYMENT IN (" + filter.IsPayment + ")") + (string.IsNullOrEmpty(filter.RetentionCode) ? " " : $"\r\n AND {filter.RetentionCode}");

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        {
          {dbconn.ParamSyntax + "DEPARTMENT_CODE",filter.Department  },
					 
          {dbconn.ParamSyntax + "PERIOD",filter.Period.Value  },
          {dbconn.ParamSyntax + "CYCLE",filter.Period.sCycle  }
          };

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }

        /// <summary>
        /// Returns the single BONUS_AWS row with AUTOID = ID, together with employee details. Each
        /// coded field is resolved from CODE under its category (ETT, OCU, JOB, EDU, NAT, DEP) and
        /// shown as the uppercased description followed by the code in brackets. For example, a
        /// description "Sales " with code "SAL " becomes "SALES [SAL]" after both are RTRIMmed.
        /// </summary>
        public DataTable LoadBonusDueDetailByID(int ID, DbConnect dbconn)
        {
            string query = $@"SELECT S.EMP_NO,S.PERIOD,S.AUTOID,S.BONUS_DUE_AMT,S.TOTAL_WAGE,S.WORK_PAID_PERIOD,S.AWS_DATE,E.CONFIRM_ON_DATE,IS_PAYMENT, 
 E.GRADE,(SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.EMP_TYPE)+']') FROM CODE WHERE CATEGORY = 'ETT' AND CODE = E.EMP_TYPE)EMPLOYMENT_TYPE,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.OCCUPATION_CODE)+']') FROM CODE WHERE CATEGORY = 'OCU' AND CODE = E.OCCUPATION_CODE)OCCUPATION,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.JOB_GRADE_CODE)+']') FROM CODE WHERE CATEGORY = 'JOB' AND CODE = E.JOB_GRADE_CODE)JOBGRADE,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.EDUCATION_CODE)+']') FROM CODE WHERE CATEGORY = 'EDU' AND CODE = E.EDUCATION_CODE)EDUCATION_CODE,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.NATIONAL_CODE)+']') FROM CODE WHERE CATEGORY = 'NAT' AND CODE = E.NATIONAL_CODE)NATIONAL_CODE,  
 (SELECT UPPER(RTRIM([DESC])+' ['+RTRIM(E.DEPARTMENT_CODE)+']') FROM CODE WHERE CATEGORY = 'DEP' AND CODE = E.DEPARTMENT_CODE)DEPARTMENT_CODE,  
 E.HIRED_DATE 
 FROM  BONUS_AWS S,EMPLOYEE E 
 WHERE E.EMP_NO = S.EMP_NO  
 AND S.AUTOID = @AUTOID  ";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        {
          {dbconn.ParamSyntax + "AUTOID",ID  }
					 
          };

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }

        /// <summary>
        /// Lists employees from EMP_PROS who have no LAST_PAYMENT_DATE and whose current
        /// NEXT_AWS_DATE (returned as NOW_AWS_DATE) falls inside filter.FromPeriod..ToPeriod. A
        /// following NEXT_AWS_DATE one year later is also returned. The inner query keeps one
        /// career row per employee, and the outer query applies the period window.
        /// </summary>
        public DataTable GetElegibleEmployeeForBonus(FilterBy filter, string OcuCode, DbConnect dbconn)
        {
            string query = $@"SELECT * FROM (SELECT TOP (1) WITH TIES T.CAREERID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,T.NEXT_AWS_DATE AS NOW_AWS_DATE,
 DATEADD(YEAR,1,NEXT_AWS_DATE)NEXT_AWS_DATE,T.EMPLOYMENT_TYPE,CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE,  
 T.OCCUPATION 
 FROM EMP_PROS T,EMPLOYEE  
 WHERE  
 EMPLOYEE.EMP_NO = T.EMP_NO  
 AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '') 
 AND EMPLOYEE.EMP_NO <> '' {filter.Query.XQuery + filter.Query.UQuery}";

            // Maps the short group code to concrete EMP_PROS employment types: HR, IC, ME and SE.
            // Any other value adds no employment-type condition.
            if (filter.EmploymentType == "HR")
                query += @"
 AND T.EMPLOYMENT_TYPE IN ('HRRT','HRCO') ";
            else if (filter.EmploymentType == "IC")
                query += @"
 AND T.EMPLOYMENT_TYPE = 'HRIC' ";
            else if (filter.EmploymentType == "ME")
                query += @"
 AND T.EMPLOYMENT_TYPE IN ('MRRT','MRPE','MRPO','HRFM') ";
            else if (filter.EmploymentType == "SE")
                query += @"
 AND T.EMPLOYMENT_TYPE IN ('SAEE','SATM','SAGA') ";
            // For unconfirmed staff, this keeps employees confirmed before 31 December of the
            // payroll year. That date comes from the CONFIRM_ON_DATE parameter built below.
            if (filter.UnconfirmedStaff == true)
                query += @"
  AND EMPLOYEE.CONFIRM_ON_DATE < @CONFIRM_ON_DATE ";
            // The value "ALL" skips the department condition. The DEPARTMENT parameter is bound in
            // every case anyway.
            if (filter.Department != "ALL")
                query += @"
 AND T.DEPARTMENT = @DEPARTMENT  ";

            // TOP (1) WITH TIES ordered by ROW_NUMBER partitioned by EMP_NO returns every row
            // whose number is 1, which is each employee's highest CAREERID. Style 120 (four
            // characters) gives the year and style 101 (two characters) gives the month. For
            // example, 2024-03-15 becomes "202403", which is compared as a string. FromPeriod and
            // ToPeriod must therefore be six-character yyyyMM values.
            query +=  @"
 GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,NEXT_AWS_DATE,T.AWS_DATE,T.EMPLOYMENT_TYPE,T.OCCUPATION,CAREERID,CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE ORDER BY   
        ROW_NUMBER() OVER (  
        PARTITION BY EMPLOYEE.EMP_NO  
 ORDER BY CAREERID DESC  
 )) A  
 WHERE  
 CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) >= @FROMPERIOD 
 AND CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) <= @TOPERIOD ";

            query = query.Replace("@", dbconn.ParamSyntax);

            // CONFIRM_ON_DATE takes the first four characters of Period.Value plus "-12-31". For
            // example, "202406" gives 2024-12-31. A Period.Value shorter than four characters
            // makes Substring throw.
            param = new Dictionary<string, object>
				        {
          {dbconn.ParamSyntax + "FROMPERIOD",filter.FromPeriod  },
          {dbconn.ParamSyntax + "TOPERIOD",filter.ToPeriod  },
            {dbconn.ParamSyntax + "DEPARTMENT",filter.Department  },
          {dbconn.ParamSyntax + "OCCUPATION",OcuCode },
          {dbconn.ParamSyntax + "CONFIRM_ON_DATE",Convert.ToDateTime(filter.Period.Value.Substring(0, 4).ToString() + "-12-31") }
					 
          };

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }

        /// <summary>
        /// Same as GetElegibleEmployeeForBonus, except that the HR group is limited to
        /// EMPLOYMENT_TYPE MRRT with T.OCCUPATION equal to OcuCode. The other groups, the
        /// department and confirmation rules, and the period window are unchanged.
        /// </summary>
        public DataTable GetElegibleEmployeeForBonusMTITE(FilterBy filter, string OcuCode, DbConnect dbconn)
        {
            string query = $@"SELECT * FROM (SELECT TOP (1) WITH TIES T.CAREERID,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,T.NEXT_AWS_DATE AS NOW_AWS_DATE,
 DATEADD(YEAR,1,NEXT_AWS_DATE)NEXT_AWS_DATE,T.EMPLOYMENT_TYPE,CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE,  
 T.OCCUPATION 
 FROM EMP_PROS T,EMPLOYEE  
 WHERE  
 EMPLOYEE.EMP_NO = T.EMP_NO  
 AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '') 
 AND EMPLOYEE.EMP_NO <> '' {filter.Query.XQuery + filter.Query.UQuery}";

            if (filter.EmploymentType == "HR")
                query += @"
 AND T.EMPLOYMENT_TYPE ='MRRT' AND T.OCCUPATION = @OCCUPATION ";
            else if (filter.EmploymentType == "IC")
                query += @"
 AND T.EMPLOYMENT_TYPE = 'HRIC' ";
            else if (filter.EmploymentType == "ME")
                query += @"
 AND T.EMPLOYMENT_TYPE IN ('MRRT','MRPE','MRPO','HRFM') ";
            else if (filter.EmploymentType == "SE")
                query += @"
 AND T.EMPLOYMENT_TYPE IN ('SAEE','SATM','SAGA') ";
            if (filter.UnconfirmedStaff == true)
                query += @"
  AND EMPLOYEE.CONFIRM_ON_DATE < @CONFIRM_ON_DATE ";
            if (filter.Department != "ALL")
                query += @"
 AND T.DEPARTMENT = @DEPARTMENT  ";

            query +=  @"
 GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,NEXT_AWS_DATE,T.AWS_DATE,T.EMPLOYMENT_TYPE,T.OCCUPATION,CAREERID,CONFIRM_ON_DATE,HIRED_DATE,TERMINATION_DATE ORDER BY   
        ROW_NUMBER() OVER (  
        PARTITION BY EMPLOYEE.EMP_NO  
 ORDER BY CAREERID DESC  
 )) A  
 WHERE  
 CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) >= @FROMPERIOD 
 AND CONVERT(CHAR(4), NOW_AWS_DATE, 120) + CONVERT(CHAR(2), NOW_AWS_DATE, 101) <= @TOPERIOD ";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
				        {
          {dbconn.ParamSyntax + "FROMPERIOD",filter.FromPeriod  },
          {dbconn.ParamSyntax + "TOPERIOD",filter.ToPeriod  },
            {dbconn.ParamSyntax + "DEPARTMENT",filter.Department  },
          {dbconn.ParamSyntax + "OCCUPATION",OcuCode },
          {dbconn.ParamSyntax + "CONFIRM_ON_DATE",Convert.ToDateTime(filter.Period.Value.Substring(0, 4).ToString() + "-12-31") }
					 
          };

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }
        /// <summary>
        /// Returns one row per employee, period and cycle: the AMT_EE total of P_HTRX rows in cycle
        /// E or M whose pay code is in obj.IsBonusCode, for the employees in obj.EmpNo between
        /// FromPeriod and ToPeriod. ID numbers each employee's rows by period ascending and then
        /// cycle descending, so within one period the M row comes before the E row. Summing across
        /// periods is left to the caller.
        /// </summary>
        public DataTable GetTransactionByEligibleHourlyRatedEmployee(FilterBy obj, DbConnect dbconn)
        {

            // IN-list parameters are collected here while the query string is being interpolated.
            // param is only created afterwards, which is why the two are merged once param exists.
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string query = $@"
  SELECT ROW_NUMBER() OVER (PARTITION BY e.EMP_NO ORDER BY e.EMP_NO,p.PERIOD ASC,p.CYCLE DESC) ID,SUM(p.AMT_EE)AMT_EE, 
 p.PERIOD,e.EMP_NO,p.CYCLE 
 FROM dbo.P_HTRX p, EMPLOYEE e
 WHERE  p.CYCLE IN ('E','M') 
 AND p.PAYCODE IN ({BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn)}) 
 AND p.PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD 
 AND p.EMPCODE = e.EMP_NO  
 AND e.EMP_NO = e.EMP_NO 
 AND e.EMP_NO in ({BindInList(obj.EmpNo, "EMPNO", listParams, dbconn)}) 
 GROUP BY p.PERIOD,e.EMP_NO,p.CYCLE 
 order by e.EMP_NO,ID  ";


            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                      {
          {dbconn.ParamSyntax + "PERIOD",obj.Period.Value  },
          {dbconn.ParamSyntax + "FROMPERIOD",obj.FromPeriod  },
          {dbconn.ParamSyntax + "TOPERIOD",obj.ToPeriod  },
          {dbconn.ParamSyntax + "NUMBEROFCYCLE",obj.NumberOfCycle  },
          {dbconn.ParamSyntax + "IS_PAYMENT",obj.IsPayment  },
          {dbconn.ParamSyntax + "CYCLE",obj.Period.sCycle  }
                       };
            // Dictionary.Add throws on a repeated key. The BONUSCODE and EMPNO prefixes keep the
            // list keys apart from each other and from the fixed names above.
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }
        /// <summary>
        /// Returns one row per employee with the total AMT_EE and COUNT(PERIOD) of matching P_HTRX
        /// rows as WORK_PAID_PERIOD. Both cycles are included. Several rows in one period each add
        /// to the count.
        /// </summary>
        public DataTable GetTransactionByEligibleMonthlyRateEmployee(FilterBy obj, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string query = $@" SELECT SUM(AMT_EE) AMT_EE,EMPCODE EMP_NO,COUNT(PERIOD)WORK_PAID_PERIOD FROM P_HTRX 
 WHERE EMPCODE IN ({BindInList(obj.EmpNo, "EMPNO", listParams, dbconn)}) 
 AND PAYCODE IN ({BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn)}) 
 AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD 
 GROUP BY EMPCODE";

            query = query.Replace("@", dbconn.ParamSyntax);

            // Only FROMPERIOD, TOPERIOD and the merged list keys appear in the SQL text. YEAR is
            // taken from the first four characters of Period.Value and throws if that value is
            // shorter.
            param = new Dictionary<string, object>
                      {
          {dbconn.ParamSyntax + "YEAR",obj.Period.Value.Substring(0, 4)  },
          {dbconn.ParamSyntax + "FROMPERIOD",obj.FromPeriod  },
          {dbconn.ParamSyntax + "TOPERIOD",obj.ToPeriod  }
                       };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }
        /// <summary>
        /// Computes a single total row from the same per-period rows as the hourly query. The rows
        /// are walked in period order, applying a row cap, a ToPeriod cut-off and an optional skip
        /// of the first M-cycle period. The result is returned in a table shaped like
        /// GetTransactionByEligibleMonthlyRateEmployee's output. If no transaction rows are found,
        /// the returned table is empty.
        /// </summary>
        public DataTable GetTransactionByEligibleMonthlyRateEmployeeDetails(FilterBy obj, DbConnect dbconn)
        {
            DataTable dtzero = new DataTable();
            // WHERE 1=0 returns no rows, but FillTable still gives dtzero the AMT_EE, EMP_NO and
            // WORK_PAID_PERIOD columns that the row added below needs. This step runs outside the
            // try block.
            string query = $@"SELECT TOP 1 SUM(AMT_EE) AMT_EE,EMPCODE EMP_NO,COUNT(PERIOD)WORK_PAID_PERIOD FROM P_HTRX WHERE 1=0 GROUP BY EMPCODE";
            dbconn.FillTable(query, dbconn.dbTrans, dtzero);

            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            query = $@"
  SELECT ROW_NUMBER() OVER (PARTITION BY e.EMP_NO ORDER BY e.EMP_NO ,p.PERIOD ASC,p.CYCLE DESC) ID,SUM(p.AMT_EE)AMT_EE, 
 p.PERIOD,e.EMP_NO,p.CYCLE 
 FROM dbo.P_HTRX p, EMPLOYEE e
 WHERE  p.CYCLE IN ('E','M') 
 AND p.PAYCODE IN ({BindInList(obj.IsBonusCode, "BONUSCODE", listParams, dbconn)}) 
 AND p.PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD 
 AND p.EMPCODE = e.EMP_NO  
 AND e.EMP_NO = e.EMP_NO 
 AND e.EMP_NO in ({BindInList(obj.EmpNo, "EMPNO", listParams, dbconn)}) 
 GROUP BY p.PERIOD,e.EMP_NO,p.CYCLE 
 order by e.EMP_NO,ID  ";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                      {
          {dbconn.ParamSyntax + "FROMPERIOD",obj.FromPeriod  },
          {dbconn.ParamSyntax + "TOPERIOD",obj.ToPeriod  }
                       };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (dtTable != null && dtTable.Rows.Count > 0)
                {

                    
                    // RowID counts every row read, across all employees in the result. MonthCout
                    // counts only rows whose amounts were added to the total.
                    int RowID = 0;
                    int MonthCout = 0;
                    double amount = 0;

                        for (int i = 0; i < dtTable.Rows.Count; i++)
                        {
                            // RowID is increased before any skip, so skipped rows still use up
                            // part of the 25-row allowance.
                            RowID++;
                            int tem = Convert.ToInt32(dtTable.Rows[i]["PERIOD"]);
                            string cycle = dtTable.Rows[i]["CYCLE"].ToString();
                            double paymentAmt = Convert.ToDouble(dtTable.Rows[i]["AMT_EE"]);

                            if(RowID>25)
                            {
                                continue;
                            }
                            // PERIOD and ToPeriod are compared as integers, so both must be
                            // numeric strings such as "202412".
                            if (tem > Convert.ToInt32(obj.ToPeriod))
                            {
                                continue;
                            }
                            // When CycleDue is "M", the M-cycle row of the starting period is left
                            // out of the total.
                            if (tem == Convert.ToInt32(obj.FromPeriod) && obj.CycleDue == cycle && obj.CycleDue == "M")
                            {
                                continue;
                            }

                            // The check happens before the increment, so at most 25 positive
                            // amounts are counted. Rows with zero or negative amounts are neither
                            // counted nor added. Example: with FromPeriod 202301 and CycleDue "M",
                            // the rows 202301 M 100, 202302 M 0 and 202302 E 50 give AMT_EE 50 and
                            // WORK_PAID_PERIOD 1.
                            if (MonthCout <= 24 && (paymentAmt) > 0)
                            {
                            MonthCout++;
                                amount = amount + paymentAmt;
                            }
                    }

                    DataRow dr = dtzero.NewRow();
                    dr["AMT_EE"] = amount;
                    dr["WORK_PAID_PERIOD"] = MonthCout;
                    // The totals cover every employee in obj.EmpNo together, and EMP_NO receives
                    // obj.EmpNo exactly as passed in.
                    dr["EMP_NO"] = obj.EmpNo;
                    dtzero.Rows.Add(dr);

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

            return dtzero;
        }

        /// <summary>
        /// Returns every BONUS_AWS column for the given Period.Value and the employees in
        /// filter.EmpNo, for any cycle. An employee can therefore appear once per cycle stored for
        /// that period.
        /// </summary>
        public DataTable GetBonusDueCareeridByPeriod(FilterBy filter, DbConnect dbconn)
        {
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string query = $@" SELECT * FROM  BONUS_AWS  WHERE PERIOD = @PERIOD AND EMP_NO IN ({BindInList(filter.EmpNo, "EMPNO", listParams, dbconn)})";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                      {
          {dbconn.ParamSyntax + "PERIOD",filter.Period.Value }
                       };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);

            DataTable dtTable = new DataTable();

            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtTable, param);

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

            return dtTable;
        }
    }
}
