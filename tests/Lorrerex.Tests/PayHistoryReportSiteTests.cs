using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The pay history report (019 ReportFlex/PayHistoryIndex) by department, cost centre and company, and its
    /// preview (PayHistoryReports), over HTTP signed in as ADMIN. Each test removes the rows it adds.
    /// </summary>
    public class PayHistoryReportSiteTests
    {
        private const string Page = "ReportFlex/PayHistoryIndex.aspx";
        private readonly string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
        private string Emp => "PH" + id;

        /// <summary>An employee paid 3456 in the login period 202601 (cycle E) in a department and cost centre of his own.</summary>
        private string[] PaidEmployee()
        {
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + Emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + Emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + Emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + Emp + "'", "DELETE FROM CODE WHERE CODE = 'D" + id + "' OR CODE = 'C" + id + "'",
            };
            Run(cleanup);
            string pay = "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + Emp + "', 'DEMO', 'D" + id + "', 'C" + id + "', ";
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, SEX, DOB, HIRED_DATE) VALUES ('" + Emp + "', 'History Tan " + Emp + "', 'S7654321D', 'DEMO', 'M', '1980-05-01', '2015-03-01')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, DEPARTMENT, COMPANYCODE, OLD_SALARY, NEW_SALARY, IS_DELETE) VALUES ('" + Emp + "', 'NEW', '2015-03-01', '2015-03-01', 'D" + id + "', 'DEMO', 0, 3456, 0)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY) VALUES ('" + Emp + "', '202601', 'DEMO', 'D" + id + "', 3456)",
                pay + "'BASIC', 'WAGES', 3456, 0)", pay + "'GROSS_WAGE', '', 3456, 0)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + id + "', 'History dept', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('C" + id + "', 'History cost centre', 'CST', 1)");
            return cleanup;
        }

        private static string WorkbookText(byte[] file)
        {
            Assert.False(Encoding.UTF8.GetString(file, 0, Math.Min(300, file.Length)).Contains("<html"), Encoding.UTF8.GetString(file));
            IWorkbook wb = WorkbookFactory.Create(new MemoryStream(file));
            var text = new StringBuilder();
            foreach (IRow row in wb.GetSheetAt(0))
            {
                foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
                text.Append('\n');
            }
            return text.ToString();
        }

        // The Excel export grouped by department, by cost centre and by company: the employee's basic pay of the period
        // stands under his department and his cost centre, and the company's line of basic pay holds it.
        [Fact]
        public void PayHistoryExcelGroupsThePayByDepartmentCostCentreAndCompany()
        {
            string[] cleanup = PaidEmployee();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    var cases = new Dictionary<string, KeyValuePair<string, string>[]>
                    {
                        { "RadioBtnDepartment", new[] { new KeyValuePair<string, string>("ddlDepFrom", "D" + id), new KeyValuePair<string, string>("ddlDepTo", "D" + id) } },
                        { "RadioBtnCostCentre", new[] { new KeyValuePair<string, string>("ddlCostcentreFrom", "C" + id), new KeyValuePair<string, string>("ddlCostcentreTo", "C" + id) } },
                        { "RadioBtnCompany", new KeyValuePair<string, string>[0] },
                    };
                    var books = new Dictionary<string, string>();
                    foreach (var c in cases)
                    {
                        var fields = new Dictionary<string, string>
                        {
                            { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbFullMonth", "on" }, { c.Key, c.Key }, { "btnExportExcel", "btnExportExcel" },
                        };
                        foreach (var f in c.Value) fields[f.Key] = f.Value;
                        books[c.Key] = WorkbookText(site.PostBackForFile(Page, site.Get(Page), fields));
                    }
                    Assert.Contains("PAY HISTORY REPORT BY DEPARTMENT", books["RadioBtnDepartment"]);
                    Assert.Contains("D" + id + "(History dept)\tO\tBASIC SALARY\tWAGES\t3456\t3456\t", books["RadioBtnDepartment"]);
                    Assert.Contains("C" + id + "(History cost centre)\tO\tBASIC SALARY\tWAGES\t3456\t3456\t", books["RadioBtnCostCentre"]);
                    Match company = Regex.Match(books["RadioBtnCompany"], "DEMO\\(Demo Company Pte Ltd\\)\tO\tBASIC SALARY\tWAGES\t([0-9.]+)\t");
                    Assert.True(company.Success && double.Parse(company.Groups[1].Value) >= 3456, books["RadioBtnCompany"]);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The Excel export by employee as MYADMIN after the seeded Malaysian run (template Upload/ReportFlex/Malaysia/
        // PayHistoryReport_EMP.xls): both employees and their basic pay of the period.
        [Fact]
        public void PayHistoryExcelListsTheSeededMalaysianRun()
        {
            using (new SeededPayRun("MYADMIN", "MY00001", "MY00002"))
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                string book = WorkbookText(site.PostBackForFile(Page, site.Get(Page), new Dictionary<string, string>
                {
                    { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbFullMonth", "on" }, { "ddlFromEmployee", "MY00001" },
                    { "ddlToEmployee", "MY00002" }, { "RadioBtnEmployee", "RadioBtnEmployee" }, { "btnExportExcel", "btnExportExcel" },
                }));
                Assert.Contains("MY00001\tAHMAD BIN ISMAIL\t", book);
                Assert.Contains("MY00001\tBASIC SALARY\tWAGES\t4000\t4000\t", book);
                Assert.Contains("MY00002\tBASIC SALARY\tWAGES\t5500\t5500\t", book);
            }
        }

        // The Excel export of the print-all option for a period without pay (202602): the report comes back instead of an
        // error (single company: PAYTABLE has no row to take the company from, nor a GROSS WAGES row to average).
        [Fact]
        public void PayHistoryExcelPrintAllOfAPeriodWithoutPayDoesNotFail()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                byte[] file = site.PostBackForFile(Page, site.Get(Page), new Dictionary<string, string>
                {
                    { "ddlPeriodFrom", "202602" }, { "ddlPeriodTo", "202602" }, { "ckbFullMonth", "on" }, { "RadioButtonPrintAll", "RadioButtonPrintAll" },
                    { "btnExportExcel", "btnExportExcel" },
                });
                Assert.Contains("PAY HISTORY REPORT", WorkbookText(file));
            }
        }

        // The Excel export by department (detailed), which has no fixed template: the page says so instead of failing.
        [Fact]
        public void PayHistoryExcelByDepartmentDetailedSaysTheTemplateIsMissing()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string page = site.PostBack(Page, site.Get(Page), new Dictionary<string, string>
                {
                    { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbFullMonth", "on" },
                    { "RadioBtnDepartmentDetailed", "RadioBtnDepartmentDetailed" }, { "btnExportExcel", "btnExportExcel" },
                });
                Assert.Contains("Invalid file path for template!", page);
            }
        }

        // The preview (Preview by employee, then PayHistoryReports): the preview page gets the index's choices and sends
        // the employee's pay history of the period as a PDF.
        [Fact]
        public void PayHistoryPreviewSendsTheEmployeesPayOfThePeriod()
        {
            string[] cleanup = PaidEmployee();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    byte[] pdf = site.PostBackForFile(Page, site.Get(Page), new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbFullMonth", "on" }, { "ddlFromEmployee", Emp },
                        { "ddlToEmployee", Emp }, { "RadioBtnEmployee", "RadioBtnEmployee" }, { "btnPreview", "btnPreview" },
                    });
                    Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
                    string cells = string.Join("|", Regex.Matches(WebSite.PdfText(pdf), "\\((.*?)\\)Tj").Cast<Match>().Select(m => m.Groups[1].Value));
                    Assert.Contains(Emp + "|History Tan " + Emp + "|D" + id + "|", cells);
                    Assert.Contains(Emp + "|BASIC SALARY|O|WAGES|3456|3456|", cells);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
