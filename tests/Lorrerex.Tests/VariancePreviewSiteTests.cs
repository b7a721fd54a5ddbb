using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payment variance page's preview (019 ReportFlex/PaymentVarianceIndex, then PaymentVarianceReport), on the
    /// plainest template the code names. The test removes the rows it adds.
    /// </summary>
    public class VariancePreviewSiteTests
    {
        private readonly string key = "H" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private Dictionary<string, object> E => new Dictionary<string, object> { { "@E", key } };

        private static string Option(string html, string select, string holding)
        {
            Match list = Regex.Match(html, "<select[^>]*name=\"" + Regex.Escape(select) + "\".*?</select>", RegexOptions.Singleline);
            foreach (Match o in Regex.Matches(list.Value, "<option[^>]*value=\"([^\"]*)\""))
            {
                string value = System.Net.WebUtility.HtmlDecode(o.Groups[1].Value);
                if (value.Contains(holding)) return value;
            }
            throw new Exception("no option holding " + holding + " in " + select);
        }

        private static FlexCel.XlsAdapter.XlsFile Workbook(byte[] file)
        {
            Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
            var xls = new FlexCel.XlsAdapter.XlsFile(true);
            xls.Open(new System.IO.MemoryStream(file));
            xls.ActiveSheet = 1;
            return xls;
        }

        private static string[] Cells(FlexCel.XlsAdapter.XlsFile xls, int row, int first, int count) =>
            Enumerable.Range(first, count).Select(c => Convert.ToString(xls.GetCellValue(row, c), System.Globalization.CultureInfo.InvariantCulture)).ToArray();

        /// <summary>
        /// The preview by employee, then its Excel export: the employee's basic pay of the October 2025 run (4,800)
        /// and of the November run (5,000) on one line with the 200 rise, for the cycles the index ticked.
        /// </summary>
        [Fact]
        public void PaymentVariancePreviewExportsTheEmployeesPayOfBothPeriods()
        {
            try
            {
                Run(E, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB) VALUES (@E, 'PV ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202510', 'DEMO', 4800, 'A'), (@E, '202511', 'DEMO', 5000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES
 ('202510', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', 'F'), ('202511', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', 'F')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    string preview = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202510") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202511") },
                        { "mtsddlEmployee$txtValue", key }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", "E" }, { "btnPreview", "btnPreview" },
                    });
                    var xls = Workbook(site.PostBackForFile("ReportFlex/PaymentVarianceReport.aspx", preview, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                    int line = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key && Convert.ToString(xls.GetCellValue(r, 4)) == "BASIC");
                    Assert.Equal(new[] { "4800", "5000", "200" }, Cells(xls, line, 6, 3));
                }
            }
            finally { Run(E, "DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E"); }
        }

        /// <summary>
        /// The preview's other layouts, two departments picked: by department (the employee's basic pay of the October
        /// and November 2025 runs under his department), by company (his basic pay under his pay lines' company, his CPF ordinary wages under his
        /// service record's company), by salary (his basic pay), the head counts (his department's one paid employee in both periods) and
        /// by allowance (his transport allowance), each with its variance.
        /// </summary>
        [Fact]
        public void PaymentVariancePreviewExportsItsOtherLayouts()
        {
            try
            {
                Run(E, @"INSERT INTO CODE (CATEGORY, CODE, [DESC], ISACTIVE) VALUES ('DEP', @E, 'DEPT ' + @E, 1);
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE, DOB) VALUES (@E, 'PV ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY, EMP_STATUS) VALUES (@E, '202510', @E, @E, 4800, 'A'), (@E, '202511', @E, @E, 5000, 'A');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, ACTUAL_AW_PAID) VALUES (@E, '202510', 'E', 4800, 0, 0), (@E, '202511', 'E', 5000, 0, 0);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, DEPARTMENT, TRIAL_RUN) VALUES
 ('202510', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', @E, 'F'),
 ('202510', 'E', @E, 'TRANSPRT', 'WAGES', 200, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E, 'TRANSPRT', 'WAGES', 250, 0, 'DEMO', @E, 'F')");
                string dept = key + "(DEPT " + key + ")";
                var layouts = new[]
                {
                    ("D", 1, dept, 2, "BASIC", 4, new[] { "4800", "5000", "200" }),
                    ("C", 1, key, 2, "CPFOWWAGE", 4, new[] { "4800", "5000", "200" }),
                    ("C", 1, "DEMO(Demo Company Pte Ltd)", 2, "BASIC", 4, new[] { "4800", "5000", "200" }),
                    ("S", 1, key, 1, key, 6, new[] { "4800", "5000", "200" }),
                    ("HC", 1, dept, 1, dept, 3, new[] { "1", "1", "0" }),
                    ("A", 1, key, 4, "TRANSPRT", 6, new[] { "200", "250", "50" }),
                };
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    foreach (var (option, col, value, col2, value2, first, expected) in layouts)
                    {
                        string page = site.Get(path);
                        string preview = site.PostBack(path, page, new Dictionary<string, string>
                        {
                            { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202510") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202511") },
                            { "mtsddlDepartment$txtValue", "GEN," + key }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", option }, { "btnPreview", "btnPreview" },
                        });
                        var xls = Workbook(site.PostBackForFile("ReportFlex/PaymentVarianceReport.aspx", preview, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                        int line = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, col)) == value && Convert.ToString(xls.GetCellValue(r, col2)) == value2);
                        Assert.True(expected.SequenceEqual(Cells(xls, line, first, 3)), option + ": " + string.Join(" ", Cells(xls, line, 1, 8)));
                    }
                }
            }
            finally { Run(E, "DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = @E"); }
        }
    }
}
