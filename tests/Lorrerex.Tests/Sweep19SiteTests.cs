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
    /// <summary>The report pages of 019 ReportFlex mended in the issue 19 sweep, over HTTP on the started program, signed in as ADMIN.</summary>
    public class Sweep19SiteTests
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

                    IWorkbook wb = WorkbookFactory.Create(new MemoryStream(book));
                    var text = new StringBuilder();
                    foreach (IRow row in wb.GetSheetAt(0))
                    {
                        foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
                        text.Append('\n');
                    }
                    // His department heads a column, and his category's row counts him once, under it alone.
                    Assert.Matches("DEP\t(?:[^\t\n]+\t)*" + dep + "\t", text.ToString());
                    Assert.Matches("CAT : " + cat + "\t(?:0\t)*1\t(?:0\t)*SUM\\(", text.ToString());
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
