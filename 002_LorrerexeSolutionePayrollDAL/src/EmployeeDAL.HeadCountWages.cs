/*
 * Builds and runs SQL reports over EMPLOYEE for one payroll period or one year: head counts,
 * family-member counts and summed wages, split into still-paid staff, leavers and new hires, plus
 * two per-employee wage tables. Each method starts from a fixed SELECT and appends the caller's
 * Query fragments (UQuery, XQuery and the WageQuery switch) as extra WHERE text. It then rewrites
 * every '@' to the connection's parameter prefix, fills the shared param dictionary, and runs
 * ExecuteScalar or FillTable on the connection. Family status comes from an OUTER APPLY that
 * numbers an employee's Family rows, so a null row number means the employee has none. On an error
 * the methods call TransRollback on the connection and rethrow.
 */
using System;
using System.Collections.Generic;

using System.Data;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Counts distinct employees who are still paid in the period and have at least one Family
        /// row. An employee counts as still paid when LAST_PAYMENT_DATE is null or later than the
        /// START_DATE that PGRP_TRX holds for the employee's pay group and this period. If that pay
        /// group has no PGRP_TRX row for the period, the comparison is against null, and the
        /// employee is left out unless LAST_PAYMENT_DATE is null.
        /// </summary>
        public int LoadHeadCountWithFamilybyQueryandPeriod(Query query,Period period,DbConnect dbconn)
        {
            int headcount=0;

            // The OUTER APPLY numbers the employee's Family rows youngest first and keeps row 1
            // only, so every employee yields exactly one row. That row has rownum 1 when a Family
            // row exists and null when none does. 'rownum is not null' therefore keeps employees
            // with family, and COUNT(distinct) counts each of them once.
            string mySql = @"select COUNT(distinct EMPLOYEE.EMP_NO)
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 
 where 
   (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))
 and rownum is not null";

            // The caller's fragments are appended as raw SQL after the fixed WHERE, so each
            // non-empty fragment needs its own leading connector such as 'and', and it may refer
            // to EMPLOYEE columns.
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            // WageQuery picks one extra restriction. 'Y' adds a condition that EMP_NO equals an
            // empty literal. 'Q' removes every employee that the WQuery condition selects from
            // EMPLOYEE. Any other value, null included, adds nothing.
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            // This runs after all fragments are appended, so an '@' inside UQuery, XQuery or
            // WQuery is rewritten as well. The dictionary keys below use the same ParamSyntax
            // prefix so they line up with the rewritten names.
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            // param is a field of this class that every method here assigns. It holds this call's
            // values only until the finally block clears it.
            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                // headcount is passed by ref and returned as the count. A non-blank ErrMsg after
                // the call is turned into an exception so it reaches the same rollback path as a
                // thrown error.
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // The rollback runs before the rethrow, so the caller receives the exception after
                // the connection's transaction has been rolled back.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                // This is cleared on success and on failure alike, so the shared field never keeps
                // this call's parameters.
                param = null;
            }

            return headcount;
        }


        /// <summary>
        /// Counts family members, not employees, using the same still-paid filters as
        /// LoadHeadCountWithFamilybyQueryandPeriod. Here the APPLY keeps every numbered Family row.
        /// Example: an employee with three Family rows adds 3 here and 1 to the head count. An
        /// employee with none adds 0, because its single null-numbered row is removed by 'rownum is
        /// not null'.
        /// </summary>
        public int LoadFamilyCountbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int headcount = 0;

            // 'rownum>=1' keeps all Family rows, and COUNT without distinct counts one per Family
            // row joined to an employee.
            string mySql = @"select COUNT(EMPLOYEE.EMP_NO)
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum>=1)as c1 
 where 
   (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))
 and rownum is not null";

            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }

            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return headcount;
        }

        /// <summary>
        /// Sums Gross_wage amounts for the period over still-paid employees who have at least one
        /// Family row. The filtered list of distinct employees is built as a subquery aliased
        /// EMPLOYEE and then left-joined to P_HTRX. As a result, each employee's wage rows are
        /// joined once, however many Family rows the employee has.
        /// </summary>
        public double LoadWagesWithFamilybyQueryandPeriod(Query query,Period period, DbConnect dbconn)
        {
            double amt = 0;

            // Query.Decrypt builds the summed expression from amt_ee according to
            // dbconn.IsEncrypt. The outer SELECT opens its FROM subquery here, and it stays open
            // until the closing text appended after the filters.
            String mySql = "\tSelect SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                 @"select  distinct EMPLOYEE.EMP_NO
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 
 where 
   (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))
 and rownum is not null";
            // These filters land inside the still-open subquery, so they narrow the employee list
            // before any wage row is joined.
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            // Closes the subquery and joins only Gross_wage rows for this period. An employee
            // without such a row adds a null, which SUM ignores; if no employee has one, SUM
            // yields null.
            mySql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";

            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                // amt is passed by ref and returned as the sum.
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref amt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return amt;
        }

        /// <summary>
        /// Same as LoadWagesWithFamilybyQueryandPeriod except that it keeps employees with no
        /// Family rows. Under the same filters, the two methods divide the still-paid employees
        /// between them.
        /// </summary>
        public double LoadWagesWithoutFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            double amt = 0;

            // 'rownum is null' keeps only employees for whom the APPLY found no Family row.
            String mySql ="\tSelect SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                 @"select  distinct EMPLOYEE.EMP_NO
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 
 where 
   (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))
 and rownum is null";

            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";

            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref amt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return amt;
        }

        /// <summary>
        /// Returns one row per employee for a whole year, with the yearly gross wage, the period-12
        /// 'inco' amount, and a flag isMorePKTP. The flag is 1 when the gross sum exceeds FM_AMOUNT
        /// from INCOMETB. Employees need an EMPLOYMT row effective by year end with TENURE_SERV
        /// PUP, PPB or PERM, and must still be paid at the start of period 12 for their pay group.
        /// INCOMETB is matched on _PERCENT: DEPENDENT_CHILD+1 for a married man, otherwise 0. For
        /// example, a married man with 2 dependent children looks up _PERCENT 3.
        /// </summary>
        public DataTable LoadWagesbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Period bounds are built by string concatenation on @Year. With Year 'YYYY', the
            // Gross_wage join covers 'YYYY01' through 'YYYY12' and the income join covers 'YYYY12'
            // only. Rows with TRIAL_RUN 'T' are left out, and the OR keeps rows whose TRIAL_RUN is
            // null, which '<> T' alone would drop. ISNULL turns an employee with no matching rows
            // into 0.
            string mySql = @"  select ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO) ROWNO,INCOME_TAX_AC_NO, EMPLOYEE.emp_no,emp_name, isnull(sum(" + Query.Decrypt("ph.AMT_EE", dbconn.IsEncrypt) + ") ,0) as GrossWage, isnull(sum(" + Query.Decrypt("phinc.AMT_EE", dbconn.IsEncrypt) + ") ,0) as Income,case when sum(" +Query.Decrypt("ph.AMT_EE", dbconn.IsEncrypt) + " )>FM_AMOUNT then 1 else 0 end as isMorePKTP from\r\n" +
                     @"       EMPLOYEE 
       left join P_HTRX ph on ph.EMPCODE=EMPLOYEE.emp_no and ph.PAYCODE='Gross_wage' and ph.PERIOD>=@Year + '01' and Period<= @Year+ '12' AND (ph.TRIAL_RUN <> 'T' OR ph.TRIAL_RUN IS NULL)    
         left join P_HTRX phinc on phinc.EMPCODE=EMPLOYEE.emp_no and phinc.PAYCODE='inco' and phinc.PERIOD>=@Year+ '12' and phinc.Period<= @Year+ '12' AND (phinc.TRIAL_RUN <> 'T' OR phinc.TRIAL_RUN IS NULL)   and ph.CYCLE=phinc.CYCLE
       inner join EMPLOYMT emt on emt.EMP_NO=EMPLOYEE.EMP_NO and emt.EFFECTIVE_DATE <= @Year+ '-12-31'  and emt.TENURE_SERV in ('PUP','PPB','PERM') 
       left join  INCOMETB inco on inco.year=@Year and inco.FORWHAT='PRT' and _PERCENT= case when SEX='M' and MARITAL_STATUS='M' then DEPENDENT_CHILD+1 else 0 end
        where 
	    (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Year+ '12' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))

    ";


            // The caller's fragments are appended before GROUP BY, so they act as WHERE conditions
            // on individual rows, not on grouped totals.
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            // FM_AMOUNT is grouped because the isMorePKTP CASE compares the summed gross with it.
            // When either side is null the comparison is not true, and the flag is 0.
            mySql += " group by EMPLOYEE.emp_no,INCOME_TAX_AC_NO,EMP_NAME,FM_AMOUNT";

            mySql = mySql.Replace("@", dbconn.ParamSyntax);

            // Year is the only parameter bound. Every @Year in the text takes this value, in the
            // period strings and in the '-12-31' year-end literal alike.
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "Year", period.Year }
            };
            try
            {
                // dt starts as an empty DataTable, and FillTable loads the result rows into it
                // through the ref argument.
                dbconn.FillTable(mySql, dbconn.dbTrans, ref dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

        /// <summary>
        /// Lists one department's employees with their Gross_wage and BACK amounts for a single
        /// period, without summing. Both pay codes are left-joined, so an employee with neither
        /// still appears, with 0 in each amount column. The still-paid rule is the same as in the
        /// period head counts.
        /// </summary>
        public DataTable LoadWagesandBackPaybyDepartmentandQueryandPeriod(Department department, Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // ISNULL wraps the decrypted expression, so a missing P_HTRX row shows as 0 rather
            // than null.
            string mySql = @"
                select income_tax_ac_no,EMPLOYEE.emp_no,emp_name,dob,isnull(" + Query.Decrypt("ph.AMT_EE", dbconn.IsEncrypt) + @",0) as GrossWage,
isnull(" + Query.Decrypt("phback.AMT_EE", dbconn.IsEncrypt) + @",0) as Back,MARITAL_STATUS from EMPLOYEE 
                left join P_HTRX ph  on ph.EMPCODE=EMPLOYEE.emp_no and ph.PAYCODE='Gross_wage' and ph.PERIOD=@Period
                left join P_HTRX phback on phback.EMPCODE=EMPLOYEE.emp_no and phback.PAYCODE='BACK' and phback.PERIOD=@Period
                where DEPARTMENT_CODE=@Department and
                (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from  PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))";

            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            // Two values are bound here. Each key, after the prefix, has to match a '@' name in
            // the text once the rewrite above is done.
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "Department", department.Code }
            };
            try
            {
                dbconn.FillTable(mySql, dbconn.dbTrans, ref dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

        /// <summary>
        /// Totals AMT_EE across every pay code in P_HTRX for the period and company, not only
        /// Gross_wage. EMPLOYEE is left-joined so the caller's fragments can filter on employee
        /// columns. A fragment that tests an EMPLOYEE column drops transaction rows with no
        /// matching employee, because that column is null for them.
        /// </summary>
        public double LoadGrossByCompanyAndPeriod(Period period, Company company, Query query, DbConnect dbconn)
        {
            Double amt = 0;

            // ISNULL is applied row by row inside SUM, so null amounts count as 0. With no
            // matching rows at all, SUM still yields null.
            String mySql = "SELECT SUM(ISNULL("+Query.Decrypt("AMT_EE", dbconn.IsEncrypt)+@",0))AS AMT FROM P_HTRX 
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=P_HTRX.EMPCODE
 WHERE PERIOD=@PERIOD AND COMPANY=@COMPANY";

            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value },
                { dbconn.ParamSyntax + "COMPANY", company.Code }
            };
            try
            {
                // This call passes true where the other methods pass dbconn.dbTrans, and ErrMsg is
                // not inspected afterwards, so only a thrown exception reaches the rollback.
                dbconn.ExecuteScalar(mySql, true, ref amt, param);
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            return amt;
        }

        /// <summary>
        /// Counts distinct employees whose LAST_PAYMENT_DATE lies between the START_DATE and
        /// END_DATE that PGRP_TRX records for their pay group and the period, both ends included.
        /// There is no family filter. Employees with a null LAST_PAYMENT_DATE, or whose pay group
        /// has no row for the period, are not counted, because BETWEEN against null is never true.
        /// </summary>
        public int LoadExitHeadCountbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int headcount = 0;

            // Both bounds use @Period. The prefix rewrite covers each occurrence, and the single
            // PERIOD entry below serves all of them.
            string mySql = @"select COUNT(distinct Employee.EMP_NO)
 from EMPLOYEE
 where 
  LAST_PAYMENT_DATE between (select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) and 
 (select top 1 END_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return headcount;
        }

        /// <summary>
        /// Counts leavers as LoadExitHeadCountbyQueryandPeriod does, restricted to those with at
        /// least one Family row. The rownum=1 APPLY keeps one row per employee, so each leaver is
        /// counted once.
        /// </summary>
        public int LoadExitHeadCountWithFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int headcount = 0;

            string mySql = @"select COUNT(distinct Employee.EMP_NO)
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 
 where 
  LAST_PAYMENT_DATE between (select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) and 
 (select top 1 END_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)
 and rownum is not null";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return headcount;
        }

        /// <summary>
        /// Counts Family rows for leavers: every Family row of each leaving employee is counted, so
        /// the result is the total number of such rows across all of them.
        /// </summary>
        public int LoadExitFamilyCountbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int headcount = 0;

            string mySql = @"select COUNT(Employee.EMP_NO)
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum>=1)as c1 
 where 
  LAST_PAYMENT_DATE between (select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) and 
 (select top 1 END_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)
 and rownum is not null";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return headcount;
        }

        /// <summary>
        /// Gross_wage total for the period over leavers who have Family rows. The distinct subquery
        /// is closed and joined to P_HTRX in the same way as in
        /// LoadWagesWithFamilybyQueryandPeriod.
        /// </summary>
        public double LoadExitWagesWithFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            double amt = 0;

            String mySql = "\tSelect SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                 @"select  distinct EMPLOYEE.EMP_NO
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 
 where 
  LAST_PAYMENT_DATE between (select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) and 
 (select top 1 END_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)
 and rownum is not null";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            // The join condition reuses @PERIOD, so the wage rows come from the same period whose
            // PGRP_TRX dates define who left.
            mySql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";

            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref amt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return amt;
        }
        /// <summary>
        /// Counterpart for leavers with no Family rows ('rownum is null'). Together with the
        /// previous method, it covers every leaver who passes the same filters.
        /// </summary>
        public double LoadExitWagesWithoutFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            double amt = 0;

            String mySql = "\tSelect SUM(" + Query.Decrypt("amt_ee", dbconn.IsEncrypt) + ") from (\r\n " +
                 @"select  distinct EMPLOYEE.EMP_NO
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 
 where 
  LAST_PAYMENT_DATE between (select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) and 
 (select top 1 END_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)
 and rownum is  null";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql += "\r\n )as EMPLOYEE left join P_HTRX on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PayCode='Gross_wage' and P_HTRX.PERIOD=@PERIOD";

            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref amt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return amt;
        }

        /// <summary>
        /// Counts distinct employees whose HIRED_DATE falls between the period's StartDate and
        /// EndDate, both included. Unlike the other counts, the bounds come straight from the
        /// Period object rather than from PGRP_TRX, so the pay group plays no part.
        /// </summary>
        public int LoadNewHeadCountbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int headcount = 0;

            string mySql = @"select COUNT(distinct Employee.EMP_NO)
 from EMPLOYEE
 where   HIRED_DATE between @startdate  and @enddate";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            // Both dates are bound as parameters, so the comparison with HIRED_DATE happens on the
            // database side using whatever type Period supplies.
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "startdate", period.StartDate },
                { dbconn.ParamSyntax + "enddate", period.EndDate }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return headcount;
        }

        /// <summary>
        /// Counts new hires in the period who have at least one Family row, each counted once
        /// through the rownum=1 APPLY.
        /// </summary>
        public int LoadNewHeadCountWithFamilybyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int headcount = 0;

            string mySql = @"select COUNT(distinct Employee.EMP_NO)
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum=1)as c1 
 where   HIRED_DATE between @startdate  and @enddate
 and rownum is not null";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "startdate", period.StartDate },
                { dbconn.ParamSyntax + "enddate", period.EndDate }
            };
            try
            {
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return headcount;
        }

        /// <summary>
        /// Counts Family rows of employees hired in the period. For example, an employee hired with
        /// two Family rows adds 2, and one hired with none adds 0.
        /// </summary>
        public int LoadNewFamilyCountbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            int headcount = 0;

            // As in the other family counts, 'rownum>=1' keeps every Family row, and COUNT without
            // distinct counts each of them.
            string mySql = @"select COUNT(Employee.EMP_NO)
 from EMPLOYEE
 outer apply(select * from( select ROW_NUMBER() over(order by birth_date desc) rownum from Family where   EMPLOYEE.EMP_NO=EMP_CODE)as e where rownum>=1)as c1 
 where   HIRED_DATE between @startdate  and @enddate
 and rownum is not null";
            mySql += "\r\n " + query.UQuery;
            mySql += "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": mySql += "\r\n and EMPLOYEE.EMP_NO='' "; break;
                case "Q": mySql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            mySql = mySql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {

                { dbconn.ParamSyntax + "PERIOD", period.Value },
                { dbconn.ParamSyntax + "startdate", period.StartDate },
                { dbconn.ParamSyntax + "enddate", period.EndDate }
            };
            try
            {
                // The result is returned only after ErrMsg has been checked, so a reported error
                // never comes back to the caller as a count.
                dbconn.ExecuteScalar(mySql, dbconn.dbTrans, ref headcount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return headcount;
        }
    }
}
