/*
 * Builds and runs SQL for payroll summary reports and employee lookups. The three summary methods
 * share one pipeline: they map a COMPANY grouping to COM, resolve each grouping code to an EMPSERV
 * column, and load the report's pay-code names from ReportDetail into a quoted IN list. They then
 * fill a table variable with the period's P_HTRX rows joined to EMPLOYEE and EMPSERV, and count
 * distinct employees overall, per GB1, or per GB1 and GB2. TMSPayrollBank totals positive and
 * negative NETT_WAGE amounts, and TMSThriftLoan lists thrift and loan figures with the same group
 * labels. The two lookup methods return one employee's details for a period, with extra columns
 * when the country is MALAYSIA, and every method replaces the class field param before querying
 * and sets it to null when done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {

        /// <summary>
        /// Returns the number of distinct employees with non-trial payroll rows in the period that
        /// pass the company, department, employee, pay-code and cycle filters, as the string
        /// ExecuteScalar writes into result; result stays string.Empty unless the call writes to
        /// it.
        /// </summary>
        public string TMSPayrollSummaryCount(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            string result = string.Empty;
            
            // COMPANY is rewritten as COM on the caller's ReportUtility itself, so the changed
            // value is what the field lookup, the @GroupBy1/@GroupBy2 parameters and any later use
            // of the same object see.
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1);
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2);
            // Each grouping code goes through MiscDAL.RemoveAllKeyValue and then
            // EmpServDAL.GetFieldNamebyCode to get the EMPSERV column spliced into the GB
            // expressions; when a grouping is empty that field name is not used, because the SQL
            // falls back to an empty label.
            string GroupBytField1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GroupBytField2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable employeeDT = new DataTable();
            DataTable reportDT = new DataTable();
            string EmployeeStatus = string.Empty;
            string reportSQL = string.Empty;

            // Pay-code column names configured for the report type are read in FieldId order; they
            // become the pay-code filter below.
            string selectSQL = "SELECT ColumnName FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE ReportType=@ReportType)\r\nORDER BY FieldId";
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ReportType", reportUtil.ReportType}
            };
            dbconn.FillTable(selectSQL, false, ref reportDT, param);

            // BASIC is always first, and the names are joined with ',' so that, once wrapped in IN
            // ('...'), each becomes its own quoted literal. Example: rows GROSS WAGE and CPFEE
            // give BASIC','GROSS WAGE','CPFEE. With no rows, string.Join yields an empty string
            // and the filter becomes IN ('BASIC','').
            reportUtil.Paycode = "BASIC','" + string.Join("','", (from x in reportDT.AsEnumerable() select x.Field<string>("ColumnName").ToString()).ToArray());
            // Report column names are translated to P_HTRX pay codes: both CPF sides collapse to
            // CPFEMP, both EPF sides to EPFEMP, and the spaces in the wage names become
            // underscores, so the example above becomes BASIC','GROSS_WAGE','CPFEMP. Replace works
            // on substrings, so any longer name containing one of these texts is changed too.
            reportUtil.Paycode = reportUtil.Paycode.Replace("CPFEE", "CPFEMP").Replace("CPFER", "CPFEMP").Replace("EPFEE", "EPFEMP").Replace("EPFER", "EPFEMP").
                                                    Replace("GROSS WAGE", "GROSS_WAGE").Replace("NETT WAGE","NETT_WAGE");

            // The script first inserts matching rows into the table variable @RESULTS, with the
            // amount expression from Query.Decrypt aliased back to AMT_EE. GB1 and GB2 are the
            // trimmed EMPSERV value followed by its code-table description in parentheses, matched
            // on CATEGORY equal to the grouping code. For example, value D01 with description
            // Sales gives D01 (Sales), and an empty grouping gives ''. Only the EMPSERV record of
            // the same period is joined, and rows with TRIAL_RUN = 'T' are left out.
            selectSQL = "DECLARE @RESULTS AS TABLE(\r\nEMP_NO NVARCHAR(15),EMP_NAME NVARCHAR(50),PAYCODE VARCHAR(20),COMPANYCODE VARCHAR(50),AMT_EE FLOAT,\r\n" +
                            "TRANSTYPE VARCHAR(20),GB1 VARCHAR(100),GB2 VARCHAR(100))\r\n" +
                            "Insert Into @RESULTS \r\n" +
                            "select EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,COMPANYCODE," + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + " AMT_EE,TRANSTYPE,\r\n" +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? "RTRIM(ESVR."+GroupBytField1+") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy2) ? "RTRIM(ESVR."+GroupBytField2+") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                            "FROM EMPLOYEE,P_HTRX P,EMPSERV ESVR\r\n" +
                            "where EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                            "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
                            "AND P.EMPCODE=ESVR.EMP_NO\r\n" +
                            "AND P.PERIOD=ESVR.PERIOD\r\n" +
                            "AND P.PERIOD=@Period \r\n" +
                            "AND ESVR.COMPANY IN ('" + reportUtil.Company + "') \r\n" +
                            "AND ESVR.DEPARTMENT IN ('" + reportUtil.DepFrom + "') \r\n" +
                            "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                            "AND PAYCODE IN ('" + reportUtil.Paycode + "') \r\n" +
                            "AND CYCLE IN ('" + cycle.sCycle + "') \r\n" +
                            "AND P.TRIAL_RUN <> 'T' \r\n" +
                            query.XQuery + "\r\n" + query.UQuery;

            // WageQuery Y adds a condition that matches only a blank employee number; Q excludes
            // every employee that WQuery selects from EMPLOYEE; any other value adds nothing.
            if (query.WageQuery == "Y")
                selectSQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                selectSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            // OrderBy is spliced after EMPLOYEE., so it has to name a column of that table.
            selectSQL += "ORDER BY EMPLOYEE." + reportUtil.OrderBy + "\r\n";

            // The final statement counts each employee once however many pay-code rows they have,
            // and this single Total is the value the method returns.
            reportSQL = "    SELECT distinct Count(distinct EMP_NO)Total\r\n" +
                        "    FROM @RESULTS RESULTS \r\n";

            selectSQL += reportSQL;

            // GroupBy1 and GroupBy2 carry the mapped codes compared with CATEGORY in the label
            // subqueries; both are bound even when a grouping is empty.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "Period", period.Value},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1},
                {dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2}
            };

            // Any exception from the query reaches the caller, and the finally block still clears
            // param.
            try
            {
                dbconn.ExecuteScalar(selectSQL, false, ref result, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return result;
        }

        /// <summary>
        /// Uses the same row selection as TMSPayrollSummaryCount but returns one row per distinct
        /// GB1 label with its count of distinct employees; when GroupBy1 is empty every label is ''
        /// and the result is a single row.
        /// </summary>
        public DataTable TMSPayrollSummaryGB1Count(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // Because the mapping writes back to reportUtil, calling several of these methods on
            // one object maps COMPANY once and later calls already see COM.
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1);
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2);
            string GroupBytField1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GroupBytField2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));
            
            DataTable resultDT = new DataTable();
            DataTable reportDT = new DataTable();
            string EmployeeStatus = string.Empty;
            string reportSQL = string.Empty;
            string selectSQL = "SELECT ColumnName FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE ReportType=@ReportType)\r\nORDER BY FieldId";
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ReportType", reportUtil.ReportType}
            };
            dbconn.FillTable(selectSQL, false, ref reportDT, param);

            // Any Paycode the caller set is overwritten, since the list is always rebuilt from
            // ReportDetail for the report type.
            reportUtil.Paycode = "BASIC','" + string.Join("','", (from x in reportDT.AsEnumerable() select x.Field<string>("ColumnName").ToString()).ToArray());
            reportUtil.Paycode = reportUtil.Paycode.Replace("CPFEE", "CPFEMP").Replace("CPFER", "CPFEMP").Replace("EPFEE", "EPFEMP").
                                                    Replace("EPFER", "EPFEMP").Replace("GROSS WAGE", "GROSS_WAGE").Replace("NETT WAGE", "NETT_WAGE");

            selectSQL = "DECLARE @RESULTS AS TABLE(\r\nEMP_NO NVARCHAR(15),EMP_NAME NVARCHAR(50),PAYCODE VARCHAR(20),COMPANYCODE VARCHAR(50),AMT_EE FLOAT,\r\n" +
                            "TRANSTYPE VARCHAR(20),GB1 VARCHAR(100),GB2 VARCHAR(100))\r\n" +
                            "Insert Into @RESULTS \r\n" +
                            "select EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,COMPANYCODE," + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + " AMT_EE,TRANSTYPE,\r\n" +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? "RTRIM(ESVR." + GroupBytField1 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy2) ? "RTRIM(ESVR." + GroupBytField2 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                            "FROM EMPLOYEE,P_HTRX P,EMPSERV ESVR\r\n" +
                            "where EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                            "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
                            "AND P.EMPCODE=ESVR.EMP_NO\r\n" +
                            "AND P.PERIOD=ESVR.PERIOD\r\n" +
                            "AND P.PERIOD=@Period \r\n" +
                            "AND ESVR.COMPANY IN ('" + reportUtil.Company + "') \r\n" +
                            "AND ESVR.DEPARTMENT IN ('" + reportUtil.DepFrom + "') \r\n" +
                            "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                            "AND PAYCODE IN ('" + reportUtil.Paycode + "') \r\n" +
                            "AND CYCLE IN ('" + cycle.sCycle + "') \r\n" +
                            "AND P.TRIAL_RUN <> 'T' \r\n" +
                            query.XQuery + "\r\n" + query.UQuery;

            if (query.WageQuery == "Y")
                selectSQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                selectSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            selectSQL += "ORDER BY EMPLOYEE." + reportUtil.OrderBy + "\r\n";

            // Grouping by GB1 yields rows with columns Total and GB1; the returned DataTable holds
            // these grouped rows, not the detail rows kept in @RESULTS.
            reportSQL = "    SELECT distinct Count(distinct EMP_NO)Total,GB1\r\n" +
                        "    FROM @RESULTS RESULTS \r\n" +
                        "    GROUP BY GB1";

            selectSQL += reportSQL;

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "Period", period.Value},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1},
                {dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2}
            };

            try
            {
                // The result table is filled from the last SELECT of the script, the grouped
                // counts.
                dbconn.FillTable(selectSQL, false, ref resultDT, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return resultDT;
        }

        public DataTable TMSPayrollSummaryGB2Count(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1);
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2);
            string GroupBytField1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GroupBytField2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable resultDT = new DataTable();
            DataTable reportDT = new DataTable();
            string EmployeeStatus = string.Empty;
            string reportSQL = string.Empty;

            string selectSQL = "SELECT ColumnName FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE ReportType=@ReportType)\r\nORDER BY FieldId";
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ReportType", reportUtil.ReportType}
            };
            dbconn.FillTable(selectSQL, false, ref reportDT, param);

            // The quoted list comes from this call's own ReportDetail lookup, so all three summary
            // methods filter on the same pay codes for the same ReportType.
            reportUtil.Paycode = "BASIC','" + string.Join("','", (from x in reportDT.AsEnumerable() select x.Field<string>("ColumnName").ToString()).ToArray());
            reportUtil.Paycode = reportUtil.Paycode.Replace("CPFEE", "CPFEMP").Replace("CPFER", "CPFEMP").Replace("EPFEE", "EPFEMP").
                                                    Replace("EPFER", "EPFEMP").Replace("GROSS WAGE", "GROSS_WAGE").Replace("NETT WAGE", "NETT_WAGE");

            selectSQL = "DECLARE @RESULTS AS TABLE(\r\nEMP_NO NVARCHAR(15),EMP_NAME NVARCHAR(50),PAYCODE VARCHAR(20),COMPANYCODE VARCHAR(50),AMT_EE FLOAT,\r\n" +
                            "TRANSTYPE VARCHAR(20),GB1 VARCHAR(100),GB2 VARCHAR(100))\r\n" +
                            "Insert Into @RESULTS \r\n" +
                            "select EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,COMPANYCODE," + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + " AMT_EE,TRANSTYPE,\r\n" +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? "RTRIM(ESVR." + GroupBytField1 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy2) ? "RTRIM(ESVR." + GroupBytField2 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                            "FROM EMPLOYEE,P_HTRX P,EMPSERV ESVR\r\n" +
                            "where EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                            "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
                            "AND P.EMPCODE=ESVR.EMP_NO\r\n" +
                            "AND P.PERIOD=ESVR.PERIOD\r\n" +
                            "AND P.PERIOD=@Period \r\n" +
                            "AND ESVR.COMPANY IN ('" + reportUtil.Company + "') \r\n" +
                            "AND ESVR.DEPARTMENT IN ('" + reportUtil.DepFrom + "') \r\n" +
                            "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                            "AND PAYCODE IN ('" + reportUtil.Paycode + "') \r\n" +
                            "AND CYCLE IN ('" + cycle.sCycle + "') \r\n" +
                            query.XQuery + "\r\n" + query.UQuery;

            if (query.WageQuery == "Y")
                selectSQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                selectSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            selectSQL += "ORDER BY EMPLOYEE." + reportUtil.OrderBy + "\r\n";

            // Grouping on both labels gives one row per GB1/GB2 combination present in @RESULTS.
            // With GroupBy2 empty every GB2 is '', so the rows match the GB1-only grouping plus an
            // empty GB2 column.
            reportSQL = "    SELECT distinct Count(distinct EMP_NO)Total,GB1,GB2\r\n" +
                        "    FROM @RESULTS RESULTS \r\n" +
                        "    GROUP BY GB1,GB2";

            selectSQL += reportSQL;

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "Period", period.Value},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1},
                {dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2}
            };

            try
            {
                dbconn.FillTable(selectSQL, false, ref resultDT, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return resultDT;
        }


        /// <summary>
        /// Totals net wages for the period: NETT_WAGE rows for the selected employees, cycles,
        /// companies and departments, excluding TRIAL_RUN 'T', are gathered in the RESULTS CTE and
        /// then split into a positive sum, a negative sum and their total, returned as one row.
        /// </summary>
        public DataTable TMSPayrollBank(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable resultDT = new DataTable();

            // EMPSERV is joined on the same period as the P_HTRX row, so the company and
            // department filters use the employee's service record for that period.
            string selectSQL = "WITH RESULTS AS (\r\n" +
                           "select EMPCODE,AMT_EE,CYCLE from EMPLOYEE,P_HTRX,EMPSERV ESVR \r\n" +
                           "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE \r\n" +
                           "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
                           "AND P_HTRX.EMPCODE=ESVR.EMP_NO\r\n" +
                           "AND P_HTRX.PERIOD=ESVR.PERIOD\r\n" +
                           "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                           "AND P_HTRX.PERIOD =@Period\r\n" +
                           "AND PAYCODE='NETT_WAGE'\r\n" +
                           "AND CYCLE IN ('" + cycle.sCycle + "') \r\n" +
                           "AND ESVR.COMPANY IN ('" + reportUtil.Company + "') \r\n" +
                           "AND ESVR.DEPARTMENT IN ('" + reportUtil.DepFrom + "') \r\n" +
                           "AND P_HTRX.TRIAL_RUN <> 'T' \r\n" +
                            query.XQuery + "\r\n" + query.UQuery + "\r\n";

            // Here Q appends WQuery directly inside the CTE instead of wrapping it in an exclusion
            // subquery, so a non-empty WQuery must start with its own connector, such as AND.
            if (query.WageQuery == "Y")
                selectSQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                selectSQL += query.WQuery + "\r\n";

            // For each CTE row, PAmt sums that employee and cycle's AMT_EE values above zero and
            // NAmt those below zero; a subquery with nothing to sum returns NULL, which isnull
            // turns into 0, and zero amounts fall in neither. Example with one row per employee
            // and cycle: amounts 500 and -20 give Positive 500, Negative -20, Total 480. With no
            // CTE rows the three sums are NULL.
            selectSQL += ")\r\n" +
                         "select sum(isnull(PAmt,0)) Positive,sum(isnull(NAmt,0)) Negative,sum(isnull(PAmt,0))+sum(isnull(NAmt,0)) Total\r\n" +
                         "from\r\n" +
                         "(\r\n" +
                         "  SELECT\r\n" +
                         "  (select sum(isnull(AMT_EE,0)) from RESULTS r1 where r1.EMPCODE=RESULTS.empcode and r1.CYCLE=RESULTS.CYCLE and AMT_EE>0) PAmt,\r\n" +
                         "  (SELECT SUM(isnull(AMT_EE,0)) from RESULTS r1 WHERE r1.EMPCODE=RESULTS.empcode and r1.CYCLE=RESULTS.CYCLE and AMT_EE<0) NAmt\r\n" +
                         "  FROM RESULTS )A";

            // Only @Period is bound; the cycle, company, department and employee lists are spliced
            // into the text.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "Period", period.Value}
            };

            try
            {
                dbconn.FillTable(selectSQL, false, ref resultDT, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return resultDT;
        }

        /// <summary>
        /// Lists each selected employee's thrift and loan figures from THRIFTLOAN with the same
        /// GB1/GB2 labels as the summary reports, using the EMPSERV record of the given period. The
        /// employee's company and department codes must equal that period's service values, while
        /// the company and department filters read the EMPLOYEE columns.
        /// </summary>
        public DataTable TMSThriftLoan(Period period, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1);
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2);
            string GroupBytField1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GroupBytField2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));
            
            DataTable resultDT = new DataTable();

            // One row comes back per THRIFTLOAN row joined to the employee; no cycle or pay-code
            // filter applies to this report.
            string selectSQL = "select EMPLOYEE.EMP_NO,EMP_NAME,SUBSCRIPT,LOAN,INTEREST,DEPOSIT,[TOTAL],\r\n" +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? "RTRIM(ESVR." + GroupBytField1 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                            (!string.IsNullOrEmpty(reportUtil.GroupBy2) ? "RTRIM(ESVR." + GroupBytField2 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + GroupBytField2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                            "FROM EMPLOYEE,THRIFTLOAN,EMPSERV ESVR \r\n" +
                            "where EMPLOYEE.EMP_NO=THRIFTLOAN.EMP_NO \r\n" +
                            "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO \r\n" +
                            "AND ESVR.EMP_NO=THRIFTLOAN.EMP_NO \r\n" +
                            "AND EMPLOYEE.COMPANY_CODE=ESVR.COMPANY \r\n" +
                            "AND EMPLOYEE.DEPARTMENT_CODE=ESVR.DEPARTMENT\r\n" +
                            "AND ESVR.PERIOD=@PERIOD\r\n" +
                            "AND EMPLOYEE.COMPANYCODE IN ('" + reportUtil.Company + "') \r\n" +
                            "AND EMPLOYEE.DEPARTMENT_CODE IN ('" + reportUtil.DepFrom + "') \r\n" +
                            "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                            query.XQuery + "\r\n" + query.UQuery;

            if (query.WageQuery == "Y")
                selectSQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                selectSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";
            // This clause is appended after the wage filter. It keeps an employee whose
            // termination status is neither RE nor TD, or whose termination date is blank, NULL,
            // equal to the literal '01/01/1900', or later than the date built by appending '01' to
            // the period and converting with style 103 (dd/mm/yyyy). The outer parentheses keep
            // the OR from loosening the earlier filters.
            selectSQL += "\r\n AND (EMPLOYEE.TERMINATION_STATUS NOT IN('RE', 'TD')\r\n OR (EMPLOYEE.TERMINATION_DATE = '' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE = '01/01/1900' OR EMPLOYEE.TERMINATION_DATE > CONVERT(datetime, @PERIOD + '01', 103)))";

            selectSQL += "ORDER BY EMPLOYEE." + reportUtil.OrderBy + "\r\n";

            // Period feeds @PERIOD twice: the ESVR.PERIOD match and the date in the termination
            // check.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "Period", period.Value},
                {dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1},
                {dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2}
            };

            try
            {
                dbconn.FillTable(selectSQL, false, ref resultDT, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return resultDT;
        }

        /// <summary>
        /// Returns one employee's master details for a period, with category, cost centre,
        /// department, company and basic salary read from that period's EMPSERV record through
        /// scalar subqueries. Each subquery must find at most one EMPSERV row for the employee and
        /// period, or SQL Server raises an error; when none is found the column is NULL.
        /// </summary>
        public DataTable GetEmployeeInformationByEmpNo(EmployeeQueryItem obj, DbConnect dbconn)
        {
            DataTable resultDT = new DataTable();

            // RTRIM drops trailing blanks from the name and fund codes, and the aliases keep the
            // original column names for callers.
            string selectSQL = " SELECT EMP_NO,RTRIM(EMP_NAME)EMP_NAME,DOB,PAY_GROUP,HIRED_DATE,TERMINATION_DATE, \r\n" +
                           " LAST_PAYMENT_DATE,LOCAL_CURR_CODE,FCURR_CODE,EMPLOYER_CPF_REF, \r\n" +
                           " CATEGORY_CODE = (SELECT CATEGORY FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " COST_CENTRE_CODE = (SELECT COST_CENTRE FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " DEPARTMENT_CODE = (SELECT DEPARTMENT FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " COMPANYCODE = (SELECT COMPANY FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " RTRIM(RFUND_CODE1)RFUND_CODE1, RTRIM(RFUND_CODE2)RFUND_CODE2, \r\n" +
                           " (SELECT " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " FROM EMPSERV WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD)BASIC_SALARY,";

            // Only the exact string MALAYSIA adds the SOCSO, EIS, dependent-child and tax-category
            // columns. The bare COMPANYCODE at the end of this block comes from EMPLOYEE, so that
            // branch returns COMPANYCODE twice.
            if (obj.Country == "MALAYSIA")
            {
                selectSQL += "\r\n (SELECT SOCSO_CLASS FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO)SOCSO_CLASS,\r\n" +
                             " (SELECT EIS_CLASS FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO)EIS_CLASS,\r\n" +
                             " (SELECT DEPENDENT_CHILD FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO)DEPENDENT_CHILD,\r\n" +
                             " (SELECT TAX_CATEGORY FROM TAXCAL WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD)TAX_CATEGORY,COMPANYCODE,";
            }

            // The comma that ends the previous block, in either case, leads into these closing
            // columns and the FROM clause.
            selectSQL += "\r\n IS_SEMI_MTH,PAY_TYPE,FUND_LEVY,PR_APPROVE_DATE,IS_CHG_FUND FROM EMPLOYEE WHERE EMP_NO=@EMP_NO ";
            // Every @ in the text, including those inside the subqueries, is swapped for the
            // connection's parameter prefix, so the SQL matches the keys built with ParamSyntax
            // below.
            selectSQL = selectSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                 {dbconn.ParamSyntax + "PERIOD", obj.Period},
                 {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo}
            };

            try
            {
                // This overload takes dbconn.dbTrans, so the read runs within the connection's
                // current transaction. A non-blank ErrMsg after the call is raised as an
                // exception, so callers see errors as exceptions in both cases.
                dbconn.FillTable(selectSQL, dbconn.dbTrans, resultDT, param);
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

            return resultDT;
        }

        /// <summary>
        /// Same lookup for display, except that FCURR_CODE comes from P_HTRX through a LEFT JOIN on
        /// period and cycle. The employee row is still returned, with FCURR_CODE NULL, when no
        /// payroll row exists, and it appears once per matching P_HTRX row when several exist.
        /// </summary>
        public DataTable GetEmployeeInformationByEmpNoForDisplay(EmployeeQueryItem obj, DbConnect dbconn)
        {
            DataTable resultDT = new DataTable();

            string selectSQL = " SELECT EMPLOYEE.EMP_NO,RTRIM(EMP_NAME)EMP_NAME,DOB,PAY_GROUP,HIRED_DATE,TERMINATION_DATE, \r\n" +
                           " LAST_PAYMENT_DATE,LOCAL_CURR_CODE,P_HTRX.FCURR_CODE,EMPLOYER_CPF_REF, \r\n" +
                           " CATEGORY_CODE = (SELECT CATEGORY FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " COST_CENTRE_CODE = (SELECT COST_CENTRE FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " DEPARTMENT_CODE = (SELECT DEPARTMENT FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " COMPANYCODE = (SELECT COMPANY FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO),\r\n" +
                           " RTRIM(RFUND_CODE1)RFUND_CODE1, RTRIM(RFUND_CODE2)RFUND_CODE2, \r\n" +
                           " (SELECT " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " FROM EMPSERV WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD)BASIC_SALARY,";

            if (obj.Country == "MALAYSIA")
            {
                selectSQL += "\r\n (SELECT SOCSO_CLASS FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO)SOCSO_CLASS,\r\n" +
                             " (SELECT EIS_CLASS FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO)EIS_CLASS,\r\n" +
                             " (SELECT DEPENDENT_CHILD FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO)DEPENDENT_CHILD,\r\n" +
                             " (SELECT TAX_CATEGORY FROM TAXCAL WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD)TAX_CATEGORY,COMPANYCODE,";
                // The Malaysian branch also left-joins EMP_PAYITEM_MY and returns its EPF_CLASS
                // under the name FUND_LEVY, so callers read the same column name in both branches.
                // The WHERE names EMPLOYEE.EMP_NO because EMP_NO now exists in more than one
                // joined table.
                selectSQL += "\r\n IS_SEMI_MTH,PAY_TYPE, EPF_CLASS [FUND_LEVY],PR_APPROVE_DATE,IS_CHG_FUND FROM EMPLOYEE LEFT JOIN EMP_PAYITEM_MY ON EMP_PAYITEM_MY.EMP_NO = EMPLOYEE.EMP_NO LEFT JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PERIOD = @PERIOD AND P_HTRX.CYCLE = @CYCLE WHERE EMPLOYEE.EMP_NO=@EMP_NO ";
            }
            else
            {
                selectSQL += "\r\n IS_SEMI_MTH,PAY_TYPE,FUND_LEVY,PR_APPROVE_DATE,IS_CHG_FUND FROM EMPLOYEE LEFT JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PERIOD = @PERIOD AND P_HTRX.CYCLE = @CYCLE WHERE EMP_NO=@EMP_NO ";
            }
            selectSQL = selectSQL.Replace("@", dbconn.ParamSyntax);

            // CYCLE is used only in the P_HTRX join condition, so a cycle with no payroll rows
            // still returns the employee.
            param = new Dictionary<string, object>
            {
                 {dbconn.ParamSyntax + "PERIOD", obj.Period},
                 {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo},
                 {dbconn.ParamSyntax + "CYCLE", obj.Cycle}

            };

            try
            {
                dbconn.FillTable(selectSQL, dbconn.dbTrans, resultDT, param);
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

            return resultDT;
        }

    }
}
