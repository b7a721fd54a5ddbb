using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using NPOI.SS.UserModel;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Report pages on the procedures of db/74_reports3.sql, over HTTP on the started program, signed in as ADMIN.
    /// </summary>
    public class CostReportSiteTests
    {
        /// <summary>The page opened, its form posted back with the fields, and the sent workbook's cells row by row.</summary>
        private static string Workbook(WebSite site, string path, IDictionary<string, string> fields)
        {
            byte[] bytes = site.PostBackForFile(path, site.Get(path), fields);
            IWorkbook wb = WorkbookFactory.Create(new MemoryStream(bytes));
            var text = new StringBuilder();
            for (int s = 0; s < wb.NumberOfSheets; s++)
                foreach (IRow row in wb.GetSheetAt(s))
                {
                    foreach (ICell cell in row)
                        text.Append(cell.CellType == CellType.Numeric && !DateUtil.IsCellDateFormatted(cell)
                            ? cell.NumericCellValue.ToString(CultureInfo.InvariantCulture) : cell.ToString()).Append('\t');
                    text.Append('\n');
                }
            return text.ToString();
        }

        // The customised payroll report (ReportFlex/Payroll_Customize_Report, all pay types, full month): the employee
        // paid by bank in the login period is listed with his basic pay, his allowance (a column of its own) and his
        // CPF, and on the second sheet under his company and under BANK.
        [Fact]
        public void PayrollCustomizeReportListsTheEmployeesPayByPayType()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PC" + id, code = "ZA" + id;
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            var rows = new List<string> { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Custom Goh " + emp + "', 'DEMO', '2016-04-01')" };
            foreach (string pay in new[] { "'BASIC', 'WAGES', 4100, 0", "'" + code + "', 'ALLOW', 260, 0", "'CPFEMP', 'WAGES', -872, 697", "'NETT_WAGE', 'WAGES', 3488, 0", "'BANKAMT', 'WAGES', 3488, 0" })
                rows.Add("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', " + pay + ")");
            Run(rows.ToArray());
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string book = Workbook(site, "ReportFlex/Payroll_Customize_Report.aspx", new Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ckbFullMonth", "on" }, { "btnExport", "btnExport" },
                    });
                    Assert.Contains("Basic Pay\t", book);
                    Assert.Contains("\t" + code + "\t", book);
                    Assert.Contains(emp + "\tCustom Goh " + emp + "\t01/04/2016\t\t10\t\t\t4100\t", book);
                    Assert.Contains("\t260\t", book);
                    Assert.Contains("\t-872\t697\t1569\t3488\t", book);
                    string byType = book.Substring(book.LastIndexOf("Payroll Report by Pay Type", StringComparison.Ordinal));
                    foreach (string group in new[] { "BANK", "DEMO" })
                        Assert.Matches("\n" + group + "\t\n(?:[^\n]+\t[^\n]*\t[^\n]*\n)*" + emp + "\t", byType);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
        // The salary variance report (Payroll/salaryvariancereport, Excel, by department): the employee paid in the
        // month before the login period and in it is listed in his department with each month's head count, basic,
        // allowance and deduction (a column each), gross, CPF and nett wage and their changes, and the login month's SDF.
        [Fact]
        public void SalaryVarianceReportListsTheEmployeesPayOfBothMonths()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "SV" + id, code = "ZS" + id, dept = "SV" + id;
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            var rows = new List<string> { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Variance Ho " + emp + "', 'DEMO', '" + dept + "', '2018-01-15')" };
            foreach (string month in new[] { "202512", "202601" })
                rows.Add("INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('" + emp + "', '" + month + "', 'DEMO', '" + dept + "')");
            string[,] pay = { { "'BASIC', 'WAGES', 3000, 0", "'BASIC', 'WAGES', 3300, 0" }, { "'" + code + "', 'ALLOW', 120, 0", "'" + code + "', 'ALLOW', 180, 0" },
                { "'GROSS_WAGE', 'WAGES', 3120, 0", "'GROSS_WAGE', 'WAGES', 3480, 0" }, { "'CPFEMP', 'WAGES', -600, 510", "'CPFEMP', 'WAGES', -660, 561" },
                { "'NETT_WAGE', 'WAGES', 2520, 0", "'NETT_WAGE', 'WAGES', 2820, 0" }, { "'Z" + code + "', 'ALLOW', -50, 0", "'Z" + code + "', 'ALLOW', -70, 0" },
                { "'SDF', 'WAGES', 0, 11.25", "'SDF', 'WAGES', 0, 12.25" } };
            for (int i = 0; i < pay.GetLength(0); i++)
                for (int m = 0; m < 2; m++)
                    rows.Add("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, TRIAL_RUN) VALUES ('" + (m == 0 ? "202512" : "202601") + "', 'E', '" + emp + "', 'DEMO', " + pay[i, m] + ", 'F')");
            Run(rows.ToArray());
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string book = Workbook(site, "Payroll/salaryvariancereport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlGrouping", "DEPARTMENT" }, { "ddlCurrency", "Source" }, { "btnGenerateExcel", "btnGenerateExcel" },
                    });
                    Assert.Contains("\t" + code + "\t" + code + "\tVariance\t", book);
                    Assert.Matches("\n" + dept + "\t+\n" + emp + "\tVariance Ho " + emp + "\t1\t1\t0\t3000\t3300\t300\t", book);
                    string line = book.Substring(book.IndexOf(emp + "\tVariance Ho", StringComparison.Ordinal)).Split('\n')[0];
                    foreach (string figures in new[] { "\t120\t180\t60\t", "\t3120\t3480\t360\t", "\t-600\t-660\t-60\t", "\t2520\t2820\t300\t", "\t510\t561\t51\t", "\t-50\t-70\t-20\t", "\t300\t12.25\t510\t" })
                        Assert.Contains(figures, line);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
