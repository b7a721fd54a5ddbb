using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The query selection (Query/QuerySelection) over HTTP on the started program (host/start.sh), signed in as ADMIN.
    /// </summary>
    public class QuerySelectionSiteTests
    {
        // A query saved in the query expert (employee number other than B) is picked by a click on its row; the
        // payroll report of 202601 run afterwards over the employee range A to C lists A and C, paid, and not B.
        [Fact]
        public void QueryPickedByItsRowLimitsThePayrollReportToItsEmployees()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string name = "QS" + id, dep = "DQ" + id, cst = "CQ" + id;
            var emps = new[] { "PQ" + id + "A", "PQ" + id + "B", "PQ" + id + "C" };
            var cleanup = new List<string>
            {
                "DELETE FROM REPORTDTL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')",
                "DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')",
                "DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", "DELETE FROM CODE WHERE CODE IN ('" + dep + "', '" + cst + "')",
            };
            foreach (string emp in emps)
                cleanup.AddRange(new[] { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" });
            try
            {
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Query dept', 'DEP')",
                    "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + cst + "', 'Query cost centre', 'CST')");
                foreach (string emp in emps)
                {
                    Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE, SEX, DOB, HIRED_DATE) VALUES ('" + emp + "', 'Query Tan " + emp + "', 'S7654321D', 'DEMO', 'DEMO', '" + dep + "', '" + cst + "', 'M', '1980-05-01', '2015-03-01')",
                        "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT, COST_CENTRE) VALUES ('" + emp + "', '202601', 'DEMO', 2100, '" + dep + "', '" + cst + "')");
                    foreach (string paycode in new[] { "BASIC", "GROSS_WAGE", "BANKAMT" })
                        Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', '" + paycode + "', 'WAGES', 2100, 0)");
                }
                using (var site = new WebSite())
                {
                    site.SignIn();

                    // The query expert: a new query of one line, EMPLOYEE.EMP_NO <> B.
                    const string expert = "Query/N_New_QueryExpert.aspx";
                    string page = site.PostBack(expert, site.Get(expert), new Dictionary<string, string> { { "btnNewQuery", "btnNewQuery" } });
                    var rows = new List<string>();
                    foreach (Match m in Regex.Matches(page, "name=\"(gvQueryBuilder\\$ctl\\d+)\\$txtTableName\""))
                        rows.Add(m.Groups[1].Value);
                    var save = new Dictionary<string, string>
                    {
                        { "txtNewQueryName", name }, { "txtNewQueryDescr", "query selection test" }, { "ddlIsShared", "0" }, { "hfAddNew", "addnew" },
                        { rows[0] + "$txtTableName", "EMPLOYEE" }, { rows[0] + "$txtColumnName", "EMP_NO" }, { rows[0] + "$txtHeader", "Employee No" },
                        { rows[0] + "$txtDataType", "NVARCHAR" }, { rows[0] + "$txtFieldValue", emps[1] }, { "btnSaveQuery", "btnSaveQuery" },
                    };
                    foreach (string row in rows)
                    {
                        save[row + "$ddlOp"] = row == rows[0] ? "<>" : "=";
                        save[row + "$ddlRel"] = row == rows[rows.Count - 1] ? "---" : "AND";
                    }
                    Assert.Matches("<option selected=\"selected\" value=\"\\d+\">" + name + "<", site.PostBack(expert, page, save));

                    // The query selection: the click on the query's row posts the grid's Select of that row.
                    const string path = "Query/QuerySelection.aspx";
                    page = site.Get(path);
                    Match row0 = Regex.Match(page, "<tr[^>]*onclick=\"javascript:__doPostBack\\(&#39;gvQueryCodes&#39;,&#39;(Select\\$\\d+)&#39;\\)\">\\s*<td>" + name + "</td>");
                    Assert.True(row0.Success, "the query is not listed");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "gvQueryCodes" }, { "__EVENTARGUMENT", row0.Groups[1].Value } });
                    Assert.Contains("You have selected the query, " + name + ".", page);
                    Assert.Contains("value=\"" + name + " - query selection test\"", page);

                    // The payroll report (landscape detail, Excel) of 202601 cycle E over the employees A to C.
                    const string report = "ReportFlex/PayRollIndex.aspx";
                    byte[] book = site.PostBackForFile(report, site.Get(report), new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFromEmployee", emps[0] }, { "ddlToEmployee", emps[2] },
                        { "ddlDepartmentFrom", dep }, { "ddlDepartmentTo", dep }, { "ddlCostCentreFrom", cst }, { "ddlCostCentreTo", cst },
                        { "ddlGroupby1", "" }, { "ddlGroupby2", "" }, { "ddlReportType", "D" }, { "ddlReportFormat", "L" },
                        { "btnExcelExport", "btnExcelExport" },
                    });
                    string text = WebSite.WorkbookText(book);
                    Assert.Contains(emps[0] + "\tBasic Salary\t2100\t", text);
                    Assert.Contains(emps[2] + "\tBasic Salary\t2100\t", text);
                    Assert.DoesNotContain(emps[1], text);
                }
            }
            finally
            {
                Run(cleanup.ToArray());
            }
        }
    }
}
