using System;
using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The year-to-date report (ReportFlex/YTDDetailReportIndex) and the pay history report (ReportFlex/PayHistoryReports),
    /// driven over HTTP signed in as ADMIN on pay history rows the tests add and remove.
    /// </summary>
    public class YtdReportSiteTests
    {
        /// <summary>
        /// The YTD report's Excel export (no grouping, full month, template Upload/ReportFlex/YTDReport_5_5_0.xls): the
        /// employee's bonus paid in two cycles of the period is one line with its sum.
        /// </summary>
        [Fact]
        public void YtdReportExportsTheEmployeesPayOfTheYear()
        {
            string emp = "YT" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            // The page lists the departments and cost centres there are, from the first to the last: he stands in GEN and in one of
            // them if any (none is seeded).
            object cst = Read("SELECT MIN(CODE) FROM CODE WHERE CATEGORY = 'CST'").Rows[0][0];
            string cc = cst == DBNull.Value ? "NULL" : "'" + cst.ToString().Trim() + "'";
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Ytd Tan " + emp + "', 'DEMO', 'DEMO', 'GEN', " + cc + ", '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, NEW_SALARY) VALUES ('" + emp + "', '202601', 'DEMO', 'GEN', " + cc + ", 3000)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BONUS', 'BONUS', 1200, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'M', '" + emp + "', 'DEMO', 'BONUS', 'BONUS', 345, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/YTDDetailReportIndex.aspx";
                    string book = WebSite.WorkbookText(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "ckbFullMonth", "on" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Contains("FROM PERIOD 202601 TO 202601", book);
                    Assert.Contains(emp + "\tBONUS\t1545\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// The Excel export as MYADMIN after the seeded Malaysian run (template Upload/ReportFlex/Malaysia/YTDReport_5_5_0.xls):
        /// each employee's basic pay of the year and the company's total of it.
        /// </summary>
        [Fact]
        public void YtdReportListsTheSeededMalaysianRun()
        {
            using (new SeededPayRun("MYADMIN", "MY00001", "MY00002"))
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "ReportFlex/YTDDetailReportIndex.aspx";
                string book = WebSite.WorkbookText(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                {
                    { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ddlFromEmployee", "MY00001" }, { "ddlToEmployee", "MY00002" },
                    { "ckbFullMonth", "on" }, { "btnExportToExcel", "btnExportToExcel" },
                }));
                Assert.Contains("MY00001\tAHMAD BIN ISMAIL\tBASIC\t4000\t", book);
                Assert.Contains("MY00002\tTAN WEI MING\tBASIC\t5500\t", book);
                Assert.Contains("\n9500\t9500\t", book);
            }
        }
    }
}
