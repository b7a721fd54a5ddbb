/*
 * Builds and runs the SQL queries behind a portrait-layout payroll print: an employee list with
 * salary and optional group labels, summed pay transactions, year-to-date allowance sums and
 * detail rows, company transaction rows and bank transfer rows, plus a stored-procedure variant
 * for bank rows. Each query method joins fixed SQL text, optional group-by columns and the filter
 * fragments on Query into one string. It then swaps every '@' for the connection's parameter
 * prefix, stores the values in the shared param field, and fills a DataTable through DbConnect on
 * the current transaction. Text left in dbconn.ErrMsg after a fill is raised as an exception. The
 * group-by methods also rewrite reportUtil.GroupBy1 and GroupBy2 in place, so the caller sees the
 * changed values afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        #region Print Portratitcs

        /// <summary>
        /// Returns one row per employee in the EMP_NO range for the period, with the salary column
        /// passed through Query.Decrypt when the connection is encrypted. Group labels GB1/GB2 are
        /// added when group codes are set, and rows whose GB1 comes back null or empty are dropped.
        /// Cost_Center_Allocation and Payroll reports each get their own joins and filters.
        /// </summary>
        public DataTable OpenEmployeeTableByFilter(Period period, Cycle cycle, ReportUtility reportUtil, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, string ZeroEMP, DbConnect dbconn)
        {
            // count_data counts the group codes that are set. For example, GroupBy1 "" and
            // GroupBy2 "DEPT" gives 1. Only GroupBy2 is trimmed before the test, so a GroupBy1 of
            // spaces still counts.
            int count_data = 0;
            count_data = (string.IsNullOrEmpty(reportUtil.GroupBy1) || reportUtil.GroupBy1 == "") ? count_data : count_data + 1;
            count_data = (string.IsNullOrEmpty(reportUtil.GroupBy2) || reportUtil.GroupBy2.Trim() == "") ? count_data : count_data + 1;

            // The "COMPANY" to "COM" swap is written back to reportUtil, so "COM" is also the
            // value later sent as @GroupBy1/@GroupBy2.
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY") ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY") ? "COM" : reportUtil.GroupBy2;
            // Maps each group code, after MiscDAL.RemoveAllKeyValue, to the column name used in
            // the SQL. When only one group is set, field1 is computed again further down.
            string field1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string field2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            // ZeroEMP is placed ahead of the select, so whatever SQL it holds runs in the same
            // batch before the main query.
            string sqlstmt = ZeroEMP + @"
select EMPLOYEE.EMP_NO,EMP_NAME,EMPSERV.PERIOD," + Query.Decrypt("EMPSERV.NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY, 
";
            if (count_data == 1)
            {
                // With a single group, that group is moved into GroupBy1, so the output has only
                // GB1. For example, GroupBy1 "" and GroupBy2 "DEPT" becomes GroupBy1 "DEPT".
                // GroupBy2 keeps its value and is still passed as a parameter, though this SQL
                // does not use it.
                reportUtil.GroupBy1 = !string.IsNullOrEmpty(reportUtil.GroupBy1) ? reportUtil.GroupBy1.Trim() : reportUtil.GroupBy2.Trim();
                field1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
                // GB1 is the code followed by its description in brackets, e.g. "D01(Finance)". It
                // is read from COSTCTR for cost centre reports and from EMPSERV otherwise.
                // cstlst[0].Code is pasted as a raw list inside IN(...). A code outside that list
                // gives a NULL description, which under SQL Server's default null concatenation
                // makes GB1 NULL, and the row is then removed after the fill.
                sqlstmt += (reportUtil.ReportName == "Cost_Center_Allocation") ? " RTRIM(COSTCTR." + field1 + ") + '(' + (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CODE=COSTCTR." + field1 + " AND  CATEGORY= @GroupBy1 AND CODE IN (" + cstlst[0].Code + ")) +')'  GB1, \r\n" : " RTRIM(EMPSERV." + field1 + ") + '(' + (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + field1 + " AND  CATEGORY= @GroupBy1 AND CODE IN (" + cstlst[0].Code + ")) +')'  GB1, \r\n";
            }
            else if (count_data == 2)
            {
                sqlstmt += (reportUtil.ReportName == "Cost_Center_Allocation") ? " RTRIM(COSTCTR." + field1 + ") + '(' + (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CODE=COSTCTR." + field1 + " AND  CATEGORY= @GroupBy1 AND CODE IN (" + cstlst[0].Code + ")) +')'  GB1, \r\n" : " RTRIM(EMPSERV." + field1 + ") + '(' + (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CODE= EMPSERV." + field1 + " AND  CATEGORY= @GroupBy1 AND CODE IN (" + cstlst[0].Code + ")) +')' GB1, \r\n";
                // GB2 has three forms. A cost centre report grouped by COMPANY shows the company
                // name from Companies. A SINGAPORE cost centre report grouped by DEPARTMENT with
                // multi_level_costctr "DEP" reads the code from COSTCTR. Every other case reads it
                // from EMPSERV. Unlike GB1, GB2 is not limited to the cstlst codes.
                sqlstmt += (reportUtil.ReportName == "Cost_Center_Allocation" && field2 == "COMPANY") ? " RTRIM(EMPSERV." + field2 + ") + '(' + (SELECT RTRIM(LTRIM(CompanyName)) FROM Companies WHERE COMPANYCODE = EMPSERV.COMPANY ) +')'  GB2, \r\n" :
                    (reportUtil.Country == "SINGAPORE" && reportUtil.ReportName == "Cost_Center_Allocation" && field2 == "DEPARTMENT" && reportUtil.multi_level_costctr == "DEP") ? " RTRIM(COSTCTR." + field2 + ") + '(' + (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CODE= COSTCTR." + field2 + " AND  CATEGORY= @GroupBy2 ) +')'  GB2, \r\n" :
                     " RTRIM(EMPSERV." + field2 + ") + '(' + (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CODE= EMPSERV." + field2 + " AND  CATEGORY= @GroupBy2 ) +')'  GB2, \r\n";
            }
            // Both branches yield a "Hired Date : dd/mm/yyyy" label only when the hire date falls
            // inside the period; the column is named HIRE_DATE for Payroll and Hired_Date
            // otherwise. The same pattern follows for TERMINATION_DATE. D_PERCENT comes from
            // COSTCTR only for cost centre reports. The later COSTCTR.COST_CENTRE IN filter drops
            // employees that have no matching cost centre row, even though the join is a LEFT
            // JOIN.
            if (reportUtil.ReportName == "Payroll")
                sqlstmt += @"(select case HIRED_DATE when NULL Then NULL  ELSE 'Hired Date : '+ convert(varchar,HIRED_DATE,103) END  from EMPLOYEE E1 Where E1.EMP_NO=EMPLOYEE.EMP_NO and E1.HIRED_DATE between @PeriodStartDate and @PeriodEndDate) HIRE_DATE, 
";
            else
                sqlstmt += @"(select case HIRED_DATE when NULL Then NULL  ELSE 'Hired Date : '+ convert(varchar,HIRED_DATE,103) END  from EMPLOYEE E1 Where E1.EMP_NO=EMPLOYEE.EMP_NO and HIRED_DATE between @PeriodStartDate and @PeriodEndDate) Hired_Date, 
"; sqlstmt += @"(select case TERMINATION_DATE when NULL Then NULL  ELSE 'Terminated Date : '+ convert(varchar,TERMINATION_DATE,103) END  from EMPLOYEE E1 Where E1.EMP_NO=EMPLOYEE.EMP_NO and E1.TERMINATION_DATE between @PeriodStartDate and @PeriodEndDate) TERMINATION_DATE, 
EMPLOYEE.BANK_AC_NO BANKACCOUNT, " + ((reportUtil.ReportName == "Cost_Center_Allocation") ? "COSTCTR.D_PERCENT" : "NULL D_PERCENT") + @" 
" +
            ((reportUtil.ReportName == "Cost_Center_Allocation") ?
            @"FROM EMPLOYEE LEFT JOIN COSTCTR  ON EMPLOYEE.EMP_NO=COSTCTR.EMPCODE and COSTCTR.PERIOD=@Period,EMPSERV 
" : @"FROM EMPLOYEE,EMPSERV 
") +
            @"WHERE EMPSERV.PERIOD=@Period and EMPLOYEE.EMP_NO=EMPSERV.EMP_NO 
" + ((reportUtil.ReportName == "Cost_Center_Allocation") ? "and COSTCTR.COST_CENTRE IN (" + cstlst[0].Code + ") " : "") + @"
and EMPSERV.EMP_NO >= @EMPFROM 
and EMPSERV.EMP_NO <= @EMPTO 
";
            // Only Payroll reports limit employees to the departments in deplst[0].Code, which is
            // pasted as a raw IN list.
            if (reportUtil.ReportName == "Payroll")
            {
                sqlstmt += @"and EMPLOYEE.DEPARTMENT_CODE IN (" + deplst[0].Code + @") 
";
            }
            // UQuery and XQuery are appended after the WHERE conditions, so each must be empty or
            // begin with a connector such as "and".
            sqlstmt += query.UQuery + @"
";
            sqlstmt += query.XQuery + @"
";
            // "Y" adds a test that matches only employees with an empty EMP_NO. "Q" appends WQuery
            // directly as a condition, while the other methods wrap it in a NOT IN subquery. Any
            // other value adds nothing.
            if (query.WageQuery == "Y")
                sqlstmt += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sqlstmt += query.WQuery + @"
";

            // When PrintZeroPayEmployee is true, employees listed in ZEROEMP are left out.
            sqlstmt += (reportUtil.PrintZeroPayEmployee == true) ? @"
 AND EMPLOYEE.EMP_NO NOT IN (SELECT DISTINCT EMPCODE FROM ZEROEMP)" : "";

            // Every '@' in the whole text is replaced, including any inside ZeroEMP or the Query
            // fragments, and the dictionary keys use the same prefix.
            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);
            // Overwrites the shared param field. emplst must hold at least two entries (from and
            // to), and cstlst or deplst at least one when their branch uses index 0; otherwise
            // indexing throws ArgumentOutOfRangeException.
            param = new Dictionary<string, object>
            {
                [dbconn.ParamSyntax + "period"] = period.Value,
                [dbconn.ParamSyntax + "PeriodStartDate"] = period.StartDate,
                [dbconn.ParamSyntax + "PeriodEndDate"] = period.EndDate,
                [dbconn.ParamSyntax + "EMPFROM"] = emplst[0].Value,
                [dbconn.ParamSyntax + "EMPTO"] = emplst[1].Value,
                [dbconn.ParamSyntax + "GroupBy1"] = reportUtil.GroupBy1,
                [dbconn.ParamSyntax + "GroupBy2"] = reportUtil.GroupBy2,
            };

            try
            {
                DataTable dtExtract = new DataTable();
                // Runs on dbconn.dbTrans so the read joins whatever transaction the connection
                // currently holds.
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, ref dtExtract, param);

                var rowsToDelete = new List<DataRow>();
                // GB1 exists only when a group code was set. Rows are gathered first and removed
                // in a second loop, because removing from Rows while enumerating it throws
                // InvalidOperationException.
                if (dtExtract.Columns.Contains("GB1"))
                foreach (DataRow row in dtExtract.Rows)
                {
                    string fieldValue = row.Field<string>("GB1");

                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        rowsToDelete.Add(row);
                    }
                }

                foreach (DataRow row in rowsToDelete)
                {
                    dtExtract.Rows.Remove(row);
                }
                // Errors reported through ErrMsg become an exception here, after rows have already
                // been removed. ErrMsg is trimmed, so it must not be null.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtExtract;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sums HOUR, AMT_EE and AMT_ER from P_HTRX per employee, pay code, description and
        /// transaction type over a period range, plus the group columns when set. Trial-run rows
        /// and a fixed set of pay codes are excluded. [DESC] comes from a left join on ALLOWNCE for
        /// the period's year, so pay codes without an allowance row are kept with a null
        /// description.
        /// </summary>
        public DataTable OpenTrxTableByFilter(Period period, Cycle cycle, ReportUtility reportUtil, List<Employee> emplst, List<Period> periodlst, Query query, DbConnect dbconn)
        {
            int count_data = 0;
            count_data = (string.IsNullOrEmpty(reportUtil.GroupBy1) || reportUtil.GroupBy1 == "") ? count_data : count_data + 1;
            count_data = (string.IsNullOrEmpty(reportUtil.GroupBy2) || reportUtil.GroupBy2.Trim() == "") ? count_data : count_data + 1;

            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY") ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY") ? "COM" : reportUtil.GroupBy2;

            string field1 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string field2 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            // P_HTRX.PAYCODE is selected twice; the second copy is named PAYCODE_SORT and needs no
            // extra group-by entry because it is the same column.
            string sqlstmt = @"select EMPCODE,SUM(HOUR)HOUR,P_HTRX.PAYCODE,[DESC],SUM(AMT_EE)AMT_EE,SUM(AMT_ER)AMT_ER,TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT 
";
            if (count_data == 1)
            {
                reportUtil.GroupBy1 = !string.IsNullOrEmpty(reportUtil.GroupBy1) ? reportUtil.GroupBy1.Trim() : reportUtil.GroupBy2.Trim();
                field1 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
                // This method names its category parameters @Group1/@Group2, and the label puts a
                // space before the bracket, e.g. "D01 (Finance)".
                sqlstmt += @",RTRIM(P_HTRX." + field1 + @") + ' (' + 
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE=P_HTRX." + field1 + @" AND  CATEGORY= @Group1) + ')'  GB1 
";
            }
            else if (count_data == 2)
            {
                sqlstmt += @",RTRIM(P_HTRX." + field1 + @") + ' (' + 
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE= P_HTRX." + field1 + @" AND  CATEGORY= @Group1 ) +')'  GB1 
,RTRIM(P_HTRX." + field2 + @") + ' (' + 
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE= P_HTRX." + field2 + @" AND  CATEGORY= @Group2 ) +')'  GB2 
";
            }

            // TRIAL_RUN values of 'T' are excluded, and NULL is kept by the explicit IS NULL test.
            // cycle.sCycle is pasted between ('...'), so quotes inside it split it into several IN
            // values.
            sqlstmt += @"FROM EMPLOYEE,P_HTRX 
left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR=@Year 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between @FromPeriod and @ToPeriod 
AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
AND P_HTRX.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT') 
and P_HTRX.EMPCODE >= @FromEMP 
and P_HTRX.EMPCODE <= @ToEMP and P_HTRX.CYCLE in ('" + cycle.sCycle + @"') ";

            sqlstmt += query.UQuery + @"
";
            sqlstmt += query.XQuery + @"
";

            // Here "Q" keeps only employees that do not match WQuery, by wrapping it in a NOT IN
            // subquery over EMPLOYEE.
            if (query.WageQuery == "Y")
                sqlstmt += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sqlstmt += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + @")
";

            // Every non-aggregated select column must appear in GROUP BY, so the group columns are
            // appended to match the count_data branch taken above.
            sqlstmt += @"group by EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE";

            if (count_data == 1)
                sqlstmt += @",P_HTRX." + field1 + "";
            if (count_data == 2)
                sqlstmt += @",P_HTRX." + field1 + @",P_HTRX." + field2 + "";

            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                [dbconn.ParamSyntax + "Year"] = period.Year,
                [dbconn.ParamSyntax + "FromPeriod"] = periodlst[0].Value,
                [dbconn.ParamSyntax + "ToPeriod"] = periodlst[1].Value,
                [dbconn.ParamSyntax + "FromEmp"] = emplst[0].Value,
                [dbconn.ParamSyntax + "ToEmp"] = emplst[1].Value,
                [dbconn.ParamSyntax + "Group1"] = reportUtil.GroupBy1,
                [dbconn.ParamSyntax + "Group2"] = reportUtil.GroupBy2,
            };
            try
            {
                DataTable dtExtract = new DataTable();
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, ref dtExtract, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtExtract;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetYTDAllowance(Period period, Cycle cycle, ReportUtility reportUtil, List<Employee> emplst, List<Period> periodlst, Query query, DbConnect dbconn)
        {
            int count_data = 0;
            count_data = (string.IsNullOrEmpty(reportUtil.GroupBy1) || reportUtil.GroupBy1 == "") ? count_data : count_data + 1;
            count_data = (string.IsNullOrEmpty(reportUtil.GroupBy2) || reportUtil.GroupBy2.Trim() == "") ? count_data : count_data + 1;

            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY") ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY") ? "COM" : reportUtil.GroupBy2;

            string field1 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string field2 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            string sqlstmt = @"select SUM(AMT_EE)AMT_EE,B.[DESC],IS_FUND 
";
            if (count_data == 1)
            {
                // As in the other methods, a single group is moved into GroupBy1, which becomes
                // the @GroupBy1 value.
                reportUtil.GroupBy1 = !string.IsNullOrEmpty(reportUtil.GroupBy1) ? reportUtil.GroupBy1.Trim() : reportUtil.GroupBy2.Trim();
                field1 = PHtrxDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
                sqlstmt += @",RTRIM(P_HTRX." + field1 + @")  +' (' +(SELECT RTRIM([DESC]) FROM CODE WHERE CODE=P_HTRX." + field1 + @" AND  CATEGORY= @GroupBy1) +')'  GB1 
";
            }
            else if (count_data == 2)
            {
                sqlstmt += @",RTRIM(P_HTRX." + field1 + @") + ' (' + 
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE= P_HTRX." + field1 + @" AND  CATEGORY= @GroupBy1 ) +')' GB1 
,RTRIM(P_HTRX." + field2 + @") +' ('+ 
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE= P_HTRX." + field2 + @" AND  CATEGORY= @GroupBy2 ) +')'  GB2 
";
            }

            sqlstmt += @"from EMPLOYEE,P_HTRX,ALLOWNCE B 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE 
AND P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between @FromPeriod and @ToPeriod 
AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
AND P_HTRX.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR') 
AND P_HTRX.EMPCODE >= @FromEmp AND P_HTRX.EMPCODE <= @ToEmp AND P_HTRX.CYCLE in ('" + cycle.sCycle + @"') and TRANSTYPE='ALLOW' and [YEAR]=@Year";

            sqlstmt += query.UQuery + @"
";
            sqlstmt += query.XQuery + @"
";

            if (query.WageQuery == "Y")
                sqlstmt += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sqlstmt += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + @")
";

            // The GROUP BY follows the appended fragments, so those fragments must end as complete
            // conditions.
            sqlstmt += @"Group by [DESC],IS_FUND";

            if (count_data == 1)
                sqlstmt += @",P_HTRX." + field1 + "";
            if (count_data == 2)
                sqlstmt += @",P_HTRX." + field1 + @",P_HTRX." + field2 + "";

            // The parameter names here match the @GroupBy1/@GroupBy2 markers used in this method's
            // SQL.
            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                [dbconn.ParamSyntax + "Year"] = period.Year,
                [dbconn.ParamSyntax + "FromPeriod"] = periodlst[0].Value,
                [dbconn.ParamSyntax + "ToPeriod"] = periodlst[1].Value,
                [dbconn.ParamSyntax + "FromEmp"] = emplst[0].Value,
                [dbconn.ParamSyntax + "ToEmp"] = emplst[1].Value,
                [dbconn.ParamSyntax + "GroupBy1"] = reportUtil.GroupBy1,
                [dbconn.ParamSyntax + "GroupBy2"] = reportUtil.GroupBy2,
            };

            try
            {
                DataTable dtExtract = new DataTable();
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, ref dtExtract, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtExtract;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the unsummed P_HTRX rows for the period and employee ranges, with department,
        /// category, cost centre and company columns, applying the same trial-run, pay code, cycle
        /// and Query filters as the summed queries.
        /// </summary>
        public DataTable GetYTDCompanyTotal(Cycle cycle, Query query, List<Employee> emplst, List<Period> periodlst, DbConnect dbconn)
        {
            string sqlstmt = @"select EMPCODE,PERIOD,CYCLE,DAY,HOUR,FREQUENCY,PAYCODE,AMT_EE,AMT_ER,TRANSTYPE,DEPARTMENT,P_HTRX.CATEGORY,COSTCENTER,COMPANY 
from P_HTRX,EMPLOYEE 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between @FromPeriod and @ToPeriod 
AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR') 
AND P_HTRX.EMPCODE >= @FromEmp AND P_HTRX.EMPCODE <= @ToEmp AND P_HTRX.CYCLE in ('" + cycle.sCycle + @"')";

            sqlstmt += query.UQuery + @"
";
            sqlstmt += query.XQuery + @"
";

            if (query.WageQuery == "Y")
                sqlstmt += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sqlstmt += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + @")
";

            // Only the period and employee bounds are parameters; the cycle is already embedded in
            // the text.
            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                [dbconn.ParamSyntax + "FromPeriod"] = periodlst[0].Value,
                [dbconn.ParamSyntax + "ToPeriod"] = periodlst[1].Value,
                [dbconn.ParamSyntax + "FromEmp"] = emplst[0].Value,
                [dbconn.ParamSyntax + "ToEmp"] = emplst[1].Value,
            };
            try
            {
                DataTable dtExtract = new DataTable();
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, ref dtExtract, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtExtract;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns allowance transactions row by row, with pay code, amount, description and
        /// IS_FUND and no summing, for the year, period range, cycle and employee range.
        /// </summary>
        public DataTable GetYTDAllowanceTotal(Period period, Cycle cycle, Query query, List<Period> periodlst, List<Employee> emplst, DbConnect dbconn)
        {
            string sqlstmt = @"select P_HTRX.PAYCODE,AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE 
and P_HTRX.PAYCODE=B.ALLOW_CODE 
and P_HTRX.PERIOD between @FromPeriod and @ToPeriod 
and P_HTRX.CYCLE in ('" + cycle.sCycle + @"') 
and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
and P_HTRX.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR') 
and P_HTRX.EMPCODE >= @FromEmp and P_HTRX.EMPCODE <= @ToEmp and TRANSTYPE='ALLOW' and [YEAR]=@Year";

            sqlstmt += query.UQuery + @"
";
            sqlstmt += query.XQuery + @"
";

            if (query.WageQuery == "Y")
                sqlstmt += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sqlstmt += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + @")
";

            // Year comes from the single period argument, while the range bounds come from
            // periodlst[0] and periodlst[1].
            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                [dbconn.ParamSyntax + "Year"] = period.Year,
                [dbconn.ParamSyntax + "FromPeriod"] = periodlst[0].Value,
                [dbconn.ParamSyntax + "ToPeriod"] = periodlst[1].Value,
                [dbconn.ParamSyntax + "FromEmp"] = emplst[0].Value,
                [dbconn.ParamSyntax + "ToEmp"] = emplst[1].Value,
            };

            try
            {
                DataTable dtExtract = new DataTable();
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, ref dtExtract, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtExtract;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns bank transfer rows with non-zero amounts for one period and the given cycles.
        /// The join to EMPSERV on both employee and period keeps only employees with a service
        /// record for that period.
        /// </summary>
        public DataTable GetBankTrxTable(Cycle cycle, Period period, ReportUtility reportUtil, Query query, List<Employee> emplst, DbConnect dbconn)
        {
            DataTable dtExtract = new DataTable();

            string sqlstmt = @"select BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE,BANKTRX.TRAN_AMT,BANKTRX.BANK_ID 
from EMPLOYEE,BANKTRX,EMPSERV 
where EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD 
and BANKTRX.TRAN_AMT <> 0 
and EMPSERV.PERIOD=@Period and CYCLE in ('" + cycle.sCycle + @"') and EMPSERV.EMP_NO >= @FromEmp and EMPSERV.EMP_NO <= @ToEmp ";
            sqlstmt += query.UQuery + @"
";
            sqlstmt += query.XQuery + @"
";

            if (query.WageQuery == "Y")
                sqlstmt += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sqlstmt += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + @")
";

            // The '@' swap runs after the Query fragments are appended, so markers inside them are
            // converted as well.
            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                [dbconn.ParamSyntax + "Period"] = period.Value,
                [dbconn.ParamSyntax + "FromEmp"] = emplst[0].Value,
                [dbconn.ParamSyntax + "ToEmp"] = emplst[1].Value,
            };

            try
            {
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, ref dtExtract, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtExtract;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Passes the employee range, department list, period, cycle and the three Query fragments
        /// as values to the PayrollReport_Portrait_GetPayTable procedure instead of building SQL
        /// text.
        /// </summary>
        public DataTable GetBankTrxTableWithProc(Cycle cycle, Period period, ReportUtility reportUtil, Query query,
            List<Department> deplst, List<Employee> emplst, DbConnect dbconn)
        {
            try
            {
                DataTable dtExtract = new DataTable();

                // Single quotes are stripped because the cycle goes in as a parameter value rather
                // than between quotes in SQL text.
                var cycle1 = cycle.sCycle.Replace("'", "");

                param = new Dictionary<string, object>
                {
                    [dbconn.ParamSyntax + "FromEmployee"] = emplst[0].Value,
                    [dbconn.ParamSyntax + "ToEmployee"] = emplst[1].Value,
                    [dbconn.ParamSyntax + "FROMTODEP"] = deplst[0].Code,
                    [dbconn.ParamSyntax + "Period"] = period.Value,
                    [dbconn.ParamSyntax + "Cycle"] = cycle1,
                    [dbconn.ParamSyntax + "HideWage"] = query.WQuery,
                    [dbconn.ParamSyntax + "XQuery"] = query.XQuery,
                    [dbconn.ParamSyntax + "UQuery"] = query.UQuery,
                };

                // Results go straight into dtExtract, and the table is returned as filled.
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", ref dtExtract, param);

                return dtExtract;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
