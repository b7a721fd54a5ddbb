/*
 * Builds two report tables of payroll history for a period range and set of pay cycles, filtered
 * by employee, department, cost centre or company, and leaves them in DbConn.dbDataSet under the
 * caller's two table names. One large SQL statement over P_HTRX, with optional bonus sub-queries
 * joined by UNION ALL, is loaded as TEMP. Each TEMP row is then classified into a display label
 * and sort slot and posted through UpdateRecord, either into the amount table or into the second
 * table for frequencies, employer shares and statutory totals. A second query over YTDEMPL adds
 * CPF ordinary and additional wage lines, and the paired *ByPeriod and Fill* helpers add derived
 * rows. Department, cost centre and company descriptions are attached last. Session tokens, setup
 * parameters and class fields such as sPaycode_Wages, SQLForCount, isMultiCurrency and ErrMsg
 * supply filters and state along the way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.Hosting;
using System.Configuration;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        public  bool OpenTempPaymentTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2,PayhisProfileItem itemPayhis, bool isFilteredByEmpServ, bool isNonPivot = false, string sqlTempEmp = null, bool isNewPayHis = false)
        {
            // Used here only to read a setup parameter.
            BaseAdapter basAdp = new BaseAdapter();

            // Only the exact value "1" turns this on. It then gates both TotalOTByPeriod before
            // the posting loop and FillTotalOT after it, so those two calls stay paired.
            bool _showOT = basAdp.LoadSetupParam("SHOWOT", "ePayroll") == "1" ? true : false; // To get show OT on Payment module 
            // The comparison trims and lower-cases the session value, so "Multi " and "MULTI" both
            // count as multi-currency. It is set before the early return, so the overload sees the
            // same flag.
            isMultiCurrency = PayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            // Everything below runs only for the filtered path.
            if (!isFilteredByEmpServ)
                return OpenTempPaymentTable(ref DbConn, bWithTrans, sTableName, sTableName2, itemPayhis);
            
            DataTable MyDataTable = new DataTable(sTableName);
            MyDataTable.Rows.Clear();

            // The returned text is spliced directly in front of the literal codes inside each NOT
            // IN (...) below. So it must be empty or be a list of quoted codes ending in a comma,
            // for example 'X','Y', with a trailing comma, or the statement will not parse.
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            // The check is on DbConn.ErrMsg rather than on a return value, so this relies on the
            // call leaving an empty message when it succeeds.
            if (DbConn.ErrMsg != "")
                return false;

            // Both tables share this layout, because the second table is cloned from this one
            // after the columns are defined.
            MyDataTable.Columns.Add("ID", typeof(int));
            MyDataTable.Columns.Add("EMP_NO", typeof(string));
            MyDataTable.Columns.Add("PAYCODE", typeof(string));
            MyDataTable.Columns.Add("CPF", typeof(string));
            MyDataTable.Columns.Add("TAX", typeof(string));
            // The twelve AMOUNT columns line up with the month number, 1 to 12, that is parsed
            // from each period and handed to UpdateRecord.
            MyDataTable.Columns.Add("AMOUNT1", typeof(double));
            MyDataTable.Columns.Add("AMOUNT2", typeof(double));
            MyDataTable.Columns.Add("AMOUNT3", typeof(double));
            MyDataTable.Columns.Add("AMOUNT4", typeof(double));
            MyDataTable.Columns.Add("AMOUNT5", typeof(double));
            MyDataTable.Columns.Add("AMOUNT6", typeof(double));
            MyDataTable.Columns.Add("AMOUNT7", typeof(double));
            MyDataTable.Columns.Add("AMOUNT8", typeof(double));
            MyDataTable.Columns.Add("AMOUNT9", typeof(double));
            MyDataTable.Columns.Add("AMOUNT10", typeof(double));
            MyDataTable.Columns.Add("AMOUNT11", typeof(double));
            MyDataTable.Columns.Add("AMOUNT12", typeof(double));
            // A default of 0 means that a month with no posting reads as 0 rather than DBNull when
            // rows are created without that column being set.
            MyDataTable.Columns["AMOUNT1"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT2"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT3"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT4"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT5"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT6"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT7"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT8"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT9"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT10"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT11"].DefaultValue = 0;
            MyDataTable.Columns["AMOUNT12"].DefaultValue = 0;
            // The DEPARTMENTCODE/DESC, COSTCENTERCODE/DESC and COMPANYCODE/DESC pairs stay empty
            // until descriptions are attached at the end of the method.
            MyDataTable.Columns.Add("TAMOUNT", typeof(double));
            MyDataTable.Columns.Add("DEPARTMENT", typeof(string));
            MyDataTable.Columns.Add("DEPARTMENTCODE", typeof(string));
            MyDataTable.Columns.Add("DEPARTMENTDESC", typeof(string));
            MyDataTable.Columns.Add("COSTCENTER", typeof(string));
            MyDataTable.Columns.Add("COSTCENTERCODE", typeof(string));
            MyDataTable.Columns.Add("COSTCENTERDESC", typeof(string));
            MyDataTable.Columns.Add("COMPANY", typeof(string));
            MyDataTable.Columns.Add("COMPANYCODE", typeof(string));
            MyDataTable.Columns.Add("COMPANYDESC", typeof(string));
            // The second table is ordered by this integer column when it is turned into the output
            // table.
            MyDataTable.Columns.Add("IDSORT", typeof(int));
            // These three columns get no type, so ADO.NET makes them strings. The amount table is
            // later sorted on "INTSORT,PAYCODE", so INTSORT compares as text: "10" sorts before
            // "9".
            MyDataTable.Columns.Add("TRANSTYPE");
            MyDataTable.Columns.Add("PAYCODE_SORT");
            MyDataTable.Columns.Add("INTSORT");
            DataColumn[] PrimaryKeyColumns = null;
            DataTable MyDataTable2 = new DataTable();
            // Clone copies the columns and their defaults but no rows. Primary keys are set on
            // both tables separately further down.
            MyDataTable2 = MyDataTable.Clone();
            MyDataTable2.TableName = sTableName2;
            // This one string is reused in turn for the main query, the parameter lookups and the
            // CPF wage query.
            string sCmd = "";

            // Each filter value has its single quotes doubled before it is placed inside a quoted
            // SQL literal.
            string sCompanyCode = EscapeSqlValue(itemPayhis.Company);
            string sPeriodFrom = EscapeSqlValue(itemPayhis.PeriodFrom);
            string sPeriodTo = EscapeSqlValue(itemPayhis.PeriodTo);
            string sEmpNoFrom = EscapeSqlValue(itemPayhis.EmpNoFrom);
            string sEmpNoTo = EscapeSqlValue(itemPayhis.EmpNoTo);
            string sCostcentreFrom = EscapeSqlValue(itemPayhis.CostcentreFrom);
            string sDepFrom = EscapeSqlValue(itemPayhis.DepFrom);
            // Cycle is expected to hold several values separated by ',' (quote, comma, quote).
            // Wrapping it as in('...') then gives a proper list. For example, A','B becomes
            // in('A','B').
            string sCycle = EscapeSqlList(itemPayhis.Cycle);

            // These numbers are Sort keys handed to UpdateRecord, and the trailing notes say which
            // line each one labels. no2 is the slot for ordinary pay items, and no71 is passed to
            // every Fill* helper.
            int no1 = 1;//basicsalary
            int no2 = 2;
            int no3 = 3;//GWSalary
            int no4 = 4;//EISEarning
            int no5 = 5;//CPFEarning ,EPFEarning
            int no6 = 6;//EIS Emp
            int no7 = 7;// CPF Emp ,EPF Emp
            int no8 = 8;//VOL CPF Emp
            int no9 = 9;//SOCSO Emp
            int no10 = 10;//NETWAGE
            int no11 = 11;//EIS Empr
            int no12 = 12;//CPF Empr ,EPF Empr
            int no13 = 13;//VOL CPF Empr
            int no14 = 14;//CPF OW
            int no15 = 15;//CPF AW
            int no16 = 16;//SOCSO Empr
            int no17 = 17;//Earned CPF OW
            int no18 = 18;//Earned CPF AW
            int no19 = 19;//Earned CPF OW + AW
            int no21 = 21;//TOTAL CPF ,EPF ,EIS ,SOCSO
            int no23 = 23;//SDF ,HRD
            int no24 = 24;//FWL
            int no27 = 27;//MSO ANLEAVEBALANCE
            int no28 = 28;//MVC
            int no29 = 29;//BASICNVC
            int no30 = 30;//Unpaid leave
            int no31 = 31;//ABSENT
            int no32 = 32;//OVERTIME
            int no33 = 33;//SHIFT
            int no34 = 34;//REST DAY
            int no71 = 71;//USED BY EMPLOYEE COUNT
            int no72 = 72;//BONUSP next year
            int no73 = 73;//BONUSP current year
            int no74 = 74;//BONUSPCPF next year
            int no75 = 75;//BONUSPCPF current year

            // The temp-employee batch goes first so that @TEMPEMP exists in the same batch as the
            // select that reads it.
            if (!string.IsNullOrEmpty(sqlTempEmp))
            {
                sCmd += sqlTempEmp + "\r\n ";
            }
            // Main select. IS_TAX2 comes from the overtime parameter row of the company's profile
            // whose OT_DESC equals the pay code, so it is NULL for codes that are not overtime.
            sCmd += "select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompanyCode + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,TRANSTYPE,\r\n";
            // Only Singapore gets the SORT column. That is why SORT is read later only inside the
            // Singapore rest-day branch.
            if (PayrollSession.Country == "SINGAPORE")
                sCmd += "ISNULL((select distinct RD_STATUS from PPARA_RD,Companies_Countries where CompanyCode = 'ALL' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE and RESTDAY_TYPE=P_HTRX.PAYCODE),0) SORT,\r\n";
            // PAYCODE_SORT replaces four specific codes with long names and keeps the raw code
            // otherwise. For Singapore, CPFEMP amounts come from the derived table A instead of
            // the stored columns. Query.Decrypt wraps a column in whatever expression
            // PayrollSession.IsEncrypt calls for.
            sCmd += " P_HTRX.PAYCODE,\r\ncase when RTRIM(P_HTRX.PAYCODE)='JPK' THEN 'Iuran Kesehatan'\r\nWHEN RTRIM(P_HTRX.PAYCODE)='JKK' THEN 'Jaminan Kecelakaan Kerja'\r\nWHEN RTRIM(P_HTRX.PAYCODE)='JKM' THEN 'Jaminan Kematian'\r\nWHEN RTRIM(P_HTRX.PAYCODE)='JHT' THEN 'JAMSOSTEK'\r\nELSE P_HTRX.PAYCODE END PAYCODE_SORT,\r\n[DESC],\r\nP_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY," +
                    (PayrollSession.Country == "SINGAPORE" ? "CASE WHEN P_HTRX.PAYCODE='CPFEMP' THEN ISNULL(SUM(CAST(A.AMT_E AS decimal(18,2))),0) ELSE ISNULL(SUM(CAST(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AS decimal(18,2))), 0) END AMT_EE, " : "ISNULL(SUM(CAST(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AS decimal(18,2))) ,0) AMT_EE,") +
                     (PayrollSession.Country == "SINGAPORE" ? "CASE WHEN P_HTRX.PAYCODE = 'CPFEMP' THEN ISNULL(SUM(CAST(A.AMT_R AS decimal(18,2))),0) ELSE ISNULL(SUM(CAST(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " AS decimal(18,2))) ,0) END AMT_ER, " : "ISNULL(SUM(CAST(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " AS decimal(18,2))) ,0) AMT_ER,") + "ISNULL(SUM(FREQUENCY),0) FREQUENCY";
            // Table A pairs each CPFEMP row with the VOLCPF row of the same employee, period and
            // cycle. When the CPFEMP amount is zero or more it subtracts the VOLCPF amount, and
            // when it is negative it adds it. For example, 500 and 50 give 450, while -500 and 50
            // give -450. Rows marked as trial runs are left out on both sides.
            sCmd += " FROM EMPLOYEE,P_HTRX \r\nleft outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) " +
                    (PayrollSession.Country == "SINGAPORE" ? "\r\n LEFT JOIN\r\n (SELECT T1.EMPCODE,T1.CYCLE,T1.PERIOD,\r\n CASE WHEN ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + ",0) >= 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + ",0) - ISNULL(" + Query.Decrypt("T2.AMT_EE", PayrollSession.IsEncrypt) + ",0))\r\n WHEN ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + ",0) < 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + ",0) + ISNULL(" + Query.Decrypt("T2.AMT_EE", PayrollSession.IsEncrypt) + ",0))\r\n ELSE 0 END AS AMT_E, \r\n CASE WHEN ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + ",0) >= 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + ",0) - ISNULL(" + Query.Decrypt("T2.AMT_ER", PayrollSession.IsEncrypt) + ",0))\r\n WHEN ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + ",0) < 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + ",0) + ISNULL(" + Query.Decrypt("T2.AMT_ER", PayrollSession.IsEncrypt) + ",0))\r\n ELSE 0 END AS AMT_R\r\n FROM P_HTRX T1 FULL OUTER JOIN\r\n P_HTRX T2 ON T1.empcode = T2.EMPCODE and T1.PERIOD = T2.PERIOD and T1.cycle = T2.cycle\r\n WHERE T1.PAYCODE = 'CPFEMP' AND T2.PAYCODE = 'VOLCPF' AND (T1.TRIAL_RUN <> 'T' OR T1.TRIAL_RUN IS NULL) AND (T2.TRIAL_RUN <> 'T' OR T2.TRIAL_RUN IS NULL))A ON A.EMPCODE = P_HTRX.EMPCODE AND A.CYCLE = P_HTRX.CYCLE AND A.PERIOD=P_HTRX.PERIOD " : "") + " where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                    (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
                    (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                    "and P_HTRX.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and P_HTRX.CYCLE in('" + sCycle + "') \r\n";//getdata table
            // SQLForCount is a class field holding the FROM/WHERE part of the main query without
            // the select list or the Singapore join. Every filter below is appended to it in step
            // with sCmd. Its NOT IN list, added later, does not exclude JHT_EE and JHT_ER.
            SQLForCount = " FROM EMPLOYEE,P_HTRX \r\nleft outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                                    (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
                                    (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                                    "and PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and CYCLE in('" + sCycle + "') \r\n";

            // When next-year BONUSP is requested, this adds BONUSP rows paid from January to June
            // of the following year. They are labelled 'BONUSP <year+1>' and shown under period
            // <start year>12. For example, PeriodFrom 202301 and PeriodTo 202312 select 202401 to
            // 202406 and report them in month 12 of 2023.
            string sCmda = string.Empty;
            if (itemPayhis.IncludeNextYearBONUSP)
            {
                // The year is taken from the first four characters of PeriodFrom. int.Parse throws
                // if those characters are not digits.
                sCmda += "select P_HTRX.EMPCODE, '" + EscapeSqlValue(itemPayhis.PeriodFrom.Substring(0, 4)) + "12' AS PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" +
                                         sCompanyCode + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,TRANSTYPE,\r\n";
                if (PayrollSession.Country == "SINGAPORE")
                {
                    sCmda += "ISNULL((select distinct RD_STATUS from PPARA_RD,Companies_Countries where CompanyCode = 'ALL' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE and RESTDAY_TYPE=P_HTRX.PAYCODE),0) SORT,\r\n";
                    // The _NEXTYEAR suffix on PAYCODE_SORT is what the posting loop later checks
                    // to route these rows to sort slot no72.
                    sCmda += "P_HTRX.PAYCODE,\r\nRTRIM(P_HTRX.PAYCODE) + '_NEXTYEAR'  PAYCODE_SORT,\r\n'BONUSP " + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() +
                          "' AS [DESC],\r\nP_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) +
                          ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\nleft outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                          (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
                          (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                          "and PERIOD between '" + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + "01' and '" + (int.Parse(itemPayhis.PeriodTo.Substring(0, 4)) + 1).ToString() + "06' and CYCLE in('" + sCycle + "') \r\n";
                }
            }


            // For the IRAS module, BONUSP rows from January to June of the start year are added
            // with the _CURRYEAR suffix. The real PERIOD of each row is kept, unlike the other
            // bonus parts.
            string sCmdb = "";
            if (itemPayhis.Module == "IRAS")
            {
                sCmdb += "select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" +
                                       sCompanyCode + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,TRANSTYPE,\r\n";
                if (PayrollSession.Country == "SINGAPORE")
                {
                    sCmdb += "ISNULL((select distinct RD_STATUS from PPARA_RD,Companies_Countries where CompanyCode = 'ALL' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE and RESTDAY_TYPE=P_HTRX.PAYCODE),0) SORT,\r\n";
                    sCmdb += "P_HTRX.PAYCODE,\r\nRTRIM(P_HTRX.PAYCODE) + '_CURRYEAR' PAYCODE_SORT,\r\n'BONUSP " + EscapeSqlValue(itemPayhis.PeriodFrom.Substring(0, 4)) + "' AS [DESC],\r\nP_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) +
                             ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\nleft outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                             (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
                             (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n " : "") +
                             "and PERIOD between '" + EscapeSqlValue(itemPayhis.PeriodFrom.Substring(0, 4)) + "01' and '" + EscapeSqlValue(itemPayhis.PeriodTo.Substring(0, 4)) + "06' and CYCLE in('" + sCycle + "') \r\n";
                }
            }




            // When next-year BONUSP CPF is requested, employee and employer bonus CPF are taken
            // from YTDEMPL for January to February of the next year. They are shown under period
            // <start year>12 with the _NEXTYEARCPFEE suffix.
            string sCmdc = string.Empty;
            if (itemPayhis.IncludeNextYearBONUSPCPFEE)
            {
                sCmdc += "select P_HTRX.EMPCODE, '" + EscapeSqlValue(itemPayhis.PeriodFrom.Substring(0, 4)) + "12' AS PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" +
                                     sCompanyCode + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,TRANSTYPE,\r\n";
                if (PayrollSession.Country == "SINGAPORE")
                {
                    sCmdc += "ISNULL((select distinct RD_STATUS from PPARA_RD,Companies_Countries where CompanyCode = 'ALL' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE and RESTDAY_TYPE=P_HTRX.PAYCODE),0) SORT,\r\n";
                    sCmdc += "P_HTRX.PAYCODE,\r\nRTRIM(P_HTRX.PAYCODE) + '_NEXTYEARCPFEE'  PAYCODE_SORT,\r\n'BONUSPCPF " + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() +
                             "' AS [DESC],\r\nP_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPEE", PayrollSession.IsEncrypt) +
                             ",0) AMT_EE, ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\n left outer join YTDEMPL on P_HTRX.PERIOD = YTDEMPL.PERIOD and P_HTRX.CYCLE = YTDEMPL.CYCLE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(P_HTRX.PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                             (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
                             (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                             "and P_HTRX.PERIOD between '" + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + "01' and '" + (int.Parse(itemPayhis.PeriodTo.Substring(0, 4)) + 1).ToString() + "02' and P_HTRX.CYCLE in('" + sCycle + "') \r\n";
                }
            }

            // This is the current-year version of the previous part. It covers January to February
            // of the start year, is shown under period <start year>01, and gets the
            // _CURRENTYEARCPFEE suffix.
            string sCmde = string.Empty;
            if (itemPayhis.IncludeCurrentYearBONUSPCPFEE)
            {
                sCmde += "select P_HTRX.EMPCODE, '" + EscapeSqlValue(itemPayhis.PeriodFrom.Substring(0, 4)) + "01' AS PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" +
                                      sCompanyCode + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,TRANSTYPE,\r\n";
                if (PayrollSession.Country == "SINGAPORE")
                {
                    sCmde += "ISNULL((select distinct RD_STATUS from PPARA_RD,Companies_Countries where CompanyCode = 'ALL' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE and RESTDAY_TYPE=P_HTRX.PAYCODE),0) SORT,\r\n";
                    sCmde += "P_HTRX.PAYCODE,\r\nRTRIM(P_HTRX.PAYCODE) + '_CURRENTYEARCPFEE'  PAYCODE_SORT,\r\n'BONUSPCPF " + EscapeSqlValue(itemPayhis.PeriodFrom.Substring(0, 4)) +
                             "' AS [DESC],\r\nP_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPEE", PayrollSession.IsEncrypt) +
                             ",0) AMT_EE, ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\n left outer join YTDEMPL on P_HTRX.PERIOD = YTDEMPL.PERIOD and P_HTRX.CYCLE = YTDEMPL.CYCLE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(P_HTRX.PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                             (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
                             (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                             "and P_HTRX.PERIOD between '" + EscapeSqlValue(itemPayhis.PeriodFrom.Substring(0, 4).ToString()) + "01' and '" + EscapeSqlValue(itemPayhis.PeriodTo.Substring(0, 4).ToString()) + "02' and P_HTRX.CYCLE in('" + sCycle + "') \r\n";
                }
            }
            // Trial-run rows and helper or wage-total codes are kept out of the main list. This
            // part and every filter after it are appended after the WHERE clause, so each one must
            // begin with AND.
            sCmd += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + @" 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE','JHT_EE','JHT_ER', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') ";
            SQLForCount += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + @" 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') " + "\r\n";
            // Each bonus part is limited to pay codes that start with BONUSP. Every filter added
            // to the main query below is repeated for each bonus part that is switched on, so the
            // parts of the UNION select the same population.
            if (itemPayhis.IncludeNextYearBONUSP)
            {
                sCmda += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            if (itemPayhis.Module == "IRAS")
            {
                sCmdb += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            if (itemPayhis.IncludeNextYearBONUSPCPFEE)
            {
                sCmdc += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            if (itemPayhis.IncludeCurrentYearBONUSPCPFEE)
            {
                sCmde += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            // s2 holds the employee subquery. It is set only in the "E" case and is reused by the
            // CPF wage query further down.
            string s2 = string.Empty;

            string sDepartment;
            Dictionary<string, string> tableAndFieldsList;
            string missingItems;
            bool tableAndDataExists;
            string sMvc;
            CompanynameAdapter clsCompanyname;
            DataTable dt;
            DataView dv;
            // E filters by employee, D by department and C by cost centre. Y, for company, is
            // handled after the switch. Any other value adds no population filter here.
            switch (itemPayhis.Printby.Trim())
            {
                case "E":
                    // Inside @TEMPEMP: when both ends are given, BETWEEN is used. When only the
                    // start is given, >= is used. Otherwise every employee in the temp table is
                    // taken, including the case where only the end is given.
                    if (!string.IsNullOrEmpty(sqlTempEmp))
                    {
                        s2 = !(string.IsNullOrEmpty(itemPayhis.EmpNoFrom) || string.IsNullOrEmpty(itemPayhis.EmpNoTo)) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + sEmpNoFrom + "' AND '" + sEmpNoTo + "' " :
                             !string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + sEmpNoFrom + "' " :
                             "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP";
                    }
                    else
                    {
                        // Without a temp table, ReportEngine builds the employee subquery from the
                        // selected list and the range. EmpNoFrom and EmpNoTo must not be null,
                        // because Trim is called on them.
                        s2 = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());
                    }

                    sCmd = sCmd + "AND EMPLOYEE.EMP_NO IN (" + s2 + ") ";//getdata table
                    SQLForCount = SQLForCount + "AND EMPLOYEE.EMP_NO IN (" + s2 + ") ";//from  EMPLOYEE , P_HTRX group by
                    sCmda += itemPayhis.IncludeNextYearBONUSP ? ("AND EMPLOYEE.EMP_NO IN (" + s2 + ") ") : string.Empty;
                    // The IRAS part filters on the raw employee range rather than on s2.
                    sCmdb += itemPayhis.Module == "IRAS" ? ("and EMPLOYEE.EMP_NO between '" + sEmpNoFrom + "' and  '" + sEmpNoTo + "' ") : string.Empty;
                    sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? ("AND EMPLOYEE.EMP_NO IN (" + s2 + ") ") : string.Empty;
                    sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? ("AND EMPLOYEE.EMP_NO IN (" + s2 + ") ") : string.Empty;
                    break;
                case "D":
                    // The department list is read from the session as ready-made SQL list text.
                    // The PayHistory_Department entry must be present, or ToString throws.
                    sDepartment = HttpContext.Current.Session["PayHistory_Department"].ToString();
                    sCmd = sCmd + " and P_HTRX.DEPARTMENT IN (" + sDepartment + ") ";//getdata table
                    SQLForCount = SQLForCount + " and P_HTRX.DEPARTMENT IN (" + sDepartment + ") ";//from  EMPLOYEE , P_HTRX group by
                    sCmda += (itemPayhis.IncludeNextYearBONUSP ? (" and P_HTRX.DEPARTMENT IN (" + sDepartment + ") ") : string.Empty);
                    sCmdb += (itemPayhis.Module == "IRAS" ? (" and P_HTRX.DEPARTMENT IN (" + sDepartment + ") ") : string.Empty);
                    sCmdc += (itemPayhis.IncludeNextYearBONUSPCPFEE ? (" and P_HTRX.DEPARTMENT IN (" + sDepartment + ") ") : string.Empty);
                    sCmde += (itemPayhis.IncludeCurrentYearBONUSPCPFEE ? (" and P_HTRX.DEPARTMENT IN (" + sDepartment + ") ") : string.Empty);
                    break;

                case "C":
                    // When the From and To cost centres are the same, an equality test is used.
                    // Otherwise a ready-made list is read from the PayHistory_CostCentre session
                    // entry.
                    if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                    {
                        sCmd = sCmd + " and P_HTRX.COSTCENTER='" + sCostcentreFrom + "' ";//getdata table
                        SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER='" + sCostcentreFrom + "' ";//from  EMPLOYEE , P_HTRX group by
                        sCmda += itemPayhis.IncludeNextYearBONUSP ? (" and P_HTRX.COSTCENTER='" + sCostcentreFrom + "' ") : string.Empty;
                        sCmdb += itemPayhis.Module == "IRAS" ? (" and P_HTRX.COSTCENTER='" + sCostcentreFrom + "' ") : string.Empty;
                        sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? (" and P_HTRX.COSTCENTER='" + sCostcentreFrom + "' ") : string.Empty;
                        sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? (" and P_HTRX.COSTCENTER='" + sCostcentreFrom + "' ") : string.Empty;
                    }
                    else
                    {
                        string sCC = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                        sCmd = sCmd + " and P_HTRX.COSTCENTER IN (" + sCC + ") ";//getdata table
                        SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER IN (" + sCC + ") ";//from  EMPLOYEE , P_HTRX group by
                        sCmda += (itemPayhis.IncludeNextYearBONUSP ? (" and P_HTRX.COSTCENTER IN (" + sCC + ") ") : string.Empty);
                        sCmdb += (itemPayhis.Module == "IRAS" ? (" and P_HTRX.COSTCENTER IN (" + sCC + ") ") : string.Empty);
                        sCmdc += (itemPayhis.IncludeNextYearBONUSPCPFEE ? (" and P_HTRX.COSTCENTER IN (" + sCC + ") ") : string.Empty);
                        sCmde += (itemPayhis.IncludeCurrentYearBONUSPCPFEE ? (" and P_HTRX.COSTCENTER IN (" + sCC + ") ") : string.Empty);
                    }
                    // For exports, rows with a blank cost centre are dropped as well.
                    if (itemPayhis.ExportFlag == "1")
                    {
                        sCmd = sCmd + " and P_HTRX.COSTCENTER<>'' ";//getdata table
                        SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER<>'' ";//from  EMPLOYEE , P_HTRX group by
                        sCmda += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);
                        sCmdb += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);
                        sCmdc += (itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);
                        sCmde += (itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);
                    }


                    break;
            }

            // For the company mode without export, the query is limited to the single requested
            // company.
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag != "1")
            {
                sCmd = sCmd + " and P_HTRX.COMPANY= '" + sCompanyCode + "' ";//getdata table
                SQLForCount = SQLForCount + " and P_HTRX.COMPANY= '" + sCompanyCode + "' ";//from  EMPLOYEE , P_HTRX group by
                sCmda += itemPayhis.IncludeNextYearBONUSP ? (" and P_HTRX.COMPANY= '" + sCompanyCode + "' ") : string.Empty;
                sCmdb += itemPayhis.Module == "IRAS" ? (" and P_HTRX.COMPANY= '" + sCompanyCode + "' ") : string.Empty;
                sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? (" and P_HTRX.COMPANY= '" + sCompanyCode + "' ") : string.Empty;
                sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? (" and P_HTRX.COMPANY= '" + sCompanyCode + "' ") : string.Empty;
            }
            // For the company mode with export, the query is limited to the companies on the
            // current report page.
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
            {

                DataTable dtc = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                if (dtc.Rows.Count > 0)
                {
                    string sCompanyList = "";
                    // Each code is quote-escaped and followed by "','". The last three characters
                    // are then cut off. For example, codes A and B give A','B','; this is trimmed
                    // to A','B and wrapped as ('A','B'). If the page has no rows, no company
                    // filter is added at all.
                    for (int k = 0; k < dtc.Rows.Count; k++)
                        sCompanyList = sCompanyList + dtc.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                    sCompanyList = sCompanyList.Substring(0, sCompanyList.Length - 3);
                    sCmd = sCmd + " and P_HTRX.COMPANY IN ('" + sCompanyList + "') ";//getdata table
                    SQLForCount = SQLForCount + " and P_HTRX.COMPANY IN ('" + sCompanyList + "') ";//from  EMPLOYEE , P_HTRX group by
                    sCmda += itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                    sCmdb += itemPayhis.Module == "IRAS" ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                    sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                    sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                }
            }

            // Both values come from the session PayrollToken. "Y" limits every query to employees
            // whose number is the empty string. "Q" removes every employee matched by the WQUERY
            // fragment, which is appended after EMP_NO<>'' and so must itself start with AND or a
            // similar operator.
            string sStatusQuery = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            string sWQuery = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).WQUERY;

            if (sStatusQuery == "Y")
            {
                sCmd += " and EMPLOYEE.EMP_NO='' ";
                SQLForCount += " and EMPLOYEE.EMP_NO='' ";
                sCmda += itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
                sCmdb += itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
                sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
                sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
            }

            if (sStatusQuery == "Q")
            {
                sCmd = sCmd + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ") ";
                SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ") ";
                sCmda += itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ")" : string.Empty;
                sCmdb += itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ")" : string.Empty;
                sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ")" : string.Empty;
                sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ")" : string.Empty;
            }

            // This maps the EMPLOYEE company columns to P_HTRX.COMPANY and is handed to
            // ReportEngine.UQuery. The fragment that UQuery returns is appended to every query
            // part.
            var dic = new Dictionary<string, string>
            {
              {"EMPLOYEE.COMPANY_CODE","P_HTRX.COMPANY"},
              {"EMPLOYEE.COMPANYCODE","P_HTRX.COMPANY"}
            };

            sCmd += ReportEngine.UQuery(dic);
            SQLForCount += ReportEngine.UQuery(dic);
            sCmda += itemPayhis.IncludeNextYearBONUSP ? ReportEngine.UQuery(dic) : string.Empty;
            sCmdb += itemPayhis.Module == "IRAS" ? ReportEngine.UQuery(dic) : string.Empty;
            sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? ReportEngine.UQuery(dic) : string.Empty;
            sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? ReportEngine.UQuery(dic) : string.Empty;
            // XQuery is skipped in employee mode, while QueryParamEMP is applied in every mode
            // whenever it is not empty.
            var _payrollToken = (PayrollToken)HttpContext.Current.Session["PayrollToken"];
            if (!(itemPayhis.Printby.Trim() == "E"))
            {
                if (_payrollToken.XQuery != "")
                {
                    sCmd += _payrollToken.XQuery;
                    SQLForCount += _payrollToken.XQuery;
                    sCmda += itemPayhis.IncludeNextYearBONUSP ? _payrollToken.XQuery : string.Empty;
                    sCmdb += itemPayhis.Module == "IRAS" ? _payrollToken.XQuery : string.Empty;
                    sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? _payrollToken.XQuery : string.Empty;
                    sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? _payrollToken.XQuery : string.Empty;
                }
            }

            if (_payrollToken.QueryParamEMP != "")
            {
                sCmd += _payrollToken.QueryParamEMP;
                SQLForCount += _payrollToken.QueryParamEMP;
                sCmda += itemPayhis.IncludeNextYearBONUSP ? _payrollToken.QueryParamEMP : string.Empty;
                sCmdb += itemPayhis.Module == "IRAS" ? _payrollToken.QueryParamEMP : string.Empty;
                sCmdc += itemPayhis.IncludeNextYearBONUSPCPFEE ? _payrollToken.QueryParamEMP : string.Empty;
                sCmde += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? _payrollToken.QueryParamEMP : string.Empty;
            }

            // Each *ByPeriod call here has a matching Fill* call after the posting loop, under the
            // same condition: employee count, Singapore non-pivot CPF, Singapore MSO,
            // employee-mode salary, leave unless excluded, average gross wage, and overtime when
            // enabled. Change the conditions of each pair together.
            EmployeeCountByPeriod(DbConn, itemPayhis, sqlTempEmp);
            // & on two bools evaluates both sides but gives the same result as &&.
            if (PayrollSession.Country == "SINGAPORE" & isNonPivot)
                OWAWCPFEMPEEERByPeriod(DbConn, itemPayhis, sqlTempEmp);
            if (PayrollSession.Country == "SINGAPORE")
                MSOANDMSOADDByPeriod(DbConn, itemPayhis, sqlTempEmp);
            if (itemPayhis.Printby.Trim().Equals("E"))
            {
                NEW_SALARYByPeriod(DbConn, itemPayhis, sqlTempEmp);
            }
            if (!itemPayhis.ExcludeLeave)
            {
                SickLeaveCountByPeriod(DbConn, itemPayhis, true,sqlTempEmp);
            // The alternate annual-leave query is chosen only when the app setting PayHisAnnuNew
            // is exactly "1". That variant is not passed sqlTempEmp.
            if (ConfigurationManager.AppSettings["PayHisAnnuNew"] != null && ConfigurationManager.AppSettings["PayHisAnnuNew"] == "1")
                AnnualLeaveCountByPeriodKhin(DbConn, itemPayhis, true);
            else
                AnnualLeaveCountByPeriod(DbConn, itemPayhis, true);
            }
            AverageGrossWageByPeriod(DbConn, itemPayhis, true, sqlTempEmp);
            if (_showOT)
            TotalOTByPeriod(DbConn, itemPayhis, true, sqlTempEmp);

            // Only the main part is grouped. The bonus parts are appended raw with UNION ALL, so
            // each one must return the same columns in the same order: EMPCODE, PERIOD, IS_FUND,
            // IS_TAX, IS_TAX2, TRANSTYPE, SORT (Singapore only), PAYCODE, PAYCODE_SORT, DESC,
            // DEPARTMENT, COSTCENTER, COMPANY, CATEGORY, AMT_EE, AMT_ER, FREQUENCY.
            sCmd += " GROUP BY P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,ALLOWNCE.[DESC],P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER ,P_HTRX.COMPANY,P_HTRX.CATEGORY ";
            sCmd += (itemPayhis.IncludeNextYearBONUSP ? ("UNION ALL \r\n " + sCmda) : string.Empty);
            sCmd += (itemPayhis.Module == "IRAS" ? ("UNION ALL \r\n " + sCmdb) : string.Empty);
            sCmd += (itemPayhis.IncludeNextYearBONUSPCPFEE ? ("UNION ALL \r\n " + sCmdc) : string.Empty);
            sCmd += (itemPayhis.IncludeCurrentYearBONUSPCPFEE ? ("UNION ALL \r\n " + sCmde) : string.Empty);
            // This ORDER BY applies to the whole union.
            sCmd += " order by EMPCODE";

            // The result set lands in DbConn.dbDataSet as "TEMP". On failure, the connection's
            // message is copied into ErrMsg.
            bool bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "TEMP");
            if (!bSuccess) { ErrMsg = DbConn.ErrMsg; return false; }
            DataTable dtTEMP = new DataTable("TEMP");
            // The sorted copy replaces TEMP, and the old table is removed first because a DataSet
            // refuses a second table with the same name. Later code looks up Tables["TEMP"] and
            // reads an INTSORT column that the select list does not produce, so the returned table
            // must carry that name and that column.
            dtTEMP = ReportEngine.Sorting_PayHistory(DbConn.dbDataSet.Tables["TEMP"], "PAYCODE_SORT");
            DbConn.dbDataSet.Tables.Remove("TEMP");
            DbConn.dbDataSet.Tables.Add(dtTEMP);

            // These are the overtime flags for the company's profile. The posting loop looks up
            // each pay code's CPF and tax flags here first.
            sCmd = "select OT_DESC,IS_FUND,IS_TAX from PPARA_OT,Companies_Countries \r\n" +
                   "where CompanyCode = '" + sCompanyCode + "'  and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE ";
            bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "PPARA_OT");

            // These are the shift flags, the second source in the same lookup order.
            sCmd = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\n" +
                   "where CompanyCode = '" + sCompanyCode + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "PPARA_SF");

            sCmd = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\n" +
                    "where CompanyCode = '" + sCompanyCode + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "PPARA_SF");

            // Singapore requires rest-day parameters. If none exist for the profile, the method
            // stops with a message before any row is posted.
            if (PayrollSession.Country == "SINGAPORE")
            {
                sCmd = "select RD_DESC,RESTDAY_DESC,RESTDAY_FUND,RESTDAY_TAX,RESTDAY_TYPE,RD_STATUS from PPARA_RD,Companies_Countries \r\n" +
                       "where CompanyCode = '" + sCompanyCode + "'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";
                bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "PPARA_RD");
                if (DbConn.dbDataSet.Tables["PPARA_RD"].Rows.Count == 0)
                {
                    DbConn.ErrMsg = "There is no data in [PPARA_RD] Table. Please contact support for assistance.";
                    return false;
                }
            }
            // Leave parameters are loaded only when ReportEngine reports that PPARA_LV exists and
            // has data. If loaded but empty for this company, the method fails. The loop reads
            // PPARA_LV whenever itemPayhis.IsPPARA_LV is set, so that flag assumes this load
            // happened.
            tableAndFieldsList = new Dictionary<string, string> { { "PPARA_LV", "PPARA_LV" } };
            missingItems = string.Empty;
            tableAndDataExists = ReportEngine.AreTableAndDataExists(tableAndFieldsList, ref missingItems, ref DbConn);
            if (tableAndDataExists)
            {
                sCmd = "select NPLCODE,IS_FUND from PPARA_LV,Companies_Countries \r\n" +
                  "where CompanyCode = '" + sCompanyCode + "'  and PPARA_LV.PROFILECODE=Companies_Countries.PROFILECODE ";
                bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "PPARA_LV");
                if (DbConn.dbDataSet.Tables["PPARA_LV"].Rows.Count == 0)
                {
                    DbConn.ErrMsg = "There is no data in [PPARA_LV] Table. Please contact support for assistance.";
                    return false;
                }
            }
            // The first row of PAYPARA1 for the profile supplies the rest-day flags used for
            // non-Singapore rest-day codes and the MVC setting.
            sCmd = @"SELECT RESTDAY_FUND,RESTDAY_TAX,MVC FROM PAYPARA1
WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + sCompanyCode + "')";
            bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "PPARA_RS");
            // sMvc is null when the profile has no row. When it is null, empty or "0", NVC and
            // BASICNVC rows are skipped in the loop.
            sMvc = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["MVC"].ToString().Trim() : null;
            clsCompanyname = new CompanynameAdapter();
            // The primary keys decide which rows count as the same report line in each print mode:
            // employee, company and sort code for E; department and sort code for D; cost centre
            // and sort code for C; company and sort code for Y.
            if (itemPayhis.Printby == "E")
            {
                PrimaryKeyColumns = new DataColumn[3];
                PrimaryKeyColumns[0] = MyDataTable.Columns["EMP_NO"];
                PrimaryKeyColumns[1] = MyDataTable.Columns["COMPANY"];
                PrimaryKeyColumns[2] = MyDataTable.Columns["PAYCODE_SORT"];
                MyDataTable.PrimaryKey = PrimaryKeyColumns;

                PrimaryKeyColumns = new DataColumn[3];
                PrimaryKeyColumns[0] = MyDataTable2.Columns["EMP_NO"];
                PrimaryKeyColumns[1] = MyDataTable2.Columns["COMPANY"];
                PrimaryKeyColumns[2] = MyDataTable2.Columns["PAYCODE_SORT"];
                MyDataTable2.PrimaryKey = PrimaryKeyColumns;
            }
            if (itemPayhis.Printby == "D")
            {
                PrimaryKeyColumns = new DataColumn[2];
                PrimaryKeyColumns[0] = MyDataTable.Columns["DEPARTMENT"];
                PrimaryKeyColumns[1] = MyDataTable.Columns["PAYCODE_SORT"];
                MyDataTable.PrimaryKey = PrimaryKeyColumns;

                PrimaryKeyColumns = new DataColumn[2];
                PrimaryKeyColumns[0] = MyDataTable2.Columns["DEPARTMENT"];
                PrimaryKeyColumns[1] = MyDataTable2.Columns["PAYCODE_SORT"];
                MyDataTable2.PrimaryKey = PrimaryKeyColumns;
            }
            if (itemPayhis.Printby == "C")
            {
                PrimaryKeyColumns = new DataColumn[2];
                PrimaryKeyColumns[0] = MyDataTable.Columns["COSTCENTER"];
                PrimaryKeyColumns[1] = MyDataTable.Columns["PAYCODE_SORT"];
                MyDataTable.PrimaryKey = PrimaryKeyColumns;
                PrimaryKeyColumns = new DataColumn[2];
                PrimaryKeyColumns[0] = MyDataTable2.Columns["COSTCENTER"];
                PrimaryKeyColumns[1] = MyDataTable2.Columns["PAYCODE_SORT"];
                MyDataTable2.PrimaryKey = PrimaryKeyColumns;
            }
            if (itemPayhis.Printby == "Y")
            {
                PrimaryKeyColumns = new DataColumn[2];
                PrimaryKeyColumns[0] = MyDataTable.Columns["COMPANY"];
                PrimaryKeyColumns[1] = MyDataTable.Columns["PAYCODE_SORT"];
                MyDataTable.PrimaryKey = PrimaryKeyColumns;

                PrimaryKeyColumns = new DataColumn[2];
                PrimaryKeyColumns[0] = MyDataTable2.Columns["COMPANY"];
                PrimaryKeyColumns[1] = MyDataTable2.Columns["PAYCODE_SORT"];
                MyDataTable2.PrimaryKey = PrimaryKeyColumns;
            }

            if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
            {
                // Each TEMP row becomes one PayhisProfileItem, which may be posted several times.
                // Its fields are changed between the UpdateRecord calls, so the order of the
                // blocks below matters.
                foreach (System.Data.DataRow drTemp in DbConn.dbDataSet.Tables["TEMP"].Rows)
                {
                    // Allowance rows whose sort code matches a leave or absence code get an _ALLOW
                    // suffix. This gives them a PAYCODE_SORT, and so a key, that differs from the
                    // leave row with the same code. With leave parameters, the codes come from
                    // PPARA_LV; without them, from the fixed list.
                    if (itemPayhis.IsPPARA_LV)
                    {
                        if (drTemp["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW" && (DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + drTemp["PAYCODE_SORT"].ToString().Trim().Replace("'", "''") + "'")).Count() > 0)
                            drTemp["PAYCODE_SORT"] = ((drTemp["PAYCODE_SORT"].ToString().Trim()) + "_ALLOW");
                    }
                    else
                    {
                        if (drTemp["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW" && (drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-C" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-L" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-N" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-O" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-C" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-L" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-N" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-O" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-C" || drTemp["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-L"))
                            drTemp["PAYCODE_SORT"] = ((drTemp["PAYCODE_SORT"].ToString().Trim()) + "_ALLOW");
                    }
                    // This is read after the suffix is applied, so later sort codes include it.
                    string sPaycodeSort = drTemp["PAYCODE_SORT"].ToString().Trim();
                    // FREQUENCY is wrapped in ISNULL in every part of the union, so this parse
                    // sees a number.
                    double dFreq = (double.Parse(drTemp["FREQUENCY"].ToString()));
                    string sIntSort = drTemp["INTSORT"].ToString().Trim();
                    string sPeriod = drTemp["PERIOD"].ToString().Trim();
                    // The month comes from characters 5 and 6 of the period; for example, 202307
                    // gives 7. Periods shorter than six characters throw here.
                    int iPeriod = int.Parse(sPeriod.Substring(4, 2));
                    string sTranstype = drTemp["TRANSTYPE"].ToString().Trim();
                    string sEmpno = drTemp["EMPCODE"].ToString().Trim();
                    string sPaycode = drTemp["PAYCODE"].ToString().Trim();
                    string sFund = drTemp["IS_FUND"].ToString().Trim();
                    string sIsTax = drTemp["IS_TAX"].ToString().Trim();
                    // Blank amounts count as 0, so the zero checks below treat them as nothing
                    // paid.
                    double dAmt_EE = drTemp["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(drTemp["AMT_EE"].ToString().Trim());
                    double dAmt_ER = drTemp["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(drTemp["AMT_ER"].ToString().Trim());
                    string sDepartment2 = drTemp["DEPARTMENT"].ToString().Trim();
                    string sCostcentre2 = drTemp["COSTCENTER"].ToString().Trim();
                    string sCompany = drTemp["COMPANY"].ToString().Trim();

                    // These codes are helper or summary figures, so none of them is posted. NVC
                    // and BASICNVC are also skipped when the MVC setting is blank or "0".
                    if (sPaycode == "HOURLY_RATE" || sPaycode == "NPL_AMT" || sPaycode == "SHIFTAMT" || sPaycode == "ABSENT_AMT" || sPaycode == "LATENESS_AMT" || sPaycode == "ANLV_YTD" || sPaycode == "SICKLV_YTD" || sPaycode == "TOTAL_NPL" || sPaycode == "DAILY_RATE" || sPaycode == "OTAMT" || sPaycode == "BANKAMT" || sPaycode == "CASHAMT" || sPaycode == "CHEQAMT" || sPaycode == "TOTAL_BONUS" || sPaycode == "RESTAMT"
                        || sPaycode == "HOURLY_RATE" || sPaycode == "DAILY_RATE"
                        || ((sPaycode == "BASICNVC" || sPaycode == "NVC") && (string.IsNullOrEmpty(sMvc) || sMvc == "0"))
                        || sPaycode == "TAX_WAGE_NORMAL"
                        || sPaycode == "TOTAL_SOCSO_WAGE"
                        || sPaycode == "TOTAL_EIS_WAGE"
                        || sPaycode == "TOTAL_TAX_WAGE")
                        continue;
                    // The allowance and deduction totals are kept only for the non-pivot layout.
                    if (!isNonPivot && (sPaycode == "TOTAL_ALLOWANCE" || sPaycode == "TOTAL_DEDUCTION"))
                    {
                        continue;
                    }
                    // An allowance row with a description is shown by that description. Any other
                    // row is shown by its code with underscores turned into spaces and
                    // upper-cased; for example, EIS_EMP becomes EIS EMP. Every later comparison
                    // uses this converted name, so codes such as CPFEMP and VOLCPF, which have no
                    // underscore, are matched unchanged.
                    sPaycode = drTemp["DESC"].ToString().Trim() == "" || sTranstype != "ALLOW" ? sPaycode.Trim().Replace('_', ' ').ToUpper() : drTemp["DESC"].ToString().Trim();


                    PayhisProfileItem c = new PayhisProfileItem();
                    c.EmpNo = sEmpno;
                    DataRow[] foundRows;
                    DataRow[] foundRows2;
                    DataRow[] foundRows3;
                    // CPF and tax flags are chosen from the first source that has a match, in this
                    // order: overtime, shift, leave (only with IsPPARA_LV), Singapore rest-day,
                    // non-Singapore rest-day codes, the fixed absence and leave codes, and finally
                    // the row's own allowance flags.
                    foundRows = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + drTemp["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                    foundRows2 = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + drTemp["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                    foundRows3 = null;

                    if (itemPayhis.IsPPARA_LV)
                    {
                        foundRows3 = DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + drTemp["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                    }

                    if (foundRows.Length != 0)
                    {
                        c.CPF = !(foundRows == null || foundRows.Length == 0) ? foundRows[0]["IS_FUND"].ToString() : "";
                        c.Tax = !(foundRows == null || foundRows.Length == 0) ? foundRows[0]["IS_TAX"].ToString() : "";
                    }
                    else if (foundRows2.Length != 0)
                    {
                        c.CPF = !(foundRows2 == null || foundRows2.Length == 0) ? foundRows2[0]["IS_FUND"].ToString() : "";
                        c.Tax = !(foundRows2 == null || foundRows2.Length == 0) ? foundRows2[0]["IS_TAX"].ToString() : "";
                    }
                    else if (foundRows3 != null && foundRows3.Length != 0)
                    {
                        c.CPF = !(foundRows3 == null || foundRows3.Length == 0) ? foundRows3[0]["IS_FUND"].ToString() : "";
                        c.Tax = sIsTax;
                        // This marks the item as a leave-parameter pay code for UpdateRecord.
                        c.IsPPARA_LV = true;
                    }
                    else if (PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                    {
                        DataRow[] foundRows4 = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE ='" + drTemp["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        if (foundRows4.Length != 0)
                        {
                            c.CPF = !(foundRows4 == null || foundRows4.Length == 0) ? foundRows4[0]["RESTDAY_FUND"].ToString() : sPaycode;
                            c.Tax = !(foundRows4 == null || foundRows4.Length == 0) ? foundRows4[0]["RESTDAY_TAX"].ToString() : sPaycodeSort;
                        }
                    }
                    else if (PayrollSession.Country != "SINGAPORE" && (sPaycode.Trim() == "0.5D DAY" || sPaycode.Trim() == "1.0D DAY" || sPaycode == "2.0D DAY" || sPaycode.Trim() == "0.5LDAY#" || sPaycode.Trim() == "1.0LDAY#" || sPaycode == "2.0LDAY#" || sPaycode.Trim() == "1.5D DAY" || sPaycode == "1.5LDAY#"))
                    {
                        // These non-Singapore rest-day codes take their flags from the first
                        // PAYPARA1 row, or empty strings when the profile has none.
                        c.CPF = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_FUND"].ToString() : "";
                        c.Tax = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_TAX"].ToString() : "";
                    }
                    else if (!itemPayhis.IsPPARA_LV && (sPaycode.Trim() == "NPL DAY-L" || sPaycode.Trim() == "NPL HR-L" || sPaycode.Trim() == "ABSENT-L" || sPaycode.Trim() == "NPL DAY-O" || sPaycode.Trim() == "ABSENT-O"))
                    {
                        // These absence and leave codes get the fixed CPF flag "A" when no leave
                        // parameters are in use, while keeping their own tax flag.
                        c.CPF = "A";
                        c.Tax = sIsTax;
                    }
                    else
                    {
                        c.CPF = sFund;
                        c.Tax = sIsTax;
                    }

                    // For Indonesia, the CPF flag is then forced to "T" for absence, unpaid leave
                    // and basic pay, overriding whatever was chosen above.
                    if (PayrollSession.Country == "INDONESIA" && (sTranstype == "ABSENT" || sTranstype == "NPL_DAY" || sTranstype == "NPL_HOUR" || sPaycode == "BASIC"))
                        c.CPF = "T";
                    // Every item from this loop carries CPF2 "O". The CPF wage items built in the
                    // second loop do not set it.
                    c.CPF2 = "O";
                    c.DepFrom = sDepartment2;
                    c.CostcentreFrom = sCostcentre2;
                    c.Company = sCompany;
                    // For Singapore rest days, the label comes from RD_DESC, and both sort values
                    // are shifted by the row's RD_STATUS. For example, INTSORT "5" with SORT 2
                    // gives INTSORT "7" and Sort no34 + 2 = 36. The filter stays set on the
                    // table's shared DefaultView after the loop.
                    if (PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                    {
                        var dvRestDay = DbConn.dbDataSet.Tables["PPARA_RD"].DefaultView;
                        dvRestDay.RowFilter = "RESTDAY_TYPE ='" + drTemp["PAYCODE"].ToString().Trim().Replace("'", "''") + "'";
                        if (dvRestDay.Count > 0)
                        {
                            c.Paycode = !(dvRestDay == null || dvRestDay.Count <= 0) ? dvRestDay[0]["RD_DESC"].ToString() : sPaycode;
                            c.PAYCODE_SORT = !(dvRestDay == null || dvRestDay.Count <= 0) ? dvRestDay[0]["RD_DESC"].ToString() : sPaycodeSort;
                            c.INTSORT = (int.Parse(sIntSort) + int.Parse(drTemp["SORT"].ToString())).ToString();
                            c.Sort = no34 + int.Parse(drTemp["SORT"].ToString());
                        }
                    }
                    else
                    {
                        c.Paycode = sPaycode;
                        c.PAYCODE_SORT = sPaycodeSort;
                        c.INTSORT = sIntSort;
                    }
                    c.Transtype = sTranstype;
                    // Absence rows always get Tax2 "1". Other rows take the overtime tax flag from
                    // the query.
                    c.Tax2 = sTranstype == "ABSENT" ? "1" : drTemp["IS_TAX2"].ToString().Trim();
                    c.Printby = itemPayhis.Printby;
                    // && binds tighter than ||. So this reads as (every exclusion holds and the
                    // employee amount is non-zero), or the name is GROSS WAGE, NETT WAGE or BASIC.
                    // Those three are posted even when zero. Bonus, FWL, leave balance, statutory
                    // totals, overtime and unpaid-leave rows are excluded here and handled by
                    // their own blocks below.
                    if (!(sPaycode.ToUpper().Contains("BONUSP") && (sPaycodeSort.Contains("CURRYEAR") || sPaycodeSort.Contains("NEXTYEAR") || sPaycodeSort.Contains("NEXTYEARCPFEE") || sPaycodeSort.Contains("CURRENTYEARCPFEE"))) && sPaycode != "FWL" && sPaycode != "ANLV BAL" && sPaycode != "TOTAL CPF" && sPaycode != "TOTAL EPF" && sPaycode != "TOTAL EIS" && sPaycode != "TOTAL SOCSO" && sTranstype != "OVERTIME" && !(sTranstype.Length > 3 && sTranstype.Substring(0, 3) == "NPL") && dAmt_EE != 0 || sPaycode == "GROSS WAGE" || sPaycode == "NETT WAGE" || sPaycode == "BASIC")
                    {
                        // This chain sets the display label and sort slot for the known statutory
                        // and wage lines. Any other pay code falls through to slot no2.
                        if (sPaycode == "BASIC")
                        {
                            c.Paycode = "BASIC SALARY";
                            c.Sort = no1;
                            c.Tax2 = "1";
                        }
                        else if (sPaycode == "GROSS WAGE")
                        {
                            c.Paycode = "GROSS WAGES";
                            c.Sort = no3;
                        }
                        else if (sPaycode == "EIS WAGE")
                        {
                            c.Paycode = "EIS WAGE";
                            c.Sort = no4;
                        }
                        else if (sPaycode == "CPF WAGE" || sPaycode == "EPF WAGE")
                        {
                            c.Paycode = PayrollSession.Country == "INDONESIA" ? "TAXABLE INCOME" : sPaycode;
                            c.Sort = no5;
                        }
                        else if (sPaycode == "NETT WAGE")
                        {
                            c.Paycode = "NETT WAGES";
                            c.Sort = no10;
                        }
                        else if (sPaycode == "CPFEMP")
                        {
                            c.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : "EMPLOYEE CPF";
                            c.Sort = no7;
                        }
                        else if (sPaycode == "EIS EMP")
                        {
                            c.Paycode = "EMPLOYEE EIS";
                            c.Sort = no6;
                        }
                        else if (sPaycode == "EPF EMP")
                        {
                            c.Paycode = "EMPLOYEE EPF";
                            c.Sort = no7;
                        }
                        else if (sPaycode == "SOCSO EMP")
                        {
                            c.Paycode = "EMPLOYEE SOCSO";
                            c.Sort = no9;
                        }
                        else if (sPaycode == "EPFVOL EMP")
                        {
                            c.Paycode = "EMPLOYEE EPF VOL";
                            c.Sort = no8;
                        }
                        else
                        {
                            if (sPaycode == "NIGHT SHIFT")
                                c.Tax2 = "1";
                            // Singapore rest days keep the sort already shifted by RD_STATUS
                            // instead of the generic slot.
                            c.Sort = PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY" ? c.Sort : no2; //singapore restday sort
                        }

                        // The employee amount goes to the amount table. BASICNVC, VOLCPF and the
                        // Indonesian statutory codes are kept out of it. VOLCPF is posted negated
                        // further down, and JKN and JMP are relabelled just below.
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        if (sPaycode != "BASICNVC" && sPaycode != "VOLCPF" && sPaycode != "JKN" && sPaycode != "JMP" && sPaycode != "JKK" && sPaycode != "JKM" && sPaycode != "JPK")
                            UpdateRecord(c, MyDataTable, iPeriod, true);
                        //IndonesiaStatutorySheet added JKN & JMP
                        if (PayrollSession.Country == "INDONESIA")
                        {
                            if (sPaycode == "JKN")
                            {
                                c.Paycode = "EMPLOYEE JKN";
                                c.Sort = no7;
                                UpdateRecord(c, MyDataTable, iPeriod, true);
                            }
                            if (sPaycode == "JMP")
                            {
                                c.Paycode = "EMPLOYEE JP";
                                c.Sort = no7;
                                UpdateRecord(c, MyDataTable, iPeriod, true);
                            }
                        }
                        // These three Indonesian employer codes go only to the second table, in
                        // slot no12.
                        if (PayrollSession.Country == "INDONESIA") // IndonesiaStatutorySheet modification
                        {
                            if (sPaycode == "JPK")
                            {
                                c.Paycode = "IURAN KESEHATAN";
                                c.Sort = no12;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                            if (sPaycode == "JKK")
                            {
                                c.Paycode = "JAMINAN KECELAKAAN KERJA";
                                c.Sort = no12;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                            if (sPaycode == "JKM")
                            {
                                c.Paycode = "JAMINAN KEMATIAN";
                                c.Sort = no12;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                        }
                        // For absences, shifts and rest days, the same item is posted again to the
                        // second table with Amount replaced by the frequency, for example days or
                        // hours. TotalAmount still holds the money amount from the first posting.
                        if (sTranstype == "ABSENT")
                        {
                            c.Amount = dFreq;
                            c.Sort = no31;
                            UpdateRecord(c, MyDataTable2, iPeriod, true);
                        }
                        if (sTranstype == "SHIFT")
                        {
                            c.Amount = dFreq;
                            c.Sort = no33;
                            if (c.Paycode == "NIGHT SHIFT" && c.Transtype == "SHIFT")
                                c.Tax2 = "1";
                            UpdateRecord(c, MyDataTable2, iPeriod, true);

                        }
                        if (sTranstype == "RESTDAY")
                        {
                            c.Amount = dFreq;
                            // Outside Singapore, rest days use slot no34. In Singapore, the
                            // shifted sort set earlier is kept.
                            c.Sort = PayrollSession.Country == "SINGAPORE" ? c.Sort : no34;
                            UpdateRecord(c, MyDataTable2, iPeriod, true);
                        }
                    }

                    // Overtime money goes to the amount table, and its frequency goes to the
                    // second table under the same label and slot.
                    if (sTranstype == "OVERTIME" && (dAmt_EE != 0))
                    {
                        c.Paycode = sPaycode;
                        c.Sort = no32;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable, iPeriod, true);
                        c.Amount = dFreq;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    //next sheet 
                    if (sTranstype.Length >= 3 && sTranstype.Substring(0, 3) == "NPL" && dAmt_EE != 0)
                    {
                        c.Paycode = sPaycode;
                        c.Sort = no30;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        c.Tax2 = "1";
                        UpdateRecord(c, MyDataTable, iPeriod, true);
                        c.Amount = dFreq;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    // Voluntary CPF is shown as a negative employee amount, while TotalAmount
                    // stays positive. For example, 50 gives Amount -50 and TotalAmount 50.
                    if (sPaycode == "VOLCPF" && PayrollSession.Country == "SINGAPORE" && dAmt_EE != 0)
                    {
                        c.Paycode = "EMPLOYEE VOL CPF";
                        c.Sort = no8;
                        c.Amount = dAmt_EE * -1;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable, iPeriod, true);
                    }
                    if (sPaycode == "VOLCPF" && PayrollSession.Country == "SINGAPORE" && dAmt_ER != 0)
                    {
                        // The employer share gets its own PAYCODE_SORT, so its key differs from
                        // the employee VOLCPF line.
                        c.PAYCODE_SORT = "VOLCPF_ER";
                        c.Paycode = "EMPLOYER VOL CPF";
                        c.Sort = no13;
                        c.Amount = dAmt_ER;
                        c.TotalAmount = dAmt_ER;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    // The statutory totals all go to the second table in slot no21. CPF and EPF
                    // totals are posted outside Indonesia; EIS and SOCSO totals only for Malaysia.
                    if ((sPaycode == "TOTAL CPF" || sPaycode == "TOTAL EPF") && PayrollSession.Country != "INDONESIA" && dAmt_EE != 0)
                    {
                        c.Paycode = sPaycode;
                        c.Sort = no21;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    if (sPaycode == "TOTAL EIS" && PayrollSession.Country == "MALAYSIA" && dAmt_EE != 0)
                    {
                        c.Paycode = sPaycode;
                        c.Sort = no21;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    if (sPaycode == "TOTAL SOCSO" && PayrollSession.Country == "MALAYSIA" && dAmt_EE != 0)
                    {
                        c.Paycode = sPaycode;
                        c.Sort = no21;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    if (sPaycode == "FWL" && dAmt_EE != 0)
                    {
                        c.Paycode = PayrollSession.Country == "INDONESIA" ? "FUNCTION" : "FWL";
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        c.Sort = no24;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    // The annual-leave balance line is relabelled MSO.
                    if (sPaycode == "ANLV BAL" && dAmt_EE != 0)
                    {
                        c.Paycode = "MSO";
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        c.Sort = no27;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    // SDF and HRD are posted from the employer amount. Outside Indonesia they keep
                    // their code as the label.
                    if ((sPaycode == "SDF" || sPaycode == "HRD") && dAmt_ER != 0)
                    {
                        c.Paycode = PayrollSession.Country == "INDONESIA" ? "JAMINAN KESEHATAN JST" : sPaycode;
                        c.Amount = dAmt_ER;
                        c.TotalAmount = dAmt_ER;
                        c.Sort = no23;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    // The employer share of CPFEMP goes to the second table in slot no12. For
                    // Singapore, the amount is the VOLCPF-adjusted figure from table A.
                    if (sPaycode == "CPFEMP")
                    {
                        if (dAmt_ER != 0)
                        {
                            c.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                            c.Amount = dAmt_ER;
                            c.Sort = no12;
                            c.TotalAmount = dAmt_ER;
                            UpdateRecord(c, MyDataTable2, iPeriod, true);
                        }
                    }
                    if (PayrollSession.Country == "INDONESIA")
                    {
                        // IndonesiaStatutorySheet modification
                        if (sPaycode == "JKN")
                        {
                            if (dAmt_ER != 0)
                            {
                                c.Paycode = "EMPLOYER JKN";
                                c.Amount = dAmt_ER;
                                c.Sort = no12;
                                c.TotalAmount = dAmt_ER;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                        }
                        if (sPaycode == "JMP")
                        {
                            if (dAmt_ER != 0)
                            {
                                c.Paycode = "EMPLOYER JP";
                                c.Amount = dAmt_ER;
                                c.Sort = no12;
                                c.TotalAmount = dAmt_ER;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                        }
                    }

                    // For Malaysia, each employee statutory code also gets an employer line in the
                    // second table: EIS in no11, EPF in no12, SOCSO in no16 and EPF VOL in no13.
                    if (PayrollSession.Country == "MALAYSIA")
                    {
                        if (sPaycode == "EIS EMP")
                        {
                            if (dAmt_ER != 0)
                            {
                                c.Paycode = "EMPLOYER EIS";
                                c.Amount = dAmt_ER;
                                c.Sort = no11;
                                c.TotalAmount = dAmt_ER;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                        }
                        if (sPaycode == "EPF EMP")
                        {
                            if (dAmt_ER != 0)
                            {
                                c.Paycode = "EMPLOYER EPF";
                                c.Amount = dAmt_ER;
                                c.Sort = no12;
                                c.TotalAmount = dAmt_ER;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                        }
                        if (sPaycode == "SOCSO EMP")
                        {
                            if (dAmt_ER != 0)
                            {
                                c.Paycode = "EMPLOYER SOCSO";
                                c.Amount = dAmt_ER;
                                c.Sort = no16;
                                c.TotalAmount = dAmt_ER;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                        }
                        if (sPaycode == "EPFVOL EMP")
                        {
                            if (dAmt_ER != 0)
                            {
                                c.Paycode = "EMPLOYER EPF VOL";
                                c.Amount = dAmt_ER;
                                c.Sort = no13;
                                c.TotalAmount = dAmt_ER;
                                UpdateRecord(c, MyDataTable2, iPeriod, true);
                            }
                        }
                    }


                    // GROSS WAGE is posted to the second table only when non-zero. Rows labelled
                    // GROSS WAGE are removed from that table again after the Fill* helpers have
                    // run.
                    if ((sPaycode == "GROSS WAGE"))
                    {
                        if (dAmt_EE != 0)
                        {
                            c.Paycode = "GROSS WAGE"; c.Sort = no3; c.Amount = dAmt_EE; c.TotalAmount = dAmt_EE;
                            UpdateRecord(c, MyDataTable2, iPeriod, true);
                        }
                    }
                    else if (sPaycode == "NETT WAGE")
                    {
                        c.Paycode = "NETT WAGES";
                        c.Sort = no10;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }

                    // NVC and BASICNVC reach this point only when the MVC setting is active,
                    // because of the skip list above.
                    if (sPaycode == "NVC" && dAmt_EE != 0)
                    {
                        c.Paycode = "MVC$";
                        c.Sort = no28;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    if (sPaycode == "BASICNVC" && dAmt_EE != 0)
                    {
                        c.Paycode = "BASICNVC$";
                        c.Sort = no29;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    // Basic salary also gets a line in the second table, in slot no1.
                    if (sPaycode == "BASIC" && dAmt_EE != 0)
                    {
                        c.Paycode = "BASIC SALARY";
                        c.Sort = no1;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }
                    // The bonus rows from the union parts are placed by suffix. NEXTYEARCPFEE is
                    // tested before the final fallback because it also contains NEXTYEAR: CURRYEAR
                    // gives no73, NEXTYEARCPFEE no74, CURRENTYEARCPFEE no75, and plain NEXTYEAR
                    // no72. "CURRENTYEAR" does not contain "CURRYEAR".
                    if (sPaycode.ToUpper().Contains("BONUSP") && (sPaycodeSort.Contains("CURRYEAR") || sPaycodeSort.Contains("NEXTYEAR") || sPaycodeSort.Contains("NEXTYEARCPFEE") || sPaycodeSort.Contains("CURRENTYEARCPFEE")) && dAmt_EE != 0)
                    {
                        c.Sort = c.PAYCODE_SORT.Contains("CURRYEAR") ? no73 : c.PAYCODE_SORT.Contains("NEXTYEARCPFEE") ? no74 : c.PAYCODE_SORT.Contains("CURRENTYEARCPFEE") ? no75 : no72;
                        c.Amount = dAmt_EE;
                        c.TotalAmount = dAmt_EE;
                        UpdateRecord(c, MyDataTable2, iPeriod, true);
                    }

                }
            }
            // The second query gives the CPF ordinary and additional wages per employee, period
            // and population key. The inner DISTINCT leaves out the pay code, so the many P_HTRX
            // rows of one employee, period and cycle collapse to one. The outer SUM then adds
            // cycles together. For example, ten pay codes in each of two cycles give two inner
            // rows and one summed row.
            sCmd = string.Empty;
            if (!string.IsNullOrEmpty(sqlTempEmp))
            {
                sCmd += sqlTempEmp + "\r\n\r\n ";
            }
            // TotalAllowance is read from the TOTAL_ALLOWANCE row of the same employee, period,
            // cycle and trial-run flag. It decides below whether zero wage lines are still shown.
            sCmd += @"select EMP_CODE,PERIOD,SUM(CPFOWWAGE)CPFOWWAGE,SUM(TOTALALLOWANCE)TotalAllowance,SUM(CPFAWWAGE)CPFAWWAGE,
SUM(ACTUAL_AW_PAID)ACTUAL_AW_PAID,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY
 FROM (SELECT DISTINCT a.EMP_CODE,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + " ,0) CPFOWWAGE, " + @"
ISNULL((select ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " ,0) from P_HTRX P where P.EMPCODE=P_HTRX.EMPCODE " + @"
AND P.PERIOD=P_HTRX.PERIOD and P.CYCLE=P_HTRX.CYCLE and P.PAYCODE='TOTAL_ALLOWANCE' and P.TRIAL_RUN=P_HTRX.TRIAL_RUN),0) TotalAllowance," + @"
ISNULL(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ",0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + " ,0) ACTUAL_AW_PAID, '' IS_FUND, '' IS_TAX,a.CYCLE,DEPARTMENT,COSTCENTER,COMPANY from EMPLOYEE,YTDEMPL a,P_HTRX left outer join EMP_ALW c ON P_HTRX.PAYCODE=c.ALLOW_CODE and P_HTRX.EMPCODE=c.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
(itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
"and P_HTRX.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' ";
            // The exclusions here differ from the main query: RESTAMT is excluded, and the
            // non-pay-item filter is not applied.
            sCmd += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
            sCmd += "AND P_HTRX.CYCLE IN ('" + sCycle + "')\r\n";

            // This reuses the employee subquery built in the switch.
            if (itemPayhis.Printby.Trim() == "E")
            {
                sCmd = sCmd + "AND P_HTRX.EMPCODE IN (" + s2 + ") ";
            }
            // In department mode, a single department is tested directly. Only a range reads the
            // session list, unlike the main query, which always uses that list.
            if (itemPayhis.Printby.Trim() == "D")
            {
                if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                {
                    sCmd = sCmd + " and P_HTRX.DEPARTMENT='" + sDepFrom + "' ";
                }
                else
                {
                    string sDep = HttpContext.Current.Session["PayHistory_Department"].ToString();
                    sCmd = sCmd + " and P_HTRX.DEPARTMENT IN (" + sDep + ") ";
                }
            }
            if (itemPayhis.Printby.Trim() == "C")
            {
                if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                {
                    sCmd = sCmd + " and P_HTRX.COSTCENTER='" + sCostcentreFrom + "' ";
                }
                else
                {
                    string sCC = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    sCmd = sCmd + " and P_HTRX.COSTCENTER IN (" + sCC + ") ";
                }
            }
            if (itemPayhis.Printby == "Y" && itemPayhis.ExportFlag != "1")
            {
                sCmd = sCmd + " and P_HTRX.COMPANY= '" + sCompanyCode + "' ";
            }

            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
            {
                DataTable dtc = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                if (dtc.Rows.Count > 0)
                {
                    string sCompanyList = "";
                    for (int k = 0; k < dtc.Rows.Count; k++)
                        sCompanyList = sCompanyList + dtc.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                    sCompanyList = sCompanyList.Substring(0, sCompanyList.Length - 3);
                    sCmd = sCmd + " and P_HTRX.COMPANY IN ('" + sCompanyList + "') ";
                }
            }

            if (sStatusQuery == "Y")
            {
                sCmd += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sStatusQuery == "Q")
            {
                sCmd = sCmd + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ") ";
            }

            sCmd += ReportEngine.UQuery(dic);
            if (!(itemPayhis.Printby.Trim() == "E"))
            {
                if (_payrollToken.XQuery != "")
                    sCmd += _payrollToken.XQuery;
            }
            if (_payrollToken.QueryParamEMP != "")
            {
                sCmd += _payrollToken.QueryParamEMP;
            }
            // This closes the inner select as A and sums its wage columns per employee, period and
            // population key.
            sCmd += ")A GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY";
            // The method's final return value comes from this load.
            bSuccess = MultiCurrencyHelper.OpenTable(DbConn, sCmd, bWithTrans, "TEMP1");
            // This stays null outside employee mode. Each test below checks Printby == "E" before
            // reading its Length, so the null is never dereferenced.
            DataRow[] DRFIND = null;
            if (DbConn.dbDataSet.Tables["TEMP1"].Rows.Count > 0)
            {
                foreach (System.Data.DataRow drTemp1 in DbConn.dbDataSet.Tables["TEMP1"].Rows)
                {
                    PayhisProfileItem a1 = new PayhisProfileItem();
                    a1.DepFrom = drTemp1["DEPARTMENT"].ToString().Trim();
                    a1.CostcentreFrom = drTemp1["COSTCENTER"].ToString().Trim();
                    a1.Company = drTemp1["COMPANY"].ToString().Trim();

                    string s10 = drTemp1["PERIOD"].ToString();
                    int iPeriod = 0;
                    iPeriod = int.Parse(s10.Substring(4, 2));

                    // In employee mode, an employee who has a NETT WAGES line in the amount table
                    // for this company gets every CPF wage line, even zero ones.
                    if (itemPayhis.Printby == "E")
                        DRFIND = MyDataTable.Select("EMP_NO='" + drTemp1["EMP_CODE"].ToString().Trim().Replace("'", "''") + "' and COMPANY='" + a1.Company.Replace("'", "''") + "' and PAYCODE='NETT WAGES'");

                    // The CPF wage lines are produced only when the country is neither Indonesia
                    // nor Malaysia.
                    if (PayrollSession.Country != "INDONESIA")
                    {
                        if (PayrollSession.Country != "MALAYSIA")
                        {
                            a1.EmpNo = drTemp1["EMP_CODE"].ToString().Trim();
                            a1.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                            a1.PAYCODE_SORT = "CPF Ordinary Wages".ToUpper().Trim();
                            a1.CPF = drTemp1["IS_FUND"].ToString().Trim();
                            a1.Tax = drTemp1["IS_TAX"].ToString().Trim();
                            // Each wage line is posted when the employee rule above applies, when
                            // total allowance is above zero, or when its own amount is non-zero.
                            a1.Amount = double.Parse(drTemp1["CPFOWWAGE"].ToString());
                            a1.TotalAmount = double.Parse(drTemp1["CPFOWWAGE"].ToString());
                            a1.Sort = no14;
                            a1.Printby = itemPayhis.Printby;
                            if (itemPayhis.Printby == "E" && DRFIND.Length != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);
                            else if (double.Parse(drTemp1["TotalAllowance"].ToString()) > 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true); // if Total Allowance > 0, the .00 amts should be included.
                            else if (double.Parse(drTemp1["CPFOWWAGE"].ToString()) != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);


                            a1.EmpNo = drTemp1["EMP_CODE"].ToString().Trim();
                            a1.Paycode = "CPF Additional Wages".ToUpper().Trim();
                            a1.PAYCODE_SORT = "CPF Additional Wages".ToUpper().Trim();
                            a1.CPF = drTemp1["IS_FUND"].ToString().Trim();
                            a1.Tax = drTemp1["IS_TAX"].ToString().Trim();
                            a1.Amount = double.Parse(drTemp1["CPFAWWAGE"].ToString());
                            a1.TotalAmount = double.Parse(drTemp1["CPFAWWAGE"].ToString());
                            a1.Sort = no15;
                            a1.Printby = itemPayhis.Printby;
                            if (itemPayhis.Printby == "E" && DRFIND.Length != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);
                            else if (double.Parse(drTemp1["TotalAllowance"].ToString()) > 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true); // if Total Allowance > 0, the .00 amts should be included.
                            else if (double.Parse(drTemp1["CPFAWWAGE"].ToString()) != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);
                            // The earned ordinary wage is the ordinary wage capped at the value
                            // GetCPFParameter returns for the row's period. For example, 7000
                            // against 6000 gives 6000, and 5000 gives 5000.
                            double EarnedOWWage;
                            if (double.Parse(drTemp1["CPFOWWAGE"].ToString()) > GetCPFParameter(drTemp1["PERIOD"].ToString().Trim()))
                                EarnedOWWage = GetCPFParameter(drTemp1["PERIOD"].ToString().Trim());
                            else
                                EarnedOWWage = double.Parse(drTemp1["CPFOWWAGE"].ToString());

                            a1.EmpNo = drTemp1["EMP_CODE"].ToString().Trim();
                            a1.Paycode = "Earned CPF Ordinary Wages".ToUpper().Trim();
                            a1.PAYCODE_SORT = "Earned CPF Ordinary Wages".ToUpper().Trim();
                            a1.CPF = drTemp1["IS_FUND"].ToString().Trim();
                            a1.Tax = drTemp1["IS_TAX"].ToString().Trim();
                            a1.Amount = EarnedOWWage;
                            a1.TotalAmount = EarnedOWWage;
                            a1.Sort = no17;
                            a1.Printby = itemPayhis.Printby;
                            if (itemPayhis.Printby == "E" && DRFIND.Length != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);
                            else if (double.Parse(drTemp1["TotalAllowance"].ToString()) > 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true); // if Total Allowance > 0, the .00 amts should be included.
                            else if (double.Parse(drTemp1["CPFOWWAGE"].ToString()) != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);

                            a1.EmpNo = drTemp1["EMP_CODE"].ToString().Trim();
                            a1.Paycode = "Earned CPF Additional Wages".ToUpper().Trim();
                            a1.PAYCODE_SORT = "Earned CPF Additional Wages".ToUpper().Trim();
                            a1.CPF = drTemp1["IS_FUND"].ToString().Trim();
                            a1.Tax = drTemp1["IS_TAX"].ToString().Trim();
                            // The earned additional wage is the actual additional wage paid, not
                            // CPFAWWAGE.
                            a1.Amount = double.Parse(drTemp1["ACTUAL_AW_PAID"].ToString());
                            a1.TotalAmount = double.Parse(drTemp1["ACTUAL_AW_PAID"].ToString());
                            a1.Sort = no18;
                            a1.Printby = itemPayhis.Printby;
                            if (itemPayhis.Printby == "E" && DRFIND.Length != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);
                            else if (double.Parse(drTemp1["TotalAllowance"].ToString()) > 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true); // if Total Allowance > 0, the .00 amts should be included.
                            else if (double.Parse(drTemp1["ACTUAL_AW_PAID"].ToString()) != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);

                            a1.EmpNo = drTemp1["EMP_CODE"].ToString().Trim();
                            a1.Paycode = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                            a1.PAYCODE_SORT = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                            a1.CPF = drTemp1["IS_FUND"].ToString().Trim();
                            a1.Tax = drTemp1["IS_TAX"].ToString().Trim();
                            // The combined line is the actual additional wage paid plus the capped
                            // ordinary wage. For example, 1000 + 6000 gives 7000. Outside the
                            // first two rules, it is posted when either part is non-zero.
                            a1.Amount = double.Parse(drTemp1["ACTUAL_AW_PAID"].ToString()) + EarnedOWWage;
                            a1.TotalAmount = double.Parse(drTemp1["ACTUAL_AW_PAID"].ToString()) + EarnedOWWage;
                            a1.Sort = no19;
                            a1.Printby = itemPayhis.Printby;
                            if (itemPayhis.Printby == "E" && DRFIND.Length != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);
                            else if (double.Parse(drTemp1["TotalAllowance"].ToString()) > 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true); // if Total Allowance > 0, the .00 amts should be included.
                            else if (double.Parse(drTemp1["ACTUAL_AW_PAID"].ToString()) != 0 || double.Parse(drTemp1["CPFOWWAGE"].ToString()) != 0)
                                UpdateRecord(a1, MyDataTable2, iPeriod, true);
                        }
                    }
                }
            }

            // The amount table is copied out in INTSORT and then PAYCODE order. It is copied
            // before the Fill* helpers run, and those helpers only receive the second table.
            dt = new DataTable(sTableName);
            dv = new DataView(MyDataTable);
            dv.Sort = "INTSORT,PAYCODE";
            dt = dv.ToTable();

            // These helpers add the derived rows prepared by the *ByPeriod calls before the loop,
            // all in slot no71. | evaluates both sides but gives the same result as ||, so the
            // employee count appears in every mode except pivoted employee mode.
            FillRowsInAdvance(ref MyDataTable2, no71, itemPayhis,true);
            if (itemPayhis.Printby != "E" | isNonPivot)
                FillEmployeeCount(ref MyDataTable2, no71, itemPayhis,true);

            if (itemPayhis.Printby == "E")
            {
                FillNew_Salary(ref MyDataTable2, no71, itemPayhis, true);
            }
            if (PayrollSession.Country == "SINGAPORE" & isNonPivot)
            {
                FillOWAWCPFEMPEEER(ref MyDataTable2, no71, itemPayhis, true);
            }
            if (PayrollSession.Country == "SINGAPORE")
                FillMSOANDMSOADD(ref MyDataTable2, no71, itemPayhis, true);
            if (!itemPayhis.ExcludeLeave)
            {
                FillSickLeaveCount(ref MyDataTable2, no71, itemPayhis, true);
                FillAnnualLeaveCount(ref MyDataTable2, no71, itemPayhis, true);
            }
            FillAverageGrossWage(ref MyDataTable2, no71, itemPayhis, true);
            if (_showOT)
                FillTotalOT(ref MyDataTable2, no71, itemPayhis, true);

            // GROSS WAGE rows are removed from the second table after the helpers run, so they
            // never reach the output. The filter stays set on that table's default view. dv2 below
            // is a separate view and is not affected by it.
            DataView dvSpec = MyDataTable2.DefaultView;
            dvSpec.RowFilter = @"Paycode= 'GROSS WAGE'";
            if (dvSpec.Count > 0)
            {
                foreach (DataRowView drv in dvSpec)
                {
                    DataRow dr = drv.Row;
                    MyDataTable2.Rows.Remove(dr);
                }
            }

            // The second table is copied out in IDSORT order.
            DataTable dt2 = new DataTable(sTableName2);
            DataView dv2 = new DataView(MyDataTable2);
            //Sort by IDSORT
            dv2.Sort = "IDSORT";
            dt2 = dv2.ToTable();
            //SG localization for extra columns
            if (itemPayhis.IsSplitDescReq && itemPayhis.Printby.Trim() == "E")
            {
                dt.Columns.Add("COSTCENTER DESC", typeof(string));
                dt.Columns["COSTCENTER DESC"].SetOrdinal(dt.Columns["COSTCENTER"].Ordinal + 1);
                dt.Columns.Add("DEPARTMENT DESC", typeof(string));
                dt.Columns["DEPARTMENT DESC"].SetOrdinal(dt.Columns["DEPARTMENT"].Ordinal + 1);
            }

            // DataSet.Tables.Add throws when a table with the same name is already present, so the
            // caller's two names must not already exist in the dataset.
            DbConn.dbDataSet.Tables.Add(dt);
            DbConn.dbDataSet.Tables.Add(dt2);

            //fill all the descriptions+codes in the end

            string sDesc = "";
            // GET DEPARTMENT DESCRIPTION
            bool bDescSuccess = clsCompanyname.OpenDescriptionByCodeTable(ref DbConn, false, "DEP", "DEPTEMP");
            // A failed description load only records ErrMsg and processing goes on. The views
            // below expect DEPTEMP, CSTTEMP, CATTEMP, OCUTEMP and COMTEMP to be present.
            if (!bDescSuccess) ErrMsg = DbConn.ErrMsg;
            //GET COSTCENTER DESCRIPTION
            bDescSuccess = clsCompanyname.OpenDescriptionByCodeTable(ref DbConn, false, "CST", "CSTTEMP");
            if (!bDescSuccess) ErrMsg = DbConn.ErrMsg;
            //GET CATEGORY DESCRIPTION
            bDescSuccess = clsCompanyname.OpenDescriptionByCodeTable(ref DbConn, false, "CAT", "CATTEMP");
            if (!bDescSuccess) ErrMsg = DbConn.ErrMsg;
            //GET OCCUPATION DESCRIPTION
            bDescSuccess = clsCompanyname.OpenDescriptionByCodeTable(ref DbConn, false, "OCU", "OCUTEMP");
            if (!bDescSuccess) ErrMsg = DbConn.ErrMsg;
            //GET COMPANY
            bDescSuccess = clsCompanyname.OpenCompanyDetailTable(ref DbConn, false, "COMTEMP");
            if (!bDescSuccess) ErrMsg = DbConn.ErrMsg;

            {
                // Each view is re-filtered for every output row, and its first matching row
                // supplies the description. The category and occupation views are prepared but not
                // used in the loops below.
                DataView DepartmentDataView = DbConn.dbDataSet.Tables["DEPTEMP"].DefaultView;
                DepartmentDataView.Sort = "CODE";

                DataView CostcentreDataView = DbConn.dbDataSet.Tables["CSTTEMP"].DefaultView;
                CostcentreDataView.Sort = "CODE";

                DataView CategoryDataView = DbConn.dbDataSet.Tables["CATTEMP"].DefaultView;
                CategoryDataView.Sort = "CODE";

                DataView OccupationDataView = DbConn.dbDataSet.Tables["OCUTEMP"].DefaultView;
                OccupationDataView.Sort = "CODE";

                DataView CompanyDataView = DbConn.dbDataSet.Tables["COMTEMP"].DefaultView;
                CompanyDataView.Sort = "CompanyCode";

                foreach (System.Data.DataRow dr2 in dt.Rows)
                {
                    // With split descriptions in employee mode, only the separate description
                    // column is filled and the code stays unchanged. Otherwise the code and
                    // description go into their own columns, and the main column becomes
                    // code(description). For example, D01 with Finance becomes D01(Finance).
                    DepartmentDataView.RowFilter = "CODE='" + dr2["DEPARTMENT"].ToString().Trim() + "'";
                    if (DepartmentDataView.Count > 0)
                    {
                        sDesc = DepartmentDataView[0]["DESC"].ToString();
                        if (sDesc != "")
                        {
                            if (itemPayhis.IsSplitDescReq && itemPayhis.Printby.Trim() == "E")
                                dr2["DEPARTMENT DESC"] = sDesc;
                            else
                            {
                                dr2["DEPARTMENTCODE"] = dr2["DEPARTMENT"].ToString().Trim();
                                dr2["DEPARTMENTDESC"] = sDesc;
                                dr2["DEPARTMENT"] = dr2["DEPARTMENT"].ToString().Trim() + "(" + sDesc + ")";
                            }
                        }
                    }
                    CostcentreDataView.RowFilter = "CODE='" + dr2["COSTCENTER"].ToString().Trim() + "'";
                    if (CostcentreDataView.Count > 0)
                    {
                        sDesc = CostcentreDataView[0]["DESC"].ToString();
                        if (sDesc != "")
                        {
                            if (itemPayhis.IsSplitDescReq && itemPayhis.Printby.Trim() == "E")
                                dr2["COSTCENTER DESC"] = sDesc;
                            else
                            {
                                dr2["COSTCENTERCODE"] = dr2["COSTCENTER"].ToString().Trim();
                                dr2["COSTCENTERDESC"] = sDesc;
                                dr2["COSTCENTER"] = dr2["COSTCENTER"].ToString().Trim() + "(" + sDesc + ")";
                            }
                        }
                    }

                    // Company names are always combined in the code(name) form. A company whose
                    // name is empty is left unchanged.
                    CompanyDataView.RowFilter = "CompanyCode='" + dr2["COMPANY"].ToString().Trim() + "'";
                    if (CompanyDataView.Count > 0)
                    {
                        sDesc = CompanyDataView[0]["CompanyName"].ToString();
                        if (sDesc != "")
                        {
                            dr2["COMPANYCODE"] = dr2["COMPANY"].ToString().Trim();
                            dr2["COMPANYDESC"] = sDesc;
                            dr2["COMPANY"] = dr2["COMPANY"].ToString().Trim() + "(" + sDesc + ")";
                        }
                    }
                }

                // The second output table always uses the combined form for all three columns.
                foreach (System.Data.DataRow dr2 in dt2.Rows)
                {
                    DepartmentDataView.RowFilter = "CODE='" + dr2["DEPARTMENT"].ToString().Trim() + "'";
                    if (DepartmentDataView.Count > 0)
                    {
                        sDesc = DepartmentDataView[0]["DESC"].ToString();
                        if (sDesc != "")
                        {
                            dr2["DEPARTMENTCODE"] = dr2["DEPARTMENT"].ToString().Trim();
                            dr2["DEPARTMENTDESC"] = sDesc;
                            dr2["DEPARTMENT"] = dr2["DEPARTMENT"].ToString().Trim() + "(" + sDesc + ")";
                        }
                    }
                    CostcentreDataView.RowFilter = "CODE='" + dr2["COSTCENTER"].ToString().Trim() + "'";
                    if (CostcentreDataView.Count > 0)
                    {
                        sDesc = CostcentreDataView[0]["DESC"].ToString();
                        if (sDesc != "")
                        {
                            dr2["COSTCENTERCODE"] = dr2["COSTCENTER"].ToString().Trim();
                            dr2["COSTCENTERDESC"] = sDesc;
                            dr2["COSTCENTER"] = dr2["COSTCENTER"].ToString().Trim() + "(" + sDesc + ")";
                        }
                    }

                    CompanyDataView.RowFilter = "CompanyCode='" + dr2["COMPANY"].ToString().Trim() + "'";
                    if (CompanyDataView.Count > 0)
                    {
                        sDesc = CompanyDataView[0]["CompanyName"].ToString();
                        if (sDesc != "")
                        {
                            dr2["COMPANYCODE"] = dr2["COMPANY"].ToString().Trim();
                            dr2["COMPANYDESC"] = sDesc;
                            dr2["COMPANY"] = dr2["COMPANY"].ToString().Trim() + "(" + sDesc + ")";
                        }
                    }
                }
            }
            // This is the result of the CPF wage query load. The description loads do not affect
            // it.
            return bSuccess;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// A'B becomes A''B. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on the ',' separator, escapes each item and joins them again with the same
        /// separator, so the separators themselves stay intact. For example, X','Y'Z becomes
        /// X','Y''Z. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlList(string value)
        {
            return value == null ? null : string.Join("','", value.Split(new[] { "','" }, StringSplitOptions.None).Select(EscapeSqlValue));
        }
    }
}
