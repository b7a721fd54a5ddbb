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
    }
}
