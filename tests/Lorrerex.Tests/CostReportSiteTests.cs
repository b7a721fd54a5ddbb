using System;
using System.Collections.Generic;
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
                    foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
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
    }
}
