using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The report pages of 019 ReportFlex (matrix and CPF maximum reports) over HTTP on the started program, signed in as ADMIN.</summary>
    public class MatrixCpfReportSiteTests
    {
        // The matrix report (MatrixIndex, head count, Excel): the employees are counted by the department (X axis) and
        // category (Y axis) codes ticked on the page.
        [Fact]
        public void MatrixReportCountsTheEmployeesByTheTickedCodesOfBothAxes()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "MX" + id, dep = "MD" + id, cat = "MC" + id;
            string[] cleanup = { "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE IN ('" + dep + "', '" + cat + "')" };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Matrix dept " + id + "', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + cat + "', 'Matrix cat " + id + "', 'CAT', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, DEPARTMENT_CODE, CATEGORY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Matrix Lee " + id + "', 'DEMO', '" + dep + "', '" + cat + "', '2015-03-01')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    const string page = "ReportFlex/MatrixIndex.aspx";
                    var fields = new Dictionary<string, string> { { "ddlAxisX", "DEP" }, { "ddlAxisY", "" }, { "ddlRow1", "" }, { "ddlRow2", "" } };
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>(fields) { { "__EVENTTARGET", "ddlAxisX" } });
                    fields["ddlAxisY"] = "CAT";
                    html = site.PostBack(page, html, new Dictionary<string, string>(fields) { { "__EVENTTARGET", "ddlAxisY" } });
                    foreach (Match m in Regex.Matches(html, "name=\"(Grid(?:AxisX|AxisY)\\$ctl\\d+\\$itemCheckbox\\d)\""))
                        fields[m.Groups[1].Value] = "on";
                    html = site.PostBack(page, html, new Dictionary<string, string>(fields) { { "btnExportExcel", "btnExportExcel" } });
                    byte[] book = site.PostBackForFile(page, html, new Dictionary<string, string>(fields) { { "radioPrintOption", "A" }, { "btnPreview", "btnPreview" } });

                    string text = Text(book);
                    // His department heads a column, and his category's row counts him once, under it alone.
                    Assert.Matches("DEP\t(?:[^\t\n]+\t)*" + dep + "\t", text);
                    Assert.Matches("CAT : " + cat + "\t(?:0\t)*1\t(?:0\t)*SUM\\(", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The CPF max report (CPFMaxReportIndex, summary, then CPFMaxReport's Excel export): the employee's CPF wages and
        // contributions of the login period from his YTDEMPL row.
        [Fact]
        public void CpfMaxReportSummaryListsTheEmployeesCpfOfThePeriod()
        {
            string emp = "CM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, FUND_LEVY, HIRED_DATE) VALUES ('" + emp + "', 'Cpfmax Ng', 'DEMO', 'CLASS1', '2015-03-01')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, ACTUAL_AW_PAID, EMPLOYEECPF, EMPLOYERCPF) VALUES ('" + emp + "', '202601', 'E', 6000, 0, 0, 1200, 1020)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Post("ReportFlex/CPFMaxReportIndex.aspx", new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "S" }, { "btnPreview", "btnPreview" },
                    });
                    byte[] book = site.PostBackForFile("ReportFlex/CPFMaxReport.aspx", html, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } });
                    string text = Text(book);
                    Assert.Contains(emp + "\tCpfmax Ng\t", text);
                    Assert.Contains(emp + "\t202601\t6000\t0\t0\t1200\t1020\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>A workbook's first sheet, its cells' text row by row, tab-separated.</summary>
        private static string Text(byte[] book)
        {
            IWorkbook wb = WorkbookFactory.Create(new MemoryStream(book));
            var text = new StringBuilder();
            foreach (IRow row in wb.GetSheetAt(0))
            {
                foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
                text.Append('\n');
            }
            return text.ToString();
        }
    }
}
