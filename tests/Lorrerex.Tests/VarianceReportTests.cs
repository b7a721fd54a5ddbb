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
    /// The payment variance report (019 ReportFlex/PaymentVarianceIndex) against the started program: two final pay
    /// runs of an employee of the test's own, compared by employee. The rows are removed again afterwards.
    /// </summary>
    public class VarianceReportTests
    {
        private readonly string key = "V" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private void Exec(string sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            try { Assert.True(db.ExecuteNonQuery(sql, false, new Dictionary<string, object> { { "@E", key } }), db.ErrMsg); }
            finally { db.CloseConnection(); }
        }

        // The value of the option of a page's select whose value holds the given text.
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

        /// <summary>
        /// The report by employee from its page (Excel): between the December 2025 run (basic 4,800) and the January
        /// 2026 run (basic 5,000) the employee's basic pay line shows both amounts and the 200 rise.
        /// </summary>
        [Fact]
        public void PaymentVarianceByEmployeeShowsTheRiseBetweenTwoRuns()
        {
            Exec(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB) VALUES (@E, 'VAR ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202512', 'DEMO', 4800, 'A');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202512', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202512") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202601") },
                        { "mtsddlEmployee$txtValue", key }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", "E" }, { "btnNewExcel", "btnNewExcel" },
                    });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    xls.ActiveSheet = 1;
                    int row = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key && Convert.ToString(xls.GetCellValue(r, 4)) == "BASIC");
                    Assert.Equal("VAR " + key, Convert.ToString(xls.GetCellValue(row, 2)));
                    Assert.Equal(new[] { "4800", "5000", "200" }, Enumerable.Range(6, 3).Select(c => Convert.ToString(xls.GetCellValue(row, c), System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            finally { Exec("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E"); }
        }

        /// <summary>
        /// The same report in its portrait format (Excel): the employee's basic pay line of the two runs, on the
        /// portrait template.
        /// </summary>
        [Fact]
        public void PaymentVarianceByEmployeePortraitShowsBothRunsAmounts()
        {
            Exec(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB) VALUES (@E, 'VAR ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202512', 'DEMO', 4800, 'A');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5100, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202512', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5100, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202512") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202601") },
                        { "mtsddlEmployee$txtValue", key }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", "E" }, { "ddlReportFormat", "P" },
                        { "btnNewExcel", "btnNewExcel" },
                    });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    xls.ActiveSheet = 1;
                    int row = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key && Convert.ToString(xls.GetCellValue(r, 4)) == "BASIC");
                    Assert.Equal(new[] { "4800", "5100", "300" }, Enumerable.Range(6, 3).Select(c => Convert.ToString(xls.GetCellValue(row, c), System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            finally { Exec("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E"); }
        }
    }
}
