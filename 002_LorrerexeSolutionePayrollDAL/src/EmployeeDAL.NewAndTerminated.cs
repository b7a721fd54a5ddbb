/*
 * Builds and runs the SQL for several payroll reports on employees: terminated in a period, newly
 * hired, new income tax account, cut evidence for one employee or for all, and gross wage with
 * INCO by tenure service. Each method follows the same path. It assembles a SQL string, appends
 * the caller's UQuery, XQuery and WageQuery filters, rewrites each "@" to dbconn.ParamSyntax,
 * fills the class-level param dictionary with matching names, and runs the query through
 * dbconn.FillTable inside dbconn.dbTrans. A non-blank dbconn.ErrMsg becomes an exception, any
 * failure rolls back that transaction before rethrowing, and param is reset to null afterwards.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        //Terminated Employment Report
        public DataTable LoadTerminatedEmployeebyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Gross_wage and INCO come from two aliases of P_HTRX, and INCO is paired with the
            // gross wage row of the same CYCLE. Rows with TRIAL_RUN 'T' are left out, while a NULL
            // TRIAL_RUN is kept. The WHERE bounds use P_HTRX.PERIOD, so an employee with no
            // Gross_wage row for the period gets NULL bounds and drops out. Only employees whose
            // LAST_PAYMENT_DATE lies within their pay group's START_DATE..END_DATE for that period
            // are listed.
            string sql = "select  row_number() over(order by EMPLOYEE.emp_no) as rownum" +
                ",INCOME_TAX_AC_NO " +
                ",EMPLOYEE.emp_name" +
                ",isnull(sum(" + Query.Decrypt("P_HTRX.AMT_EE", dbconn.IsEncrypt) + ") ,0) as gross_wage" +
                ",abs(isnull(sum(" + Query.Decrypt("P_HTRX2.AMT_EE", dbconn.IsEncrypt) + ") ,0)) as inco" +

                "\r\n from EMPLOYEE" +
                "\r\n left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                "\r\n left join P_HTRX P_HTRX2 on employee.EMP_NO=P_HTRX2.EMPCODE and P_HTRX2.PayCode='INCO'  and P_HTRX2.PERIOD=@PERIOD AND (P_HTRX2.TRIAL_RUN <> 'T' OR P_HTRX2.TRIAL_RUN IS NULL)  AND P_HTRX.CYCLE=P_HTRX2.CYCLE       " +

                "\r\n where   LAST_PAYMENT_DATE between  " +
                  "\r\n  (select top 1 START_DATE from PGRP_TRX B where B.PERIOD=P_HTRX.PERIOD and B.PAY_GROUP=employee.PAY_GROUP)" +
                  "\r\n and (select top 1 END_DATE from PGRP_TRX B where B.PERIOD=P_HTRX.PERIOD and B.PAY_GROUP=employee.PAY_GROUP) ";

            // UQuery and XQuery are pasted in verbatim after a complete WHERE condition, so each
            // must be empty or begin with a connector such as "and" for the SQL to parse.
            sql += "\r\n " + query.UQuery + "\r\n " + query.XQuery;

            // WageQuery "Y" adds EMP_NO='' so only rows with an empty employee number can match.
            // "Q" removes every employee that WQuery selects, and any other value adds nothing.
            if (query.WageQuery == "Y")
                sql += "\r\n and EMPLOYEE.EMP_NO='' ";
            else if (query.WageQuery == "Q")
                sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";

            // Grouping by employee lets each SUM cover all of that employee's matching P_HTRX
            // rows, with ISNULL giving 0 when none matched. rownum is assigned after grouping, as
            // 1, 2, 3... in EMP_NO order.
            sql += "\r\n GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.INCOME_TAX_AC_NO,EMPLOYEE.EMP_NAME ";


            // Every "@" in the text is rewritten, including any inside UQuery, XQuery or WQuery.
            // The dictionary keys below are built with the same ParamSyntax prefix so the names
            // line up.
            sql = sql.Replace("@", dbconn.ParamSyntax);


            // param is a class-level field reused by each method here; it holds this call's values
            // only until the finally block clears it.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };

            try
            {
                // The check after the fill treats a non-blank dbconn.ErrMsg as a failure, so both
                // a thrown exception and a reported message reach the same rollback.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // The rollback acts on dbconn's transaction, so a failed report also undoes any
                // uncommitted work the caller did in that transaction before the exception reaches
                // it.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                // Runs whether the fill succeeded or failed, dropping the references to this
                // call's parameter values.
                param = null;
            }
            return dt;
        }
        //End Terminated Employment Report

        //New Employee
        public DataTable LoadNewEmployeebyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // New hires are those whose HIRED_DATE lies between the period's StartDate and EndDate
            // inclusive. No payroll tables are joined, and a NULL DEPENDENT_CHILD is reported as
            // 0.
            string sql = "select row_number() over(order by emp_no) as rownum" +
                ",INCOME_TAX_AC_NO " +
                ",emp_name,MARITAL_STATUS,ISNULL(DEPENDENT_CHILD,0) as dependent_child" +
                "\r\n from EMPLOYEE" +
                "\r\n where HIRED_DATE between @startdate and @enddate";

            sql += "\r\n " + query.UQuery + "\r\n " + query.XQuery;

            if (query.WageQuery == "Y")
                sql += "\r\n and EMPLOYEE.EMP_NO='' ";
            else if (query.WageQuery == "Q")
                sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";


            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Only the two dates are bound; their keys must match @startdate and @enddate after
            // the prefix rewrite.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "startdate", period.StartDate },
                { dbconn.ParamSyntax + "enddate", period.EndDate }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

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
            return dt;
        }
        //End New Employee

        //New Income Tax Account No
        public DataTable LoadNewTaxAccountEmployeebyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // DATE1 comes from EMPMISC and is filtered to the period. An employee with no EMPMISC
            // row has a NULL DATE1 and fails the BETWEEN, so only employees with a matching
            // EMPMISC date appear.
            string sql = "select row_number() over(order by EMPLOYEE.emp_no) as rownum" +
                ",INCOME_TAX_AC_NO " +
                ",DATE1,emp_name" +
                "\r\n from EMPLOYEE " +
                " left join EMPMISC on EMPLOYEE.EMP_NO=EMPMISC.EMP_NO" +
                "\r\n where DATE1 between @startdate and @enddate";

            sql += "\r\n " + query.UQuery + "\r\n " + query.XQuery;

            if (query.WageQuery == "Y")
                sql += "\r\n and EMPLOYEE.EMP_NO='' ";
            else if (query.WageQuery == "Q")
                sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";


            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "startdate", period.StartDate },
                { dbconn.ParamSyntax + "enddate", period.EndDate }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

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
            return dt;
        }
        //End New Income Tax Account No

        //Cut Evidence
        public DataTable LoadCutEvidencebyEmployeeandQueryandPeriod(Employee employee, Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Returns grouped rows for the single employee in employee.No, and only if
            // LAST_PAYMENT_DATE is NULL or later than the pay group's START_DATE for the period.
            // The INCO join compares its period with P_HTRX.PERIOD rather than the parameter, so
            // INCO is summed only alongside a Gross_wage row of the same period and cycle.
            // amounttext is an empty string column, so the returned table already carries that
            // column.
            string sql = "select char1,income_tax_ac_no,emp_name,EMPLOYEE.addr1,EMPLOYEE.addr2" +
                ",ISNULL( SUM(" + Query.Decrypt("P_HTRX.AMT_EE", dbconn.IsEncrypt) + ") ,0) as Gross_wage" +
                ",ABS(ISNULL(SUM(" + Query.Decrypt("P_HTRX2.AMT_EE", dbconn.IsEncrypt) + ") ,0)) as inco" +
                ",'' as amounttext" +

                "\r\n  from EMPLOYEE " +
                "\r\n left join EMPMISC on EMPLOYEE.EMP_NO=EMPMISC.EMP_NO" +
                "\r\n left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)    " +
                "\r\n left join P_HTRX P_HTRX2 on employee.EMP_NO=P_HTRX2.EMPCODE and P_HTRX2.PayCode='INCO' and P_HTRX.PERIOD=P_HTRX2.PERIOD AND (P_HTRX2.TRIAL_RUN <> 'T' OR P_HTRX2.TRIAL_RUN IS NULL) and P_HTRX.CYCLE=P_HTRX2.CYCLE " +
                "\r\n where EMPLOYEE.EMP_NO=@EMP_NO" +
                "\r\n and  (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))";

            sql += "\r\n " + query.UQuery + "\r\n " + query.XQuery;

            if (query.WageQuery == "Y")
                sql += "\r\n and EMPLOYEE.EMP_NO='' ";
            else if (query.WageQuery == "Q")
                sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";

            // CHAR1 and the address columns are grouped so they can be selected next to the sums.
            // With EMP_NO fixed, more than one row appears only if the employee has EMPMISC rows
            // with different CHAR1 values.
            sql += "\r\n GROUP BY EMPMISC.CHAR1,EMPLOYEE.INCOME_TAX_AC_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.ADDR1,EMPLOYEE.ADDR2";


            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PERIOD", period.Value },
                { dbconn.ParamSyntax + "EMP_NO", employee.No }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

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
            return dt;
        }
        //End Cut Evidence

        //GROSS WAGE & INCO BY TENURE SERVICE
        public DataTable LoadGrossWageandIncobyTenureServiceandQueryandPeriod(Code tenureService, Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // period.Value is read as yyyyMM: the first four characters give the year and
            // characters five and six give the month. For "202402", monthStart is 1 Feb 2024, dt1
            // is 29 Feb 2024, mth1 is "02" and dates2 is "2024-02-29". A Value that is too short
            // or not numeric throws here, before any SQL runs.
            DateTime monthStart = new DateTime(Convert.ToInt32(period.Value.Substring(0, 4)), Convert.ToInt32(period.Value.ToString().Trim().Substring(4, 2)), 01);
            DateTime dt1 = monthStart.AddMonths(1).AddDays(-1);
            // The month is padded to two digits. The day needs no padding because the last day of
            // a month is always 28 or more.
            string mth1 = dt1.Month.ToString().Length > 1 ? dt1.Month.ToString() : "0" + dt1.Month.ToString();
            string dates2 = dt1.Year.ToString().Trim() + "-" + mth1 + "-" + dt1.Day.ToString();

            // count(distinct) is used because the inner join to EMPLOYMT gives one row for each
            // matching employment record, counting only records with the requested TENURE_SERV
            // that took effect by the month end.
            string sql = @"select count(distinct EMPLOYEE.EMP_NO)as employeecount,
 isnull(sum(" + Query.Decrypt("ph.AMT_EE", dbconn.IsEncrypt) + @"), 0) as GrossWage,
 abs(isnull(sum(" + Query.Decrypt("phinco.AMT_EE", dbconn.IsEncrypt) + @"), 0)) as Inco from EMPLOYEE
 left join P_HTRX ph on ph.EMPCODE = EMPLOYEE.emp_no and ph.PAYCODE = 'Gross_wage' and ph.PERIOD = @period
 left join P_HTRX phinco on phinco.EMPCODE = EMPLOYEE.emp_no and phinco.PAYCODE = 'inco' and phinco.PERIOD = @period
 inner join  EMPLOYMT on EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO and EMPLOYMT.EFFECTIVE_DATE <= @enddate  and EMPLOYMT.TENURE_SERV = @tenure";

            // Here the filter text lands after the EMPLOYMT join condition and before WHERE, so it
            // becomes part of that inner join's ON clause rather than the WHERE.
            sql += "\r\n " + query.UQuery + "\r\n " + query.XQuery;

            if (query.WageQuery == "Y")
                sql += "\r\n and EMPLOYEE.EMP_NO='' ";
            else if (query.WageQuery == "Q")
                sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";

            // Keeps employees with no LAST_PAYMENT_DATE, or whose last payment falls after the
            // start of their pay group's period.
            sql += @"
 where LAST_PAYMENT_DATE is NULL
 or LAST_PAYMENT_DATE > (select top 1 START_DATE from PGRP_TRX B where B.PERIOD = @period and B.PAY_GROUP = EMPLOYEE.PAY_GROUP )";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            // enddate is bound as the "yyyy-MM-dd" string built above, and tenure as
            // tenureService.CODE.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "period", period.Value },
                { dbconn.ParamSyntax + "year", period.Year },
                { dbconn.ParamSyntax + "enddate", dates2 },
                { dbconn.ParamSyntax + "tenure", tenureService.CODE }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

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
            return dt;
        }
        //END GROSS WAGE & INCO BY TENURE SERVICE

        //CUT EVIDENCE
        public DataTable LoadCutEvidencebyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Same selection as the per-employee cut evidence but across all employees. It adds
            // rownum and DATE2 and groups by EMP_NO as well, so two employees sharing a name and
            // tax number stay separate rows.
            string sql = "select row_number() over(order by EMPLOYEE.emp_no) as rownum" +
                ",income_tax_ac_no" +
                ",emp_name" +
                ",char1,date2" +
                ",ISNULL(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", dbconn.IsEncrypt) + ") ,0) as Gross_wage" +
                ",ABS(ISNULL(SUM(" + Query.Decrypt("P_HTRX2.AMT_EE", dbconn.IsEncrypt) + ") ,0)) as inco" +

                "\r\n from EMPLOYEE " +
                "\r\n left join EMPMISC on EMPLOYEE.EMP_NO=EMPMISC.EMP_NO" +
                "\r\n left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX .TRIAL_RUN IS NULL)    " +
                "\r\n left join P_HTRX P_HTRX2 on employee.EMP_NO=P_HTRX2.EMPCODE and P_HTRX2.PayCode='INCO' and P_HTRX2.PERIOD=@PERIOD AND (P_HTRX2.TRIAL_RUN <> 'T' OR P_HTRX2.TRIAL_RUN IS NULL)  and P_HTRX.CYCLE=P_HTRX2.CYCLE    " +
                "\r\n left join EMPLOYMT on EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO and EMPLOYMT.EFFECTIVE_DATE between @startdate and @enddate and EMPLOYMT.TENURE_SERV in ('PUP','PN') " +

                "\r\n where " +
                "\r\n   (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))";

            sql += "\r\n " + query.UQuery + "\r\n " + query.XQuery;

            if (query.WageQuery == "Y")
                sql += "\r\n and EMPLOYEE.EMP_NO='' ";
            else if (query.WageQuery == "Q")
                sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";

            sql += "\r\n GROUP BY EMPLOYEE.INCOME_TAX_AC_NO,EMPLOYEE.EMP_NAME,EMPMISC.CHAR1,EMPMISC.DATE2,EMPLOYEE.EMP_NO";


            sql = sql.Replace("@", dbconn.ParamSyntax);
            // PERIOD feeds the P_HTRX joins and the PGRP_TRX lookup, while startdate and enddate
            // feed the EMPLOYMT join.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PERIOD", period.Value },
                { dbconn.ParamSyntax + "startdate", period.StartDate },
                { dbconn.ParamSyntax + "enddate", period.EndDate }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // As in the other methods, a failure here rolls back dbconn's transaction before
                // the exception is rethrown to the caller.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        //END CUT EVIDENCE

    }
}
