using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payment variance page's head counts (019 ReportFlex/PaymentVarianceIndex, print option HC), on the plainest
    /// templates the code names. The test removes the rows it adds.
    /// </summary>
    public class VarianceHeadCountSiteTests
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

        /// <summary>
        /// Head counts (Excel): the test's department has two employees in service and paid in October 2025 (one leaving
        /// on 15 October) and three in November (two hired then; a fourth in service but unpaid is not counted); its line
        /// shows 2, 3 and the variance 1.
        /// </summary>
        [Fact]
        public void PaymentVarianceHeadCountsCountTheDepartmentsPaidEmployeesOfBothPeriods()
        {
            try
            {
                Run(E, @"INSERT INTO CODE (CATEGORY, CODE, [DESC], ISACTIVE) VALUES ('DEP', @E, 'DEPT ' + @E, 1);
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE, DOB, TERMINATION_DATE) VALUES
 (@E, 'HC ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01', NULL), (@E + 'V', 'LEFT ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01', '2025-10-15'),
 (@E + 'H', 'NEW ' + @E, 'DEMO', 'DEMO', @E, '2025-11-03', '1990-01-01', NULL), (@E + 'I', 'NEW2 ' + @E, 'DEMO', 'DEMO', @E, '2025-11-03', '1990-01-01', NULL),
 (@E + 'U', 'UNPAID ' + @E, 'DEMO', 'DEMO', @E, '2025-11-03', '1990-01-01', NULL);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY, EMP_STATUS) VALUES (@E, '202510', 'DEMO', @E, 4800, 'A'), (@E, '202511', 'DEMO', @E, 5000, 'A'),
 (@E + 'V', '202510', 'DEMO', @E, 3000, 'A'), (@E + 'H', '202511', 'DEMO', @E, 1100, 'A'), (@E + 'I', '202511', 'DEMO', @E, 1200, 'A'), (@E + 'U', '202511', 'DEMO', @E, 1300, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, DEPARTMENT, TRIAL_RUN) VALUES ('202510', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', @E, 'F'),
 ('202511', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', @E, 'F'), ('202510', 'E', @E + 'V', 'BASIC', 'WAGES', 1500, 0, 'DEMO', @E, 'F'),
 ('202511', 'E', @E + 'H', 'BASIC', 'WAGES', 1100, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E + 'I', 'BASIC', 'WAGES', 1200, 0, 'DEMO', @E, 'F')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202510") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202511") },
                        { "ckbFullMonth", "on" }, { "radioBLPrintBy", "HC" }, { "btnNewExcel", "btnNewExcel" },
                    });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    int dept = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key + "(DEPT " + key + ")");
                    Assert.Equal(new[] { "2", "3", "1" }, Enumerable.Range(3, 3).Select(c => Convert.ToString(xls.GetCellValue(dept, c), System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            finally { Run(E, "DELETE FROM P_HTRX WHERE DEPARTMENT = @E; DELETE FROM EMPSERV WHERE DEPARTMENT = @E; DELETE FROM EMPLOYEE WHERE DEPARTMENT_CODE = @E; DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = @E"); }
        }
    }
}
