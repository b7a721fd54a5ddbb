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
    /// Report layouts whose template workbooks came with no part, run from their pages on the plainest templates
    /// beside the ones the code names. Each test adds its own rows and removes them again.
    /// </summary>
    public class ReportTemplateSiteTests
    {
        private readonly string key = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private void Exec(string sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            try { Assert.True(db.ExecuteNonQuery(sql, false, new Dictionary<string, object> { { "@E", key } }), db.ErrMsg); }
            finally { db.CloseConnection(); }
        }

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
        /// Payment variance summary by department (Excel): two employees of the test's department, basic pay 4,800 and
        /// 1,000 in October 2025, 5,000 and 1,100 in November; the department's basic pay line sums both runs.
        /// </summary>
        [Fact]
        public void PaymentVarianceSummaryByDepartmentSumsTheDepartmentsPayCode()
        {
            try
            {
                Exec(@"INSERT INTO CODE (CATEGORY, CODE, [DESC], ISACTIVE) VALUES ('DEP', @E, 'DEPT ' + @E, 1);
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE, DOB) VALUES (@E, 'VAR ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE, DOB) VALUES (@E + 'B', 'VAR ' + @E + 'B', 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202511', 'DEMO', 5000, 'A'), (@E + 'B', '202511', 'DEMO', 1100, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, DEPARTMENT, TRIAL_RUN) VALUES
 ('202510', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', @E, 'F'),
 ('202510', 'E', @E + 'B', 'BASIC', 'WAGES', 1000, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E + 'B', 'BASIC', 'WAGES', 1100, 0, 'DEMO', @E, 'F')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    var xls = Workbook(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202510") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202511") },
                        { "mtsddlDepartment$txtValue", key }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", "D" }, { "btnNewExcel", "btnNewExcel" },
                    }));
                    int dept = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key);
                    Assert.Equal("BASIC", Convert.ToString(xls.GetCellValue(dept + 1, 2)));
                    Assert.Equal(new[] { "5800", "6100", "300" }, Cells(xls, dept + 1, 5, 3));
                }
            }
            finally { Exec("DELETE FROM P_HTRX WHERE DEPARTMENT = @E; DELETE FROM EMPSERV WHERE EMP_NO IN (@E, @E + 'B'); DELETE FROM EMPLOYEE WHERE DEPARTMENT_CODE = @E; DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = @E"); }
        }

        /// <summary>
        /// Payment variance by allowance (Excel): an employee of the test's department with basic pay 4,800 and a
        /// transport allowance of 200 in October 2025, 5,000 and 250 in November; a line per pay code and their total.
        /// </summary>
        [Fact]
        public void PaymentVarianceByAllowanceListsTheEmployeesAllowances()
        {
            try
            {
                Exec(@"INSERT INTO CODE (CATEGORY, CODE, [DESC], ISACTIVE) VALUES ('DEP', @E, 'DEPT ' + @E, 1);
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE, DOB) VALUES (@E, 'VAR ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202511', 'DEMO', 5000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, DEPARTMENT, TRIAL_RUN) VALUES
 ('202510', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', @E, 'F'),
 ('202510', 'E', @E, 'TRANSPRT', 'WAGES', 200, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E, 'TRANSPRT', 'WAGES', 250, 0, 'DEMO', @E, 'F')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    var xls = Workbook(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202510") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202511") },
                        { "mtsddlDepartment$txtValue", key }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", "A" }, { "btnNewExcel", "btnNewExcel" },
                    }));
                    int line = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key && Convert.ToString(xls.GetCellValue(r, 4)) == "TRANSPRT");
                    Assert.Equal(new[] { "200", "250", "50" }, Cells(xls, line, 6, 3));
                    int total = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 5)) == "Total");
                    Assert.Equal(new[] { "5000", "5250" }, Cells(xls, total, 6, 2));
                }
            }
            finally { Exec("DELETE FROM P_HTRX WHERE DEPARTMENT = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE DEPARTMENT_CODE = @E; DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = @E"); }
        }

        /// <summary>
        /// Payment variance summary by salary (Excel): in the test's department an employee paid 4,800 then 5,000, one
        /// hired in November (1,100) and one who left in October (1,500 paid of a 3,000 salary): a line per employee,
        /// the count and totals, the new hire and the leaver.
        /// </summary>
        [Fact]
        public void PaymentVarianceSummaryBySalaryListsNewHiresAndLeavers()
        {
            try
            {
                Exec(@"INSERT INTO CODE (CATEGORY, CODE, [DESC], ISACTIVE) VALUES ('DEP', @E, 'DEPT ' + @E, 1);
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE, DOB) VALUES (@E, 'VAR ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01'),
 (@E + 'H', 'NEW ' + @E, 'DEMO', 'DEMO', @E, '2025-11-03', '1990-01-01'), (@E + 'V', 'LEFT ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01');
 INSERT INTO TERMINATION (EMP_NO, TERMINATION_DATE) VALUES (@E + 'V', '2025-10-15');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E + 'V', '202510', 'DEMO', 3000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, DEPARTMENT, TRIAL_RUN) VALUES
 ('202510', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', @E, 'F'), ('202511', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', @E, 'F'),
 ('202511', 'E', @E + 'H', 'BASIC', 'WAGES', 1100, 0, 'DEMO', @E, 'F'), ('202510', 'E', @E + 'V', 'BASIC', 'WAGES', 1500, 0, 'DEMO', @E, 'F')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    var xls = Workbook(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202510") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202511") },
                        { "mtsddlDepartment$txtValue", key }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", "S" }, { "btnNewExcel", "btnNewExcel" },
                    }));
                    int Row(string a) => Enumerable.Range(1, xls.RowCount).First(r => Convert.ToString(xls.GetCellValue(r, 1)) == a);
                    Assert.Equal(new[] { "4800", "5000", "200" }, Cells(xls, Row(key), 6, 3));
                    Assert.Equal(new[] { "1500", "0", "-1500" }, Cells(xls, Row(key + "V"), 6, 3));
                    int total = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 5)) == "Total");
                    Assert.Equal("Employees: 3", Convert.ToString(xls.GetCellValue(total, 1)));
                    Assert.Equal(new[] { "6300", "6100", "-200" }, Cells(xls, total, 6, 3));
                    int hired = Enumerable.Range(total, xls.RowCount - total + 1).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key + "H");
                    Assert.Equal("NEW " + key, Convert.ToString(xls.GetCellValue(hired, 2)));
                    Assert.Equal(new DateTime(2025, 11, 3), DateTime.FromOADate(Convert.ToDouble(xls.GetCellValue(hired, 3))));
                    int left = Enumerable.Range(total, xls.RowCount - total + 1).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key + "V");
                    Assert.Equal(new[] { "3000", "-1500", "-1500" }, Cells(xls, left, 6, 3));
                }
            }
            finally { Exec("DELETE FROM P_HTRX WHERE DEPARTMENT = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E + 'V'; DELETE FROM TERMINATION WHERE EMP_NO = @E + 'V'; DELETE FROM EMPLOYEE WHERE DEPARTMENT_CODE = @E; DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = @E"); }
        }
    }
}
