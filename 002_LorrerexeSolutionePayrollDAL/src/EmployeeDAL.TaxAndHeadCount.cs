/*
 * Builds and runs SQL that reads employee payroll history for tax reporting, and counts the
 * employees a query selects for one pay period. The tax method picks one of two SQL layouts from
 * the report type. Each layout totals the employee's P_HTRX amounts by paycode or allowance group
 * over a range of periods, using one correlated subquery per column, and returns one row per
 * employee in a DataTable. Both methods add the same caller-supplied filter fragments (UQuery,
 * XQuery, and WageQuery/WQuery), rewrite '@' to the connection's parameter prefix, and fill the
 * shared param field before calling DbConnect. On failure they roll back the connection's current
 * transaction and rethrow.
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

        /// <summary>
        /// Returns one row per selected employee with summed tax amounts for period.Year. "A1" and
        /// "A1_Tordalio" cover January up to period.Month and leave out rows with TRIAL_RUN 'T'.
        /// Any other TypeOfReport, including the default "A2", covers January to December and adds
        /// derived totals. Amount columns come from Query.Decrypt, so the SQL follows
        /// dbconn.IsEncrypt.
        /// </summary>
        public DataTable LoadTaxAmountbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Period period, DbConnect dbconn, string TypeOfReport = "A2")
        {
            DataTable dt = new DataTable();
            string sqlcommand = string.Empty;
            // The two A1 cases share one SQL text. The inner switches below change only the
            // IsTaxTwo and Inco columns between them.
            switch (TypeOfReport)
            {
                case "A1":
                case "A1_Tordalio":
                    // The outer select ranks employees by a total built from the inner columns,
                    // largest first. RIGHT('000000'+n,7) zero-pads that rank to seven characters,
                    // so rank 42 becomes '0000042'. The final ORDER BY rowno keeps that ranking
                    // order.
                    sqlcommand = @"select EMP_NO,[NEW_IC],[YEAR],[MONTH],RIGHT('000000'+ CONVERT(VARCHAR,row_number() over(order by (BasicSalary+IsTaxTwo+OT+IsTaxThree+IsTaxFour+PREMI_ASURANSI+IsTaxSix+IsTaxEight-FUNCTIONS-JMP-TaxRelief) desc)),7) rowno,EMP_NAME,Income_tax_ac_no,Marital_status,sex,OCCUPATION_CODE,[address],NATIONAL_CODE,NK_NO,hiredmonth,
 BasicSalary,IsTaxTwo,OT+IsTaxThree As OTPlusTax3,IsTaxFour,PREMI_ASURANSI,IsTaxSix,IsTaxEight,JMP,
 Inco,NPWP_PEMOTONG,NAME_PEMOTONG,DATE_TANGGAL,
 mp_awal,mp_akhir,replace (Income_tax_ac_no,'-','') npwp_excel,
 CASE Marital_status WHEN 'M' THEN 'K' WHEN 'S' THEN 'TK' WHEN 'D' THEN 'HB' END AS statusptkp,TAX_STATUS, DEPENDENT_CHILD, TaxRelief,
 (select TOP 1 [desc] from code where CATEGORY='OCU' AND CODE=A.OCCUPATION_CODE) AS OCU_DESC, 
 CASE WHEN NATIONAL_CODE='INDO' THEN 'N' ELSE 'Y' END AS wp, ";

                    sqlcommand += @"
 FUNCTIONS";

                    // The period bounds are string concatenations. With year '2023' and month '06'
                    // the range is '202301' to '202306', so the month must have two digits for the
                    // text comparison to stop at the right period.
                    sqlcommand += @"
 from(
 SELECT RTRIM(EMPLOYEE.emp_no)EMP_NO, RTRIM(EMPLOYEE.NEW_IC) NEW_IC, @year as [YEAR], @month as [MONTH],min(EMP_NAME) as EMP_NAME,
 min(REPLACE(INCOME_TAX_AC_NO,'.','')) as Income_tax_ac_no,MIN(marital_status) as Marital_status,MIN(TAX_STATUS) as TAX_STATUS, MIN(sex) as sex, MIN(OCCUPATION_CODE) as OCCUPATION_CODE,
 min(RTRIM(ADDR1)) + ' ' + min(RTRIM(ADDR2)) + ' ' + min(RTRIM(ADDR3)) as address,
 ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE",dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE IN ('BASIC','BACK') AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) BasicSalary,";
                    // The second variant's IsTaxTwo adds two ABS totals and subtracts a third. The
                    // first covers IS_TAX 2 allowances whose TAX_EXEMPT_CODE is not 'T', the
                    // second covers allowances flagged 'T', and the third is TFUND_ER. Each inner
                    // SUM is wrapped in ISNULL, so an employee with no rows gives 0 rather than
                    // NULL.
                    switch (TypeOfReport)
                    {
                        case "A1":
                            sqlcommand += @"
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=2) and T1.EMPCODE=EMPLOYEE.EMP_NO AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) IsTaxTwo,";

                            break;
                        case "A1_Tordalio":
                            sqlcommand += @"
 (select ABS(ISNULL(SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)),0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=2 and ISNULL(TAX_EXEMPT_CODE, '') <> 'T') and T1.EMPCODE=EMPLOYEE.EMP_NO AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month) + 
 (select ABS(ISNULL(SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)),0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and TAX_EXEMPT_CODE = 'T') and T1.EMPCODE=EMPLOYEE.EMP_NO AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month) - 
 (SELECT ABS(ISNULL(SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)),0)) FROM P_HTRX T1 WHERE T1.PAYCODE='TFUND_ER' AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month)  AS IsTaxTwo, ";
                            break;
                    }
                    // PREMI_ASURANSI takes the employer amount (AMT_ER) for JKN and the employee
                    // amount (AMT_EE) for JKK and JKM. JMP is the absolute total of JMP and
                    // CPFEMP. FUNCTIONS totals the FWL paycode.
                    sqlcommand += @"
 ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='OTAMT' AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) OT,
 ISNULL((select 
 SUM(
 CASE WHEN PAYCODE = 'JKN' THEN ISNULL(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @",0)
 ELSE ISNULL(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)
 END)
 FROM P_HTRX T1 WHERE T1.PAYCODE IN ('JKN','JKK','JKM') AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) PREMI_ASURANSI,
 ABS(ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE IN('JMP','CPFEMP') AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month),0)) JMP,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=3) and T1.EMPCODE=EMPLOYEE.EMP_NO AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) IsTaxThree,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=4) and T1.EMPCODE=EMPLOYEE.EMP_NO AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) IsTaxFour,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=6) and T1.EMPCODE=EMPLOYEE.EMP_NO  AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) IsTaxSix,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=8) and T1.EMPCODE=EMPLOYEE.EMP_NO  AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) IsTaxEight,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE ='FWL' and T1.EMPCODE=EMPLOYEE.EMP_NO AND TRIAL_RUN <> 'T'
 and PERIOD>=@year + '01' and PERIOD<= @year + @month),0) AS FUNCTIONS,";
                    // The first A1 case returns Inco as the absolute INCO total. The second case
                    // subtracts the absolute TFUND and TFUND_ER totals from it: INCO -500, TFUND
                    // 100 and TFUND_ER 50 give 500-100-50 = 350.
                    switch (TypeOfReport)
                    {
                        case "A1":
                            sqlcommand += @"
 ABS(ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='INCO' AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month),0)) Inco,";
                            break;
                        case "A1_Tordalio":
                            sqlcommand += @"
 (SELECT ABS(ISNULL(SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)),0)) FROM P_HTRX T1 WHERE T1.PAYCODE='INCO' AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month) - 
 (SELECT ABS(ISNULL(SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)),0)) FROM P_HTRX T1 WHERE T1.PAYCODE='TFUND' AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month) - 
 (SELECT ABS(ISNULL(SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)),0)) FROM P_HTRX T1 WHERE T1.PAYCODE='TFUND_ER' AND TRIAL_RUN <> 'T'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year + @month)  AS Inco, ";
                            break;
                    }
                    // TaxRelief is FM_AMOUNT times 12 from the INCOMETB row whose _PERCENT matches
                    // a code built from TAX_STATUS and DEPENDENT_CHILD. 'S' maps 0..3+ children to
                    // 0..3 and 'M' maps them to 4..7, so 'M' with 2 children matches 6. Any other
                    // status gives NULL, no row joins, and TaxRelief becomes 0. The hire-date
                    // filter computes the last day of the month: '2023-06-01' goes to the first of
                    // July, minus one day gives 2023-06-30.
                    sqlcommand += @"
 ISNULL(INCOMETB.FM_AMOUNT,0)*12 as TaxRelief,
 datepart(M,min(HIRED_DATE)) as hiredmonth
 ,EMPLOYEE.NATIONAL_CODE,RTRIM(EMPLOYEE.NK_NO) NK_NO,A.NPWP_PEMOTONG,A.NAME_PEMOTONG,A.DATE_TANGGAL,
  CASE WHEN (YEAR(HIRED_DATE) = @year) THEN MONTH(HIRED_DATE) ELSE '1' END AS mp_awal, 
 CASE WHEN (TERMINATION_DATE IS NOT NULL AND YEAR(TERMINATION_DATE) = @year) THEN MONTH(TERMINATION_DATE)ELSE @month END AS mp_akhir,DEPENDENT_CHILD
 FROM EMPLOYEE
 LEFT JOIN INDO1721_A1 A ON A.COMPANY_CODE=EMPLOYEE.COMPANY_CODE and A.YEAR = @year
 left join incometb on INCOMETB.COMPANY_CODE = EMPLOYEE.COMPANY_CODE and INCOMETB.FORWHAT = 'PRT' and INCOMETB.YEAR = @year 
 and INCOMETB._PERCENT =  (CASE
      WHEN TAX_STATUS = 'S' THEN
          (CASE
              WHEN DEPENDENT_CHILD = 0 THEN 0
              WHEN DEPENDENT_CHILD = 1 THEN 1
              WHEN DEPENDENT_CHILD = 2 THEN 2
              WHEN DEPENDENT_CHILD >= 3 THEN 3
              ELSE NULL
          END)
      WHEN TAX_STATUS = 'M' THEN
          (CASE
              WHEN DEPENDENT_CHILD = 0 THEN 4
              WHEN DEPENDENT_CHILD = 1 THEN 5
              WHEN DEPENDENT_CHILD = 2 THEN 6
              WHEN DEPENDENT_CHILD >= 3 THEN 7
              ELSE NULL
          END)
      ELSE NULL
  END)
 where (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD>=@year + '01'
 and  B.PERIOD<=@year + @month and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)) and HIRED_DATE <= DATEADD(d, -1, DATEADD(m, DATEDIFF(m, 0, @year+ '-' + @month + '-01') + 1, 0))
 " + query.UQuery + @"
 " + query.XQuery;
                    // UQuery and XQuery are pasted after the WHERE conditions, so each must be
                    // empty or begin with a connective such as 'and'. WageQuery "Y" keeps only
                    // employees whose EMP_NO is empty. "Q" removes employees matched by WQuery.
                    // Any other value adds no filter.
                    switch (query.WageQuery)
                    {
                        case "Y":
                            sqlcommand += @"
 and EMPLOYEE.EMP_NO='' ";
                            break;
                        case "Q":
                            sqlcommand += @"
 and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                            break;
                    }
                    // Every non-aggregated column the inner select returns must appear here.
                    // FM_AMOUNT is listed because TaxRelief uses it outside an aggregate.
                    sqlcommand += @" group by EMPLOYEE.EMP_NO,EMPLOYEE.NEW_IC,EMPLOYEE.NATIONAL_CODE,EMPLOYEE.NK_NO,A.NPWP_PEMOTONG,A.NAME_PEMOTONG,A.DATE_TANGGAL,TERMINATION_DATE,FM_AMOUNT,DEPENDENT_CHILD,HIRED_DATE)A order by rowno";
                    break;
                default:
                    // This layout numbers rows by employee number instead of by amount. It derives
                    // JumlahBruto, JumlahPengurangan, JumlahNeto and PenghasilanKenaPajak from the
                    // inner totals in the outer select. Nettwage and PInco read the previous year:
                    // for '2023', cast(@year as int)-1 gives '202201' to '202212'.
                    sqlcommand = @"select EMP_NO,[YEAR],[MONTH],rowno,EMP_NAME,Income_tax_ac_no,Marital_status,sex,OCCUPATION_CODE,[address],NATIONAL_CODE,NK_NO,hiredmonth,
 GrossWage,IsTaxTwo,OT,IsTaxFour,IsTaxFive,IsTaxSix,IsTaxEight,
 (GrossWage + IsTaxTwo + OT + IsTaxFour + IsTaxFive + IsTaxSix + IsTaxEight) as JumlahBruto,
 IsTaxEleven,IsTaxTwelve,
 (FUNCTIONS + IsTaxTwelve) as JumlahPengurangan,
 (GrossWage + IsTaxTwo + OT + IsTaxFour + IsTaxFive + IsTaxSix + IsTaxEight) - (FUNCTIONS + IsTaxTwelve)JumlahNeto,
 Nettwage,
 PTKP,
 ((GrossWage + IsTaxTwo + OT + IsTaxFour + IsTaxFive + IsTaxSix + IsTaxEight) - (FUNCTIONS + IsTaxTwelve)) - PTKP as PenghasilanKenaPajak,
 Inco,PInco,NUMERIC1,NUMERIC2,NPWP_PEMOTONG,NAME_PEMOTONG,DATE_TANGGAL
 ,nobuktipot,mp_awal,mp_akhir,replace (Income_tax_ac_no,'-','') npwp_excel,
 CASE Marital_status WHEN 'M' THEN 'K' WHEN 'S' THEN 'TK' WHEN 'D' THEN 'HB' END AS statusptkp,DEPENDENT_CHILD, 
 (select TOP 1 [desc] from code where CATEGORY='OCU' AND CODE=A.OCCUPATION_CODE) AS OCU_DESC, 
 CASE WHEN NATIONAL_CODE='INDO' THEN 'N' ELSE 'Y' END AS wp, FUNCTIONS,
 IsTaxTen,monthfrom,monthto
 from(
 SELECT RTRIM(EMPLOYEE.emp_no)EMP_NO,@year as [YEAR],'12'as [MONTH],RIGHT('000000'+ CONVERT(VARCHAR,row_number() over(order by EMPLOYEE.emp_no)),7) rowno,min(EMP_NAME) as EMP_NAME,
 min(REPLACE(INCOME_TAX_AC_NO,'.','')) as Income_tax_ac_no,MIN(marital_status) as Marital_status,MIN(sex) as sex, MIN(OCCUPATION_CODE) as OCCUPATION_CODE,
 min(RTRIM(ADDR1)) + ' ' + min(RTRIM(ADDR2)) + ' ' + min(RTRIM(ADDR3)) as address,
 ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='Gross_wage'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) GrossWage,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=2) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) IsTaxTwo,
 ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='OTAMT'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) OT,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=4) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) IsTaxFour,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=5) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) IsTaxFive,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=6) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) IsTaxSix,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=8) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) IsTaxEight,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=11) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) IsTaxEleven,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=12) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0)IsTaxTwelve,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in ('FWL') and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) AS FUNCTIONS,
 ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='Nett_wage'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and T1.PERIOD>=cast(cast(@year as int)-1 as nvarchar) + '01' and  T1.PERIOD<=cast(cast(@year as int)-1 as nvarchar) +'12'),0) Nettwage,
 ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='ptkp'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) PTKP,
 ABS(ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='INCO'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0)) Inco,
 ISNULL((select SUM(isnull(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1 WHERE T1.PAYCODE='INCO'
 and T1.EMPCODE=EMPLOYEE.EMP_NO and T1.PERIOD>=cast(cast(@year as int)-1 as nvarchar) + '01' and T1.PERIOD<=cast(cast(@year as int)-1 as nvarchar) +'12' ),0) PInco,
 ISNULL(min(misc.NUMERIC1),0) as NUMERIC1, ISNULL(min(misc.NUMERIC2),0) as NUMERIC2,
 ISNULL((select SUM(isnull(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) FROM P_HTRX T1
 WHERE T1.PAYCODE in (select allow_code from ALLOWNCE where YEAR= @year and IS_TAX=10) and T1.EMPCODE=EMPLOYEE.EMP_NO
 and PERIOD>=@year + '01' and PERIOD<= @year +'12'),0) IsTaxTen,
 case when min(HIRED_DATE)<= @year +'-01-01' then '01' else datepart(M,min(HIRED_DATE)) end as monthfrom,
 case when min(termination_date)>=@year+ '-12-01' or min(termination_date) is null then '12' else datepart(M,min(termination_date)) end as monthto, datepart(M,min(HIRED_DATE)) as hiredmonth
 ,EMPLOYEE.NATIONAL_CODE,EMPLOYEE.NK_NO,A.NPWP_PEMOTONG,A.NAME_PEMOTONG,A.DATE_TANGGAL,
 CASE WHEN (TERMINATION_DATE IS NOT NULL AND YEAR(TERMINATION_DATE)=@year)  THEN '1.1-'+CONVERT(VARCHAR,MONTH(TERMINATION_DATE))+'.'+RIGHT(@year,2)+'-'+RIGHT('000000'+ CONVERT(VARCHAR,row_number() over(order by EMPLOYEE.emp_no)),7)
 ELSE '1.1-12.' + RIGHT(@year, 2) + '-' + RIGHT('000000' + CONVERT(VARCHAR, row_number() over(order by EMPLOYEE.emp_no)), 7) END AS nobuktipot,
  CASE WHEN (YEAR(HIRED_DATE) = @year) THEN MONTH(HIRED_DATE) ELSE '1' END AS mp_awal, 
 CASE WHEN (TERMINATION_DATE IS NOT NULL AND YEAR(TERMINATION_DATE) = @year) THEN MONTH(TERMINATION_DATE)ELSE '12' END AS mp_akhir,DEPENDENT_CHILD
 FROM EMPLOYEE
 left join EMPMISC misc on misc.EMP_NO=EMPLOYEE.EMP_NO
 LEFT JOIN INDO1721_A1 A ON A.COMPANY_CODE=EMPLOYEE.COMPANY_CODE and A.YEAR = @year
 where (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD>=@year + '01'
 and  B.PERIOD<=@year +'12' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))
 " + query.UQuery + @"
 " + query.XQuery;
                    // This filter matches the A1 branch, so both layouts select the same employees
                    // for the same Query.
                    switch (query.WageQuery)
                    {
                        case "Y":
                            sqlcommand += @"
 and EMPLOYEE.EMP_NO='' ";
                            break;
                        case "Q":
                            sqlcommand += @"
 and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                            break;
                    }
                    // Without an ORDER BY, row order in the result follows the database. The rowno
                    // and nobuktipot numbering inside the rows still follows EMPLOYEE.emp_no.
                    sqlcommand += @" group by EMPLOYEE.EMP_NO,EMPLOYEE.NATIONAL_CODE,EMPLOYEE.NK_NO,A.NPWP_PEMOTONG,A.NAME_PEMOTONG,A.DATE_TANGGAL,TERMINATION_DATE,DEPENDENT_CHILD,HIRED_DATE)A";
                    break;
            }


            // Every '@' in the finished text is replaced, including any inside the pasted filter
            // fragments. The dictionary keys below use the same prefix so the names line up.
            sqlcommand = sqlcommand.Replace("@", dbconn.ParamSyntax);
            // param is a class field shared by these methods, so it is filled just before the call
            // and cleared in finally.
            param = new Dictionary<string, object>
                {
                  {(dbconn.ParamSyntax + "year"), period.Year},{(dbconn.ParamSyntax + "month"), period.Month},

                };
            try
            {
                // FillTable runs inside dbconn's current transaction and reports problems through
                // ErrMsg. The check below turns a non-empty message into an exception.
                dbconn.FillTable(sqlcommand, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Any failure rolls back the connection's whole transaction, including work the
                // caller did earlier in it, before the exception goes up.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                // Clearing param here means a later call never sees this call's values, whether
                // this one succeeded or failed.
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Counts distinct employee numbers that pass the same UQuery, XQuery and WageQuery filters
        /// as the tax report. It looks at the single pay period in period.Value, not a year-to-date
        /// range. COUNT gives 0 when nothing matches.
        /// </summary>
        public int LoadHeadCountbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Period period, DbConnect dbconn)
        {
            int iHeadCount = 0;
            // An employee counts if they have no LAST_PAYMENT_DATE, or if it falls after the
            // START_DATE of their pay group's PGRP_TRX row for exactly this period.
            string sql = @"select COUNT(distinct EMPLOYEE.EMP_NO)
 from EMPLOYEE
 where 
   (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP))";
            sql += @"
 " + query.UQuery;
            sql += @"
 " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y":
                    sql += @"
 and EMPLOYEE.EMP_NO='' ";
                    break;
                case "Q":
                    sql += @"
 and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")";
                    break;
            }


            // As in the tax query, the '@' rewrite also reaches the pasted fragments, and the
            // PERIOD key carries the same prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                  {(dbconn.ParamSyntax + "PERIOD"), period.Value}
                };
            try
            {
                // ExecuteScalar writes the count into iHeadCount by reference. Errors come back
                // through ErrMsg and are handled the same way as in the tax query, rolling back
                // the transaction.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref iHeadCount, param);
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
            return iHeadCount;
        }
    }
}
