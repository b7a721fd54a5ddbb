/*
 * Builds a per-employee payroll comparison between two periods. One query per period unions three
 * YTDEMPL wage totals (CPF ordinary, CPF additional and additional earned wages) with summed
 * P_HTRX transaction amounts, and joins the result to EMPLOYEE for name, department and
 * occupation. The two results are loaded as TempTable1 and TempTable2 of DbConn.dbDataSet. Two
 * loops then merge them into one DataTable keyed on employee, pay code and description: the first
 * loop fills AMOUNT1 and the second fills AMOUNT2, while sort counters shared by both loops place
 * each row in a numbered INTSORT band. A final pass zero-fills blanks, computes VARIANCES, sorts
 * by INTSORT, drops rows that are zero in both periods and adds the result to the same DataSet
 * under the caller's table name.
 */
using System;
using Lorrerex.DbUtil;
using System.Data;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.Class;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// itemPayhis supplies the first period's PeriodFrom, EmpNoFrom and Company, and also the
        /// Cycle list used by both queries. itemPayhis2 supplies only the second period's
        /// PeriodFrom and EmpNoFrom. bWithTrans is passed through to both table loads. On success
        /// the method returns DbConn.dbDataSet, which then holds TempTable1, TempTable2 and a table
        /// named sTableName. If either query fails, it returns null and ErrMsg holds the
        /// connection's message.
        /// </summary>
        public DataSet OpenTrxTableByEmpNO_Thet(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, PayhisProfileItem itemPayhis2, string sTableName)
        {
            // Both settings come from the EPayrollToken stored in the ASP.NET session. The call
            // therefore needs a live HttpContext whose session holds that token; otherwise the
            // property read throws a NullReferenceException before any SQL is built.
            string sIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // WQUERY is appended verbatim after "EMP_NO<>''" inside the exclusion subqueries. It
            // must therefore be empty or start with a logical connector such as AND for the
            // subquery to parse.
            string WQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // This is the first-period query. Each YTDEMPL branch yields one row per employee with
            // a fixed PAYCODE, a null AMT_ER and empty TRIAL_RUN and TRANSTYPE, so it lines up
            // column by column with the P_HTRX branch. The period value has its single quotes
            // doubled before it is embedded. Under SQL Server's default concatenation rule, a
            // department or occupation code with no matching CODE row makes the whole '+'
            // expression NULL, which the loops later read as an empty string.
            string sSql = @"select YTDEMPL.*, RTRIM(E.EMP_NAME) EMP_NAME,
RTRIM(E.DEPARTMENT_CODE) + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='DEP' AND Code=E.DEPARTMENT_CODE) + ')' DEPARTMENT,
RTRIM(E.OCCUPATION_CODE) + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND Code=E.OCCUPATION_CODE) + ')' OCCUPATION
from(
select EMP_CODE as EMPCODE,'CPFOWage' as PAYCODE, ISNULL(SUM(" + BO.Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + "),0) AMT_EE,null AMT_ER,'' TRIAL_RUN,'' TRANSTYPE from YTDEMPL " +
" where PERIOD = '" + (itemPayhis.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') ";
            // With "Y", the branch keeps only YTDEMPL rows whose EMP_CODE is blank.
            if (sIsWageHIde == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            // With "Q", employees returned by the EMPLOYEE subquery, narrowed by WQUERY, are
            // removed from this branch.
            if (sIsWageHIde == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            // "N", like any other value, adds no condition, so every employee in the period and
            // cycles is kept.
            if (sIsWageHIde == "N")
            {
            }
            // EmpNoFrom is read as one or more codes separated by quote-comma-quote, for example
            // E01','E02, which becomes IN ('E01','E02'). A null EmpNoFrom also passes this test,
            // because null differs from "". EscapeListValues then returns "", giving IN (''),
            // which matches only blank codes.
            if (itemPayhis.EmpNoFrom != "") sSql = sSql + " and EMP_CODE  in ('" + EscapeListValues(itemPayhis.EmpNoFrom) + "') ";
            // Grouping by employee collapses each YTDEMPL branch to one total per employee.
            // ISNULL(SUM(...),0) turns a group of all-null values into 0 rather than NULL.
            sSql += "GROUP BY EMP_CODE";
            // UNION removes exact duplicate rows across branches. Each YTDEMPL branch carries its
            // own fixed PAYCODE, so these branches cannot collide with one another.
            sSql = sSql + " union select EMP_CODE as EMPCODE,'CPFAWage' as PAYCODE, ISNULL(SUM(" + BO.Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + "),0) AMT_EE,null AMT_ER,'' TRIAL_RUN,'' TRANSTYPE from YTDEMPL " +
                        " where PERIOD = '" + (itemPayhis.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') ";
            if (sIsWageHIde == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            if (sIsWageHIde == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (sIsWageHIde == "N")
            {
            }
            if (itemPayhis.EmpNoFrom != "") sSql = sSql + " and EMP_CODE  in ('" + EscapeListValues(itemPayhis.EmpNoFrom) + "') ";
            sSql += "GROUP BY EMP_CODE";
            // The additional-earned-wage figure is summed from ACTUAL_AW_PAID under the same
            // period, cycle, visibility and employee filters as the two branches above.
            sSql = sSql + " union select EMP_CODE as EMPCODE,'AdditionEWage' as PAYCODE,ISNULL(SUM(" + BO.Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ),0) AMT_EE,null AMT_ER,'' TRIAL_RUN, '' TRANSTYPE from YTDEMPL " +
                        " where PERIOD = '" + (itemPayhis.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') ";
            if (sIsWageHIde == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            if (sIsWageHIde == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (sIsWageHIde == "N")
            {
            }
            if (itemPayhis.EmpNoFrom != "") sSql = sSql + " and EMP_CODE  in ('" + EscapeListValues(itemPayhis.EmpNoFrom) + "') ";
            sSql += "GROUP BY EMP_CODE";
            // The P_HTRX branch carries real pay codes and both employee and employer amounts. The
            // column is EMPCODE here, not EMP_CODE, which is why the filters below name
            // P_HTRX.EMPCODE.
            sSql = sSql + " union select EMPCODE, PAYCODE,ISNULL(SUM(" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + "),0) AMT_EE, ISNULL(SUM(" + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + "),0) AMT_ER, TRIAL_RUN, TRANSTYPE FROM P_HTRX " +
                          " where PERIOD = '" + (itemPayhis.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') ";
            if (sIsWageHIde == "Y")
            {
                // This is the same "Y" rule as in the YTDEMPL branches, applied to P_HTRX's
                // EMPCODE column.
                sSql += " and P_HTRX.EMPCODE='' ";
            }
            if (sIsWageHIde == "Q")
            {
                sSql += " and P_HTRX.EMPCODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (sIsWageHIde == "N")
            {
            }
            if (itemPayhis.EmpNoFrom != "") sSql = sSql + " and EMPCODE  in ('" + EscapeListValues(itemPayhis.EmpNoFrom) + "') ";
            // TRIAL_RUN and TRANSTYPE are part of the grouping. One pay code can therefore come
            // back as several rows, for example once per transaction type, and the merge loop
            // below adds them into a single row.
            sSql += "GROUP BY EMPCODE, PAYCODE, TRIAL_RUN, TRANSTYPE";
            // The outer select LEFT JOINs EMPLOYEE, so amounts for codes missing from EMPLOYEE
            // still come through, with an empty name. It drops the listed pay codes and any group
            // whose TRIAL_RUN is 'T'. The ordering sets the row order the first loop sees.
            sSql += @")YTDEMPL 
LEFT JOIN EMPLOYEE E ON YTDEMPL.EMPCODE=E.EMP_NO
WHERE YTDEMPL.PAYCODE NOT IN ('NVC','FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL','TOTAL_GROSS_WAGE')
AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)
order by EMPCODE, TRANSTYPE, PAYCODE";
            // MultiCurrencyHelper.OpenTable is expected to load the result into DbConn.dbDataSet
            // under "TempTable1", because the merge loop reads that exact name. On failure nothing
            // else is built.
            bool bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "TempTable1");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            // The second-period query has the same shape but uses itemPayhis2's PeriodFrom and
            // EmpNoFrom. Every branch still filters on itemPayhis.Cycle, so both periods are
            // compared over the same cycle list. Its outer filter also excludes RESTAMT.
            sSql = @"select YTDEMPL.*, RTRIM(E.EMP_NAME) EMP_NAME,
RTRIM(E.DEPARTMENT_CODE) + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='DEP' AND Code=E.DEPARTMENT_CODE) + ')' DEPARTMENT,
RTRIM(E.OCCUPATION_CODE) + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND Code=E.OCCUPATION_CODE) + ')' OCCUPATION
from(
select EMP_CODE as EMPCODE,'CPFOWage' as PAYCODE,ISNULL(SUM(" + BO.Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + "),0) AMT_EE,null AMT_ER, '' TRIAL_RUN,'' TRANSTYPE from YTDEMPL " +
                     " where PERIOD = '" + (itemPayhis2.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') ";
            if (sIsWageHIde == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            if (sIsWageHIde == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (sIsWageHIde == "N")
            {
            }
            if (itemPayhis2.EmpNoFrom != "") sSql = sSql + " and EMP_CODE  in ('" + EscapeListValues(itemPayhis2.EmpNoFrom) + "') ";
            sSql += "GROUP BY EMP_CODE";
            sSql = sSql + " union select EMP_CODE as EMPCODE,'CPFAWage' as PAYCODE,ISNULL(SUM(" + BO.Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + "),0) AMT_EE,null AMT_ER, '' TRIAL_RUN,'' TRANSTYPE from YTDEMPL " +
                        " where PERIOD = '" + (itemPayhis2.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') ";
            if (sIsWageHIde == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            if (sIsWageHIde == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (sIsWageHIde == "N")
            {
            }
            // Unlike the first query, this fragment has no leading or trailing space. The SQL
            // still parses because it starts after "') " and ends with "')", which the following
            // GROUP BY can follow directly.
            if (itemPayhis2.EmpNoFrom != "") sSql = sSql + "and EMP_CODE IN ('" + EscapeListValues(itemPayhis2.EmpNoFrom) + "')";
            sSql += "GROUP BY EMP_CODE";
            sSql = sSql + " union select EMP_CODE as EMPCODE,'AdditionEWage' as PAYCODE,ISNULL(SUM(" + BO.Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + "),0) AMT_EE,null AMT_ER, '' TRIAL_RUN,'' TRANSTYPE from YTDEMPL " +
                        " where PERIOD = '" + (itemPayhis2.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') ";
            if (sIsWageHIde == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            if (sIsWageHIde == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (sIsWageHIde == "N")
            {
            }
            if (itemPayhis2.EmpNoFrom != "") sSql = sSql + "and EMP_CODE IN ('" + EscapeListValues(itemPayhis2.EmpNoFrom) + "')";
            sSql += "GROUP BY EMP_CODE";
            // This P_HTRX branch sums without ISNULL, so an all-null group returns NULL. The loop
            // reads that as an empty string and then 0. Trial-run rows are removed here before
            // grouping as well as in the outer filter.
            sSql = sSql + " union select EMPCODE, PAYCODE, SUM(" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AMT_EE, SUM(" + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ") AMT_ER, TRIAL_RUN, TRANSTYPE FROM P_HTRX " +
                          " where PERIOD = '" + (itemPayhis2.PeriodFrom + "").Replace("'", "''") + "' and Cycle IN ('" + EscapeListValues(itemPayhis.Cycle) + "') " + " and ISNULL(TRIAL_RUN,'') <> 'T'";
            if (sIsWageHIde == "Y")
            {
                sSql += " and P_HTRX.EMPCODE='' ";
            }
            if (sIsWageHIde == "Q")
            {
                sSql += " and P_HTRX.EMPCODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (sIsWageHIde == "N")
            {
            }
            if (itemPayhis2.EmpNoFrom != "") sSql = sSql + "and EMPCODE IN ('" + EscapeListValues(itemPayhis2.EmpNoFrom) + "')";
            // As in the first query, grouping by TRIAL_RUN and TRANSTYPE can return several rows
            // per pay code for the same employee.
            sSql += " Group by EMPCODE,PAYCODE,TRIAL_RUN, TRANSTYPE ";
            sSql += @")YTDEMPL
LEFT JOIN EMPLOYEE E ON YTDEMPL.EMPCODE=E.EMP_NO
WHERE YTDEMPL.PAYCODE NOT IN ('NVC','FIXED_SDF', 'FIXED_CPF_EE','RESTAMT','FIXED_CPF_ER', 'FIXED_FWL','TOTAL_GROSS_WAGE')
AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)
order by EMPCODE, TRANSTYPE, PAYCODE";

            // The second result must land under "TempTable2" for the second merge loop. A failure
            // here returns null even though TempTable1 is already loaded in the DataSet.
            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "TempTable2");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }

            // The MVC setting is read from PAYPARA1 for the profile linked to itemPayhis.Company,
            // with the company value's quotes doubled.
            sSql = "SELECT MVC FROM PAYPARA1\r\n";
            sSql += "WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + (itemPayhis.Company + "").Replace("'", "''") + "')";

            string strMVC = string.Empty;
            // strMVC is used only inside the BASICNVC test of the two skip lists below.
            bResult = DbConn.ExecuteScalar(sSql, false, ref strMVC);
            //setting the group order..
            int iWages = 100;
            // Each counter is the next INTSORT value for its group, and the groups sit 100 apart
            // so rows sort by group. For example, the first OVERTIME row gets 400 and the next
            // gets 401. The counters are shared by both loops, so a second-period row that creates
            // a new row continues numbering after the first-period rows of its group.
            int iNPL = 200;
            int iAbsent = 300;
            int iOver = 400;
            int iShift = 500;
            int iRest = 600;
            int iAllow = 700;
            int iOther = 900;
            int iGross = 1100;
            int iNwage = 1120;
            int iCPF = 1150;

            // These bands order the statutory lines after gross, nett and CPF wages: employee and
            // employer contributions, SOCSO, SDF, FWL, MSO and then the totals.
            int iCpfEE = 1160;
            int iCpfER = 1170;
            int iSOCSO = 1180;
            int iSDF = 1190;
            int iFWL = 1200;
            int iMSO = 1210;
            int iCPFTOT = 1220;

            // These bands hold SOCSO totals, the CPF ordinary and additional wage lines, and the
            // additional-earned-wage lines. Additional earned wages get 1280 in the first period
            // and 1290 when created by the second.
            int iSOCSOTOT = 1250;
            int iCPFOW = 1260;
            int iCPFAW = 1270;
            int iAWTotal = 1280;
            int iAWTotal2 = 1290;


            // These scratch values live across every iteration of both loops. nSortSeq, sPaycode
            // and sPaydesc keep their last value until reassigned, so each code path sets the ones
            // it writes into a row.
            string sPaycode = string.Empty;
            string sPaydesc = string.Empty;
            decimal decAmount1;
            decAmount1 = 0;
            decimal decAmount2;
            decAmount2 = 0;

            int nSortSeq = 0;
            // dt is the working table for the merge; the table that is returned is a sorted copy
            // made from it at the end.
            DataTable dt = new DataTable(sTableName);
            DataTable dt1 = null;
            dt.Clear();

            DataRow dr = null;
            // Both amount columns are created as double. Values assigned from decimal are
            // converted on assignment, and a column left unset reads back as DBNull, whose
            // ToString() is "".
            dt.Columns.Add("EMPNO", typeof(string));
            dt.Columns.Add("EMP_NAME", typeof(string));
            dt.Columns.Add("DEPARTMENT", typeof(string));
            dt.Columns.Add("OCCUPATION", typeof(string));
            dt.Columns.Add("PAYCODE", typeof(string));
            dt.Columns.Add("CODEDESCR", typeof(string));
            dt.Columns.Add("AMOUNT1", typeof(double));
            dt.Columns.Add("AMOUNT2", typeof(double));
            dt.Columns.Add("VARIANCES", typeof(double));
            dt.Columns.Add("INTSORT", typeof(int));

            // The key is employee, pay code and description. This lets CPFEMP, EPF EMP and SOCSO
            // EMP each hold two rows per employee, one "Employee ..." and one "Employer ...".
            // Because DataTable rejects a duplicate key on Rows.Add, every add below is preceded
            // by a Rows.Find on the same three values.
            DataColumn[] k = new DataColumn[3];
            k[0] = dt.Columns["EMPNO"];
            k[1] = dt.Columns["PAYCODE"];
            k[2] = dt.Columns["CODEDESCR"];
            dt.PrimaryKey = k;

            // This first-period pass creates rows or adds into AMOUNT1. Every row it creates sets
            // AMOUNT1, and none sets AMOUNT2.
            if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
            {
                for (int j = 0; j < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; j++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["TempTable1"].Rows[j];
                    string strEmpno = dr1["EMPCODE"].ToString().Trim();
                    string strEmpName = dr1["EMP_NAME"].ToString();
                    string strEmpDept = dr1["DEPARTMENT"].ToString();
                    string strEmpOccp = dr1["OCCUPATION"].ToString();
                    string strPayCode = dr1["PAYCODE"].ToString().Trim();
                    // A NULL amount comes back as DBNull, whose ToString() is "", so it is taken
                    // as 0. This covers the null AMT_ER of every YTDEMPL branch.
                    decimal decAmt_EE = dr1["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dr1["AMT_EE"].ToString().Trim());
                    decimal decAmt_ER = dr1["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(dr1["AMT_ER"].ToString().Trim());
                    string sTranType = dr1["TRANSTYPE"].ToString().Trim();
                    // Rows with any of these raw pay codes are skipped entirely, so they create no
                    // row and add to none. The test is made on the code as stored, before GetDesc
                    // maps it.
                    if (!(strPayCode == "VOLCPF" || strPayCode == "HOURLY_RATE" || strPayCode == "NPL_AMT" || strPayCode == "ABSENT_AMT" || strPayCode == "BASICNVC" || strPayCode == "TOTAL_ALLOWANCE" || strPayCode == "TOTAL_DEDUCTION" || strPayCode == "LATENESS_AMT" || strPayCode == "ANLV_YTD" || strPayCode == "TOTAL_NPL" ||
                       strPayCode == "DAILY_RATE" || strPayCode == "OTAMT" || strPayCode == "BANKAMT" || strPayCode == "CASHAMT" || strPayCode == "CHEQAMT" || (strPayCode == "BASICNVC" && (!String.IsNullOrEmpty(strMVC) || strMVC != "0")) || strPayCode == "TAX_WAGE_NORMAL" || strPayCode == "TOTAL_SOCSO_WAGE" || strPayCode == "TOTAL_TAX_WAGE"))
                    {

                        // The transaction type picks the default INTSORT band and advances that
                        // band's counter. WAGES reads iWages without advancing it; the BASIC case
                        // below advances it instead.
                        switch (sTranType)
                        {
                            case "WAGES":
                                nSortSeq = iWages;
                                break;
                            case "NPL_DAY":
                            case "NPL_HOUR":
                                nSortSeq = iNPL;
                                iNPL++;
                                break;
                            case "ABSENT":
                                nSortSeq = iAbsent;
                                iAbsent++;
                                break;
                            case "OVERTIME":
                                nSortSeq = iOver;
                                iOver++;
                                break;
                            case "SHIFT":
                                nSortSeq = iShift;
                                iShift++;
                                break;
                            case "RESTDAY":
                                nSortSeq = iRest;
                                iRest++;
                                break;
                            case "ALLOW":
                                nSortSeq = iAllow;
                                iAllow++;
                                break;
                            // The YTDEMPL wage lines arrive with TRANSTYPE '' and land here first.
                            // For example, the first CPFOWage row takes 900 and advances iOther to
                            // 901, then the branch below replaces its sort value with iCPFOW.
                            default:
                                nSortSeq = iOther;
                                iOther++;
                                break;

                        }
                        // GetDesc's result becomes the working pay code. The description chain
                        // below compares against it, and it is stored as PAYCODE in the key.
                        strPayCode = GetDesc(dr1["PAYCODE"].ToString().Trim());
                        // For known codes this chain sets the description and moves the row into
                        // its dedicated band, overriding the switch result. Any other code uses
                        // its own text as the description and keeps the switch's band.
                        if (strPayCode == "BASIC")
                        {
                            sPaydesc = "Basic Salary";
                            nSortSeq = iWages;
                            iWages++;
                        }
                        else if (strPayCode == "NETT WAGE")
                        {
                            sPaydesc = "Nett Wage";
                            nSortSeq = iNwage;
                            iNwage++;
                        }
                        else if (strPayCode == "GROSS WAGE")
                        {
                            sPaydesc = "Gross Salary";
                            nSortSeq = iGross;
                            iGross++;
                        }
                        else if (strPayCode == "CPF WAGE")
                        {
                            // For INDONESIA the CPF wage line is labelled taxable income; for
                            // every other country it is labelled CPF wages.
                            sPaydesc = EPayrollSession.Country== "INDONESIA" ? "Taxable Income" : "CPF Wages";
                            nSortSeq = iCPF;
                            iCPF++;
                        }
                        else if (strPayCode == "EPF WAGE")
                        {
                            sPaydesc = "EPF Wages";
                            nSortSeq = iCPF;
                            iCPF++;
                        }
                        else if (strPayCode == "CPFOWage")
                        {
                            // The three YTDEMPL wage lines get their own bands here. Their rows
                            // are only created further down, and only for countries other than
                            // INDONESIA and MALAYSIA.
                            sPaydesc = "CPF Ordinary Wages";
                            nSortSeq = iCPFOW;
                            iCPFOW++;
                        }
                        else if (strPayCode == "CPFAWage")
                        {
                            sPaydesc = "CPF Additinal Wages";
                            nSortSeq = iCPFAW;
                            iCPFAW++;
                        }

                        else if (strPayCode == "AdditionEWage")
                        {
                            sPaydesc = "Additional Earned Wages";
                            nSortSeq = iAWTotal;
                            iAWTotal++;
                        }
                        else if (strPayCode == "TOTAL CPF")
                        {
                            sPaydesc = "Total CPF";
                            nSortSeq = iCPFTOT;
                            iCPFTOT++;
                        }
                        else if (strPayCode == "TOTAL EPF")
                        {
                            sPaydesc = "Total EPF";
                            nSortSeq = iCPFTOT;
                            iCPFTOT++;
                        }
                        else if (strPayCode == "SDF")
                        {
                            // The SDF description depends on the country: INDONESIA and MALAYSIA
                            // each get their own label, and every other country keeps "SDF".
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Jaminam Kesihatan JST" : EPayrollSession.Country == "MALAYSIA" ? "HRD" : "SDF";
                            nSortSeq = iSDF;
                            iSDF++;
                        }
                        else if (strPayCode == "FWL")
                        {
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Function" : "FWL";
                            nSortSeq = iFWL;
                            iFWL++;
                        }
                        else if (strPayCode == "CPFEMP")
                        {
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                            nSortSeq = iCpfEE;
                            iCpfEE++;
                        }
                        else if (strPayCode == "CPFEMPER")
                        {
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                            nSortSeq = iCpfER;
                            iCpfER++;
                        }
                        else if (strPayCode == "JPK")
                        {
                            // These four codes get fixed descriptions but keep the band chosen by
                            // the transaction-type switch.
                            sPaydesc = "Iuran Kesehatan";
                        }
                        else if (strPayCode == "JKK")
                        {
                            sPaydesc = "Jaminan Kecelakaan Kerja";
                        }
                        else if (strPayCode == "JKM")
                        {
                            sPaydesc = "Jaminan Kematian";
                        }
                        else if (strPayCode == "JHT")
                        {
                            sPaydesc = "JHT";
                        }
                        else
                            sPaydesc = strPayCode;

                        // CPFEMP and EPF EMP skip this block and are handled by the paired
                        // employee and employer blocks further down.
                        if (strPayCode != "CPFEMP" && strPayCode != "EPF EMP")
                        {
                            // A row already exists for this employee, code and description. The
                            // amount is added into it and the loop moves on, so none of the
                            // creation blocks below run for this source row.
                            if (dt.Rows.Find(new object[] { strEmpno, strPayCode, sPaydesc }) is DataRow Empl)
                            {
                                // SDF and HRD accumulate the employer amount; every other code
                                // accumulates the employee amount.
                                if (strPayCode != "SDF" && strPayCode != "HRD")
                                {
                                    Empl["AMOUNT1"] = decimal.Parse(Empl["AMOUNT1"].ToString()) + decAmt_EE;
                                    continue;
                                }
                                if (strPayCode == "SDF" || strPayCode == "HRD")
                                {
                                    Empl["AMOUNT1"] = decimal.Parse(Empl["AMOUNT1"].ToString()) + decAmt_ER;
                                    continue;
                                }
                            }
                            else
                            {
                                // Ordinary codes create a row only when the employee amount is
                                // nonzero. Codes with special handling are excluded here because
                                // the blocks that follow create their rows.
                                if (strPayCode != "SDF" && strPayCode != "HRD" && strPayCode != "CPFEMP" && strPayCode != "EPF EMP"
                                    && strPayCode != "TOTAL CPF" && strPayCode != "TOTAL EPF" && strPayCode != "TOTAL SOCSO WAGE" && strPayCode != "FWL" && strPayCode != "MSO"
                                    && decAmt_EE != 0M && strPayCode != "CPFOWage" && strPayCode != "CPFAWage" && strPayCode != "AdditionEWage")
                                {
                                    // BASIC advances iWages again after the chain above has
                                    // already advanced it, so the next BASIC row sorts one step
                                    // further on.
                                    if (strPayCode == "BASIC")
                                    {
                                        sPaycode = "BASIC";
                                        decAmount1 = decAmt_EE;
                                        iWages++;
                                    }
                                    else if (strPayCode == "GROSS WAGE")
                                    {
                                        sPaycode = "GROSS WAGE";
                                        decAmount1 = decAmt_EE;
                                    }
                                    else if (strPayCode == "CPF WAGE" || strPayCode == "EPF WAGE")
                                    {
                                        sPaycode = strPayCode;
                                        decAmount1 = decAmt_EE;
                                    }
                                    else
                                    {
                                        // For any other code, the description is the code with
                                        // underscores turned into spaces, for example ABC_DEF
                                        // becomes ABC DEF. The Find above used the unconverted
                                        // text, so a later row for the same code matches only if
                                        // the code has no underscore.
                                        sPaycode = strPayCode;
                                        sPaydesc = strPayCode.Replace("_", " ");
                                        decAmount1 = decAmt_EE;
                                    }
                                    // The new row takes the first-period amount in AMOUNT1 and
                                    // leaves AMOUNT2 unset until the second loop or the final pass
                                    // fills it.
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT1"] = decAmount1;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // SDF and HRD rows are created from the employer amount and only
                                // when it is nonzero. The description and band come from the chain
                                // above.
                                if ((strPayCode == "SDF" || strPayCode == "HRD") && decAmt_ER != 0M)
                                {
                                    sPaycode = strPayCode;
                                    decAmount1 = decAmt_ER;
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT1"] = decAmount1;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // MSO rows are created only when the employee amount is nonzero.
                                // The description is TALMS when Customize_Company equals "STE" and
                                // MSO otherwise. This loop does not move MSO into the iMSO band.
                                if (strPayCode == "MSO" && decAmt_EE != 0M)
                                {
                                    sPaycode = "MSO";
                                    if (EPayrollSession.Customize_Company == "STE")
                                        sPaydesc = "TALMS";
                                    else
                                        sPaydesc = "MSO";
                                    decAmount1 = decAmt_EE;
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT1"] = decAmount1;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // FWL is created from the employee amount, with the
                                // country-dependent description, and only when that amount is
                                // nonzero.
                                if (strPayCode == "FWL" && decAmt_EE != 0M)
                                {
                                    sPaycode = "FWL";
                                    sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Function" : "FWL";
                                    decAmount1 = decAmt_EE;
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT1"] = decAmount1;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // The CPF ordinary, additional and additional-earned wage lines
                                // are shown only when the session country is neither INDONESIA nor
                                // MALAYSIA.
                                if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                                {
                                    if (strPayCode == "CPFOWage" && decAmt_EE != 0M)
                                    {
                                        sPaycode = "CPFOWage";
                                        sPaydesc = "CPF Ordinary Wages";
                                        decAmount1 = decAmt_EE;
                                        dr = null;
                                        dr = dt.NewRow();
                                        dr["EMPNO"] = strEmpno;
                                        dr["EMP_NAME"] = strEmpName;
                                        dr["DEPARTMENT"] = strEmpDept;
                                        dr["OCCUPATION"] = strEmpOccp;
                                        dr["PAYCODE"] = sPaycode;
                                        dr["CODEDESCR"] = sPaydesc;
                                        dr["AMOUNT1"] = decAmount1;
                                        dr["INTSORT"] = nSortSeq;
                                        dt.Rows.Add(dr);
                                    }
                                    if (strPayCode == "CPFAWage" && decAmt_EE != 0M)
                                    {
                                        sPaycode = "CPFAWage";
                                        sPaydesc = "CPF Additinal Wages";
                                        decAmount1 = decAmt_EE;
                                        dr = null;
                                        dr = dt.NewRow();
                                        dr["EMPNO"] = strEmpno;
                                        dr["EMP_NAME"] = strEmpName;
                                        dr["DEPARTMENT"] = strEmpDept;
                                        dr["OCCUPATION"] = strEmpOccp;
                                        dr["PAYCODE"] = sPaycode;
                                        dr["CODEDESCR"] = sPaydesc;
                                        dr["AMOUNT1"] = decAmount1;
                                        dr["INTSORT"] = nSortSeq;
                                        dt.Rows.Add(dr);
                                    }
                                    if (strPayCode == "AdditionEWage" && decAmt_EE != 0M)
                                    {
                                        sPaycode = "AdditionEWage";
                                        sPaydesc = "Additional Earned Wages";
                                        decAmount1 = decAmt_EE;
                                        dr = null;
                                        dr = dt.NewRow();
                                        dr["EMPNO"] = strEmpno;
                                        dr["EMP_NAME"] = strEmpName;
                                        dr["DEPARTMENT"] = strEmpDept;
                                        dr["OCCUPATION"] = strEmpOccp;
                                        dr["PAYCODE"] = sPaycode;
                                        dr["CODEDESCR"] = sPaydesc;
                                        dr["AMOUNT1"] = decAmount1;
                                        dr["INTSORT"] = nSortSeq;
                                        dt.Rows.Add(dr);
                                    }
                                }
                                // CPF or EPF totals are created for every country except
                                // INDONESIA, and only when the employee amount is nonzero.
                                if ((strPayCode == "TOTAL CPF" || strPayCode == "TOTAL EPF") && EPayrollSession.Country != "INDONESIA" && decAmt_EE != 0M)
                                {
                                    sPaycode = strPayCode;
                                    decAmount1 = decAmt_EE;
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT1"] = decAmount1;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }

                                // The total SOCSO wage line is relabelled "Total SOCSO" and
                                // created only when its employee amount is nonzero.
                                if (strPayCode == "TOTAL SOCSO WAGE" && decAmt_EE != 0M)
                                {
                                    sPaycode = strPayCode;
                                    sPaydesc = "Total SOCSO";
                                    decAmount1 = decAmt_EE;
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT1"] = decAmount1;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                            }
                        }
                        // One CPFEMP source row yields two report rows, the employee share from
                        // AMT_EE and the employer share from AMT_ER. Both are stored under PAYCODE
                        // CPFEMP and told apart by description. In this loop both rows are created
                        // even when their amounts are zero; the final filter removes such rows
                        // only if the other period is also zero.
                        if (strPayCode == "CPFEMP")
                        {
                            // The Find repeats the country-dependent employee label so that it
                            // matches the CODEDESCR written when the row was created.
                            if ((dt.Rows.Find(new object[] { strEmpno, strPayCode, EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF" }) is DataRow Empl))
                            {
                                Empl["AMOUNT1"] = decimal.Parse(Empl["AMOUNT1"].ToString()) + decAmt_EE;
                            }
                            else
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                dr["AMOUNT1"] = decAmt_EE;
                                dr["INTSORT"] = nSortSeq;
                                dt.Rows.Add(dr);
                            }
                            // A second CPFEMP source row for the same employee adds its employer
                            // amount into the existing Employer row rather than adding a duplicate
                            // key.
                            if ((dt.Rows.Find(new object[] { strEmpno, strPayCode, EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF" }) is DataRow Empl2))
                            {
                                Empl2["AMOUNT1"] = decimal.Parse(Empl2["AMOUNT1"].ToString()) + decAmt_ER;
                            }
                            else
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                dr["AMOUNT1"] = decAmt_ER;
                                dr["INTSORT"] = nSortSeq;
                                dt.Rows.Add(dr);
                            }
                        }
                        // EPF EMP is split the same way as CPFEMP, but with fixed Employee EPF and
                        // Employer EPF descriptions and the pay code kept as given.
                        if (strPayCode == "EPF EMP")
                        {
                            if ((dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employee EPF" }) is DataRow Empl))
                            {
                                Empl["AMOUNT1"] = decimal.Parse(Empl["AMOUNT1"].ToString()) + decAmt_EE;
                            }
                            else
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employee EPF";
                                dr["AMOUNT1"] = decAmt_EE;
                                dr["INTSORT"] = nSortSeq;
                                dt.Rows.Add(dr);
                            }
                            if ((dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employer EPF" }) is DataRow Empl2))
                            {
                                Empl2["AMOUNT1"] = decimal.Parse(Empl2["AMOUNT1"].ToString()) + decAmt_ER;
                            }
                            else
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employer EPF";
                                dr["AMOUNT1"] = decAmt_ER;
                                dr["INTSORT"] = nSortSeq;
                                dt.Rows.Add(dr);
                            }
                        }

                        // SOCSO EMP is split into Employee SOCSO and Employer SOCSO rows, each
                        // accumulated by key in AMOUNT1.
                        if (strPayCode == "SOCSO EMP")
                        {
                            if ((dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employee SOCSO" }) is DataRow Empl))
                            {
                                Empl["AMOUNT1"] = decimal.Parse(Empl["AMOUNT1"].ToString()) + decAmt_EE;
                            }
                            else
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employee SOCSO";
                                dr["AMOUNT1"] = decAmt_EE;
                                dr["INTSORT"] = nSortSeq;
                                dt.Rows.Add(dr);
                            }
                            if ((dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employer SOCSO" }) is DataRow Empl2))
                            {
                                Empl2["AMOUNT1"] = decimal.Parse(Empl2["AMOUNT1"].ToString()) + decAmt_ER;
                            }
                            else
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employer SOCSO";
                                dr["AMOUNT1"] = decAmt_ER;
                                dr["INTSORT"] = nSortSeq;
                                dt.Rows.Add(dr);
                            }
                        }
                    }
                }
            }
            //Second table
            if (DbConn.dbDataSet.Tables["TempTable2"].Rows.Count > 0)
            {
                // This second-period pass mirrors the first but writes AMOUNT2. Rows it creates
                // leave AMOUNT1 unset, and it also assigns bands in the creation blocks rather
                // than in the description chain.
                for (int j = 0; j < DbConn.dbDataSet.Tables["TempTable2"].Rows.Count; j++)
                {
                    DataRow dr2 = DbConn.dbDataSet.Tables["TempTable2"].Rows[j];
                    string strEmpno = dr2["EMPCODE"].ToString().Trim();
                    string strEmpName = dr2["EMP_NAME"].ToString();
                    string strEmpDept = dr2["DEPARTMENT"].ToString();
                    string strEmpOccp = dr2["OCCUPATION"].ToString();
                    string strPayCode = dr2["PAYCODE"].ToString().Trim();
                    // As in the first loop, a DBNull amount, including the un-ISNULLed P_HTRX sums
                    // of this query, is taken as 0.
                    decimal decAmt_EE = dr2["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dr2["AMT_EE"].ToString().Trim());
                    decimal decAmt_ER = dr2["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(dr2["AMT_ER"].ToString().Trim());
                    string sTranType = dr2["TRANSTYPE"].ToString().Trim();
                    // This skip list is identical to the first loop's, so a code excluded in one
                    // period is excluded in both.
                    if (!(strPayCode == "VOLCPF" || strPayCode == "HOURLY_RATE" || strPayCode == "NPL_AMT" || strPayCode == "ABSENT_AMT" || strPayCode == "BASICNVC" || strPayCode == "TOTAL_ALLOWANCE" || strPayCode == "TOTAL_DEDUCTION" || strPayCode == "LATENESS_AMT" || strPayCode == "ANLV_YTD"
                        || strPayCode == "TOTAL_NPL" || strPayCode == "DAILY_RATE" || strPayCode == "OTAMT" || strPayCode == "BANKAMT" || strPayCode == "CASHAMT" || strPayCode == "CHEQAMT" || (strPayCode == "BASICNVC" && (!String.IsNullOrEmpty(strMVC) || strMVC != "0")) || strPayCode == "TAX_WAGE_NORMAL" || strPayCode == "TOTAL_SOCSO_WAGE" || strPayCode == "TOTAL_TAX_WAGE"))
                    {
                        // Because the counters continue from the first loop, a TRANSTYPE row that
                        // is new in this period sorts after the first period's rows of the same
                        // band.
                        switch (sTranType)
                        {
                            case "WAGES":
                                nSortSeq = iWages;
                                break;
                            case "NPL_DAY":
                            case "NPL_HOUR":
                                nSortSeq = iNPL;
                                iNPL++;
                                break;
                            case "ABSENT":
                                nSortSeq = iAbsent;
                                iAbsent++;
                                break;
                            case "OVERTIME":
                                nSortSeq = iOver;
                                iOver++;
                                break;
                            case "SHIFT":
                                nSortSeq = iShift;
                                iShift++;
                                break;
                            case "RESTDAY":
                                nSortSeq = iRest;
                                iRest++;
                                break;
                            case "ALLOW":
                                nSortSeq = iAllow;
                                iAllow++;
                                break;
                            default:
                                nSortSeq = iOther;
                                iOther++;
                                break;

                        }
                        // The description chain below must produce the same descriptions as the
                        // first loop's chain, or a code present in both periods would miss its
                        // first-period row in the Find and be added as a separate row.
                        strPayCode = GetDesc(dr2["PAYCODE"].ToString().Trim());
                        // Unlike the first loop, this chain sets only descriptions. Bands for new
                        // rows are chosen in the creation blocks further down.
                        if (strPayCode == "BASIC")
                            sPaydesc = "Basic Salary";
                        else if (strPayCode == "GROSS WAGE")
                            sPaydesc = "Gross Salary";
                        else if (strPayCode == "CPF WAGE")
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Taxable Income" : "CPF Wages";
                        else if (strPayCode == "EPF WAGE")
                            sPaydesc = "EPF Wages";
                        else if (strPayCode == "CPFOWage")
                            sPaydesc = "CPF Ordinary Wages";
                        else if (strPayCode == "CPFAWage")
                            sPaydesc = "CPF Additinal Wages";
                        else if (strPayCode == "AdditionEWage")
                            sPaydesc = "Additional Earned Wages";
                        else if (strPayCode == "TOTAL CPF")
                            sPaydesc = "Total CPF";
                        else if (strPayCode == "TOTAL EPF")
                            sPaydesc = "Total EPF";
                        else if (strPayCode == "SDF")
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Jaminam Kesihatan JST" : EPayrollSession.Country == "MALAYSIA" ? "HRD" : "SDF";
                        else if (strPayCode == "FWL")
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Function" : "FWL";
                        else if (strPayCode == "CPFEMP")
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                        else if (strPayCode == "CPFEMPER")
                            sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                        else if (strPayCode == "JPK")
                        {
                            sPaydesc = "Iuran Kesehatan";
                        }
                        else if (strPayCode == "JKK")
                        {
                            sPaydesc = "Jaminan Kecelakaan Kerja";
                        }
                        else if (strPayCode == "JKM")
                        {
                            sPaydesc = "Jaminan Kematian";
                        }
                        else if (strPayCode == "JHT")
                        {
                            sPaydesc = "JHT";
                        }
                        else
                            sPaydesc = strPayCode;

                        // CPFEMP and EPF EMP skip this block and go to the paired blocks below,
                        // which only act when either amount is nonzero.
                        if (strPayCode != "CPFEMP" && strPayCode != "EPF EMP")
                        {
                            DataRow Empl;
                            // When the first period already has this key, the second-period amount
                            // is added into AMOUNT2. The first addition finds AMOUNT2 as DBNull,
                            // whose ToString() is "", so it assigns the amount instead of parsing.
                            if ((Empl = dt.Rows.Find(new object[] { strEmpno, strPayCode, sPaydesc })) != null)
                            {
                                // SDF and HRD add the employer amount; every other code adds the
                                // employee amount, matching the first loop's choice.
                                if (strPayCode == "SDF" || strPayCode == "HRD")
                                {
                                    if (Empl["AMOUNT2"].ToString() == "") Empl["AMOUNT2"] = decAmt_ER;
                                    else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_ER;
                                }

                                if (strPayCode != "SDF" && strPayCode != "HRD")
                                {
                                    if (Empl["AMOUNT2"].ToString().Trim() == "") Empl["AMOUNT2"] = decAmt_EE;
                                    else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_EE;
                                }
                            }
                            else
                            {
                                // As in the first loop, ordinary codes create a row only when the
                                // employee amount is nonzero, and the codes with their own blocks
                                // are excluded.
                                if (strPayCode != "SDF" && strPayCode != "HRD" && strPayCode != "CPFEMP" && strPayCode != "FWL" && strPayCode != "MSO"
                                    && strPayCode != "TOTAL CPF" && strPayCode != "TOTAL SOCSO WAGE"
                                    && strPayCode != "TOTAL EPF" && strPayCode != "CPFOWage" && strPayCode != "CPFAWage" && strPayCode != "AdditionEWage" && decAmt_EE != 0M)
                                {
                                    // BASIC and GROSS WAGE take their dedicated bands here and
                                    // advance them, since this loop's description chain did not.
                                    if (strPayCode == "BASIC")
                                    {
                                        sPaycode = "BASIC";
                                        sPaydesc = "Basic Salary";
                                        nSortSeq = iWages;
                                        decAmount2 = decAmt_EE;
                                        iWages++;
                                    }
                                    else if (strPayCode == "GROSS WAGE")
                                    {
                                        sPaycode = "GROSS WAGE";
                                        sPaydesc = "Gross Salary";
                                        nSortSeq = iGross;
                                        decAmount2 = decAmt_EE;
                                        iGross++;
                                    }
                                    else if (strPayCode == "CPF WAGE" || strPayCode == "EPF WAGE")
                                    {
                                        // CPF and EPF wages keep the description from the chain
                                        // and take the iCPF band.
                                        sPaycode = strPayCode;
                                        nSortSeq = iCPF;
                                        decAmount2 = decAmt_EE;
                                        iCPF++;
                                    }
                                    else
                                    {
                                        // Other codes use the transaction-type band from the
                                        // switch and the underscore-to-space description, as in
                                        // the first loop.
                                        sPaycode = strPayCode;
                                        sPaydesc = strPayCode.Replace("_", " ");
                                        decAmount2 = decAmt_EE;
                                    }
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT2"] = decAmount2;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // SDF and HRD rows new in this period take the iSDF band and the
                                // employer amount, and only when that amount is nonzero.
                                if ((strPayCode == "SDF" || strPayCode == "HRD") && decAmt_ER != 0M)
                                {
                                    sPaycode = strPayCode;
                                    nSortSeq = iSDF;
                                    decAmount2 = decAmt_ER;
                                    iSDF++;
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT2"] = decAmount2;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // MSO rows new in this period are placed in the iMSO band, with
                                // the same label rule as the first loop.
                                if (strPayCode == "MSO" && decAmt_EE != 0M)
                                {
                                    sPaycode = "MSO";
                                    if (EPayrollSession.Customize_Company == "STE")
                                        sPaydesc = "TALMS";
                                    else
                                        sPaydesc = "MSO";
                                    nSortSeq = iMSO;
                                    decAmount2 = decAmt_EE;
                                    iMSO++;
                                    dr = null;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT2"] = decAmount2;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // FWL rows new in this period use the iFWL band and the employee
                                // amount.
                                if (strPayCode == "FWL" && decAmt_EE != 0M)
                                {
                                    sPaycode = "FWL";
                                    sPaydesc = EPayrollSession.Country == "INDONESIA" ? "Function" : "FWL";
                                    nSortSeq = iFWL;
                                    decAmount2 = decAmt_EE;
                                    iFWL++;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT2"] = decAmount2;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // The CPF wage breakdown rows are again limited to countries other
                                // than INDONESIA and MALAYSIA. Each takes its own band, and
                                // additional earned wages use iAWTotal2.
                                if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                                {
                                    if (strPayCode == "CPFOWage" && decAmt_EE != 0M)
                                    {
                                        sPaycode = "CPFOWage";
                                        nSortSeq = iCPFOW;
                                        decAmount2 = decAmt_EE;
                                        iCPFOW++;
                                        dr = dt.NewRow();
                                        dr["EMPNO"] = strEmpno;
                                        dr["EMP_NAME"] = strEmpName;
                                        dr["DEPARTMENT"] = strEmpDept;
                                        dr["OCCUPATION"] = strEmpOccp;
                                        dr["PAYCODE"] = sPaycode;
                                        dr["CODEDESCR"] = sPaydesc;
                                        dr["AMOUNT2"] = decAmount2;
                                        dr["INTSORT"] = nSortSeq;
                                        dt.Rows.Add(dr);
                                    }
                                    if (strPayCode == "CPFAWage" && decAmt_EE != 0M)
                                    {
                                        sPaycode = "CPFAWage";
                                        nSortSeq = iCPFAW;
                                        decAmount2 = decAmt_EE;
                                        iCPFAW++;
                                        dr = dt.NewRow();
                                        dr["EMPNO"] = strEmpno;
                                        dr["EMP_NAME"] = strEmpName;
                                        dr["DEPARTMENT"] = strEmpDept;
                                        dr["OCCUPATION"] = strEmpOccp;
                                        dr["PAYCODE"] = sPaycode;
                                        dr["CODEDESCR"] = sPaydesc;
                                        dr["AMOUNT2"] = decAmount2;
                                        dr["INTSORT"] = nSortSeq;
                                        dt.Rows.Add(dr);
                                    }
                                    if (strPayCode == "AdditionEWage" && decAmt_EE != 0M)
                                    {
                                        sPaycode = "AdditionEWage";
                                        nSortSeq = iAWTotal2;
                                        decAmount2 = decAmt_EE;
                                        iAWTotal2++;
                                        dr = dt.NewRow();
                                        dr["EMPNO"] = strEmpno;
                                        dr["EMP_NAME"] = strEmpName;
                                        dr["DEPARTMENT"] = strEmpDept;
                                        dr["OCCUPATION"] = strEmpOccp;
                                        dr["PAYCODE"] = sPaycode;
                                        dr["CODEDESCR"] = sPaydesc;
                                        dr["AMOUNT2"] = decAmount2;
                                        dr["INTSORT"] = nSortSeq;
                                        dt.Rows.Add(dr);
                                    }
                                }
                                // In this loop, CPF or EPF totals new to the period are created
                                // for every country and even with a zero amount. A zero row is
                                // dropped at the end only if AMOUNT1 is also zero.
                                if ((strPayCode == "TOTAL CPF" || strPayCode == "TOTAL EPF"))
                                {
                                    sPaycode = strPayCode;
                                    nSortSeq = iCPFTOT;
                                    decAmount2 = decAmt_EE;
                                    iCPFTOT++;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT2"] = decAmount2;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                                // A total SOCSO wage row new to this period is created in the
                                // iSOCSOTOT band regardless of its amount.
                                if (strPayCode == "TOTAL SOCSO WAGE")
                                {
                                    sPaycode = strPayCode;
                                    sPaydesc = "Total SOCSO";
                                    nSortSeq = iSOCSOTOT;
                                    decAmount2 = decAmt_EE;
                                    iSOCSOTOT++;
                                    dr = dt.NewRow();
                                    dr["EMPNO"] = strEmpno;
                                    dr["EMP_NAME"] = strEmpName;
                                    dr["DEPARTMENT"] = strEmpDept;
                                    dr["OCCUPATION"] = strEmpOccp;
                                    dr["PAYCODE"] = sPaycode;
                                    dr["CODEDESCR"] = sPaydesc;
                                    dr["AMOUNT2"] = decAmount2;
                                    dr["INTSORT"] = nSortSeq;
                                    dt.Rows.Add(dr);
                                }
                            }
                        }
                        // A CPFEMP pair is touched only when either share is nonzero. Each share
                        // either creates its keyed row with AMOUNT2 or adds into the existing one.
                        if (strPayCode == "CPFEMP" && (decAmt_EE != 0M || decAmt_ER != 0M))
                        {
                            DataRow Empl;
                            // The key uses the same country-dependent label as the first loop, so
                            // the first-period CPFEMP rows are found and updated here.
                            if ((Empl = dt.Rows.Find(new object[] { strEmpno, strPayCode, EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF" })) == null)
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                dr["AMOUNT2"] = decAmt_EE;
                                // A new employee-share row takes the next iCpfEE value. The
                                // employer row below reads iCpfER without advancing it, so several
                                // new employer rows can share one sort value.
                                dr["INTSORT"] = iCpfEE;
                                iCpfEE++;
                                dt.Rows.Add(dr);
                            }
                            else
                            {
                                if (Empl["AMOUNT2"].ToString() == "") Empl["AMOUNT2"] = decAmt_EE;
                                else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_EE;
                            }

                            if ((Empl = dt.Rows.Find(new object[] { strEmpno, strPayCode, EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF" })) == null)
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                dr["AMOUNT2"] = decAmt_ER;
                                dr["INTSORT"] = iCpfER;
                                dt.Rows.Add(dr);
                            }
                            else
                            {
                                if (Empl["AMOUNT2"].ToString() == "") Empl["AMOUNT2"] = decAmt_ER;
                                else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_ER;
                            }
                        }
                        // EPF EMP rows follow the same pairing as CPFEMP, using the iCpfEE and
                        // iCpfER bands and fixed EPF descriptions.
                        if (strPayCode == "EPF EMP" && (decAmt_EE != 0M || decAmt_ER != 0M))
                        {
                            DataRow Empl;
                            if ((Empl = dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employee EPF" })) == null)
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employee EPF";
                                dr["AMOUNT2"] = decAmt_EE;
                                dr["INTSORT"] = iCpfEE;
                                iCpfEE++;
                                dt.Rows.Add(dr);
                            }
                            else
                            {
                                if (Empl["AMOUNT2"].ToString() == "") Empl["AMOUNT2"] = decAmt_EE;
                                else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_EE;
                            }
                            if ((Empl = dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employer EPF" })) == null)
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employer EPF";
                                dr["AMOUNT2"] = decAmt_ER;
                                dr["INTSORT"] = iCpfER;
                                dt.Rows.Add(dr);
                            }
                            else
                            {
                                if (Empl["AMOUNT2"].ToString() == "") Empl["AMOUNT2"] = decAmt_ER;
                                else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_ER;
                            }
                        }
                        // SOCSO EMP rows new in this period both sort on iSOCSO. Only the employee
                        // side advances it, so each pair shares one value.
                        if (strPayCode == "SOCSO EMP" && (decAmt_EE != 0M || decAmt_ER != 0M))
                        {
                            DataRow Empl;
                            if ((Empl = dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employee SOCSO" })) == null)
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employee SOCSO";
                                dr["AMOUNT2"] = decAmt_EE;
                                dr["INTSORT"] = iSOCSO;
                                iSOCSO++;
                                dt.Rows.Add(dr);
                            }
                            else
                            {
                                if (Empl["AMOUNT2"].ToString() == "") Empl["AMOUNT2"] = decAmt_EE;
                                else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_EE;
                            }
                            if ((Empl = dt.Rows.Find(new object[] { strEmpno, strPayCode, "Employer SOCSO" })) == null)
                            {
                                dr = dt.NewRow();
                                dr["EMPNO"] = strEmpno;
                                dr["EMP_NAME"] = strEmpName;
                                dr["DEPARTMENT"] = strEmpDept;
                                dr["OCCUPATION"] = strEmpOccp;
                                dr["PAYCODE"] = strPayCode;
                                dr["CODEDESCR"] = "Employer SOCSO";
                                dr["AMOUNT2"] = decAmt_ER;
                                dr["INTSORT"] = iSOCSO;
                                dt.Rows.Add(dr);
                            }
                            else
                            {
                                if (Empl["AMOUNT2"].ToString() == "") Empl["AMOUNT2"] = decAmt_ER;
                                else Empl["AMOUNT2"] = decimal.Parse(Empl["AMOUNT2"].ToString()) + decAmt_ER;
                            }
                        }
                    }
                }
            }

            // The merge has left an AMOUNT column unset wherever a row exists in only one period.
            // This pass writes 0 there and computes each variance. For example, AMOUNT1 1200 and
            // AMOUNT2 1350 give 150, and a row present only in the first period with 500 gives
            // -500.
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow dr3 = dt.Rows[j];
                if (dr3["AMOUNT2"].ToString() == "")
                {
                    decAmount2 = 0;
                    dr3["AMOUNT2"] = 0;
                }
                else
                {
                    decAmount2 = decimal.Parse(dr3["AMOUNT2"].ToString());
                }

                if (dr3["AMOUNT1"].ToString() == "")
                {
                    decAmount1 = 0;
                    dr3["AMOUNT1"] = 0;
                }
                else
                {
                    decAmount1 = decimal.Parse(dr3["AMOUNT1"].ToString());
                }
                // The variance is the second period minus the first, so a positive value means the
                // amount rose in the second period.
                dr3["VARIANCES"] = decAmount2 - decAmount1;
            }

            //sorting the table in the order..
            DataRow[] foundRows;
            // An empty filter with sort "INTSORT" returns every row of dt in ascending band order.
            // Rows with equal INTSORT have no further ordering.
            foundRows = dt.Select("", "INTSORT");
            dt1 = new DataTable(sTableName);
            // Clone copies the columns, primary key and table name but no rows, so dt1 starts
            // empty with dt's schema.
            dt1 = dt.Clone();
            dt1.Rows.Clear();
            foreach (DataRow drin in foundRows)
            {
                // Codes not in this list get their description replaced with
                // GetPayCodeDescription's text for the stored PAYCODE. Listed codes keep the
                // labels set earlier, including the employee and employer splits and the
                // country-dependent labels.
                if (drin["PAYCODE"].ToString() != "BASIC" && drin["PAYCODE"].ToString() != "GROSS_WAGE"
                    && drin["PAYCODE"].ToString() != "CPF_WAGE" && drin["PAYCODE"].ToString() != "CPFOWage" && drin["PAYCODE"].ToString() != "CPFAWage" && drin["PAYCODE"].ToString() != "AdditionEWage" && drin["PAYCODE"].ToString() != "TOTAL_CPF" && drin["PAYCODE"].ToString() != "TOTAL_SOCSO_WAGE" && drin["PAYCODE"].ToString() != "CPFEMP"
                    && drin["PAYCODE"].ToString() != "SDF" && drin["PAYCODE"].ToString() != "NETT_WAGE" && drin["PAYCODE"].ToString() != "FWL" && drin["PAYCODE"].ToString() != "MSO"
                    && drin["PAYCODE"].ToString() != "CPFEMP" && drin["PAYCODE"].ToString() != "EPF EMP" && drin["PAYCODE"].ToString() != "SOCSO EMP")
                {
                    drin["CODEDESCR"] = GetPayCodeDescription(DbConn, drin["PAYCODE"].ToString());
                }
                // After the pass above both amounts hold numbers, and a double zero prints as "0".
                // A row that is zero in both periods is therefore left out of the result.
                if (drin["AMOUNT1"].ToString().Trim() == "0" && drin["AMOUNT2"].ToString().Trim() == "0")
                    continue;
                dt1.ImportRow(drin);
            }
            // DataSet.Tables.Add throws if a table named sTableName is already in the DataSet.
            // Calling this twice on the same DbConn with the same name needs that table removed
            // first.
            DbConn.dbDataSet.Tables.Add(dt1);      // placed it in a table with the same name..

            // The returned DataSet also still holds TempTable1 and TempTable2.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// This helper prepares a caller-supplied list for an IN ('...') clause by doubling any
        /// quote that is not one of the list separators. Null or empty input returns an empty
        /// string.
        /// </summary>
        private static string EscapeListValues(string sValues)
        {
            if (string.IsNullOrEmpty(sValues)) return string.Empty;
            // The split removes each quote-comma-quote separator, allowing spaces around the
            // comma. For example, A1' , 'B2 splits into A1 and B2.
            string[] parts = Regex.Split(sValues, @"'\s*,\s*'");
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].Replace("'", "''");
            // Joining with quote-comma-quote rebuilds the separators, so A1 and B2 become A1','B2.
            // The callers' own outer quotes then complete ('A1','B2').
            return string.Join("','", parts);
        }
    }
}
