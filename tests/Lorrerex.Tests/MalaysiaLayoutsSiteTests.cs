using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The Malaysian files and reports whose templates came with no part (issue 22), on their plainest templates in
    /// ReportFlex/Malaysia/Templates, from their pages over HTTP. Each test's rows carry its own key and are removed again.
    /// </summary>
    public class MalaysiaLayoutsSiteTests
    {
        private readonly string key = "L" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private void Run(string sql) => TestDatabase.Run(new Dictionary<string, object> { { "@E", key } }, sql);

        // A Malaysian final run of the open period (202601) for one employee, as in StatutorySiteTests: basic pay, EPF
        // (RM550/RM650 on RM5,000), SOCSO (RM24.75/RM86.65), EIS (RM9.90 each) and PCB (RM110 under the test's tax code).
        private void MalaysianRun()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, NEW_IC) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01', '900101145555');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, EPF_AC_NO, EPF_INITIAL, INCOME_TAX_AC_NO, TAX_STATUS, ER_SOCSO_AC_NO, ER_EPF_ACC, IS_SOCSO_OLD, SOCSO_CLASS, EIS_CLASS)
 VALUES (@E, '12345678', 'MY', 'SG1234567890', 'S', 'A12345678B', '012345678', '1', 1, 1);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_TAX) VALUES (@E, '2026', 'PCB', 99);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'EPF_EMP', 'WAGES', -550, 650, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'SOCSO_EMP', 'WAGES', -24.75, 86.65, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'EIS_EMP', 'WAGES', -9.90, 9.90, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'SOCSO_WAGE', 'WAGES', 4950, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'EPF_WAGE', 'WAGES', 5000, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, @E, 'WAGES', -110, 0, 'DEMO', 'F');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, GROSSWAGE, EPF_WAGE, EMPLOYEE_EPF, EMPLOYER_EPF, SOCSO_WAGE, SOCSO_EE, SOCSO_ER, EIS_WAGE, EIS_EE, EIS_ER, PCB_WAGE, PCB_RELIEF)
 VALUES (@E, '202601', 'E', 5000, 5000, 550, 650, 4950, 24.75, 86.65, 4950, 9.90, 9.90, 5000, 333.33)");
        }

        private void RemoveMalaysianRun()
        {
            Run(@"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @E;
 DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
        }

        // The value of the option of a page's select whose value holds the given text.
        private static string Option(string html, string select, string holding)
        {
            Match list = Regex.Match(html, "<select[^>]*name=\"" + Regex.Escape(select) + "\".*?</select>", RegexOptions.Singleline);
            return Regex.Matches(list.Value, "<option[^>]*value=\"([^\"]*)\"").Cast<Match>().Select(o => System.Net.WebUtility.HtmlDecode(o.Groups[1].Value))
                .First(v => v.Contains(holding));
        }

        // The rows of a workbook's first sheet, each its cells' texts tab-separated.
        private static string[] Sheet(byte[] workbook)
        {
            Assert.False(System.Text.Encoding.UTF8.GetString(workbook, 0, Math.Min(200, workbook.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(workbook));
            var xls = new FlexCel.XlsAdapter.XlsFile(true);
            xls.Open(new System.IO.MemoryStream(workbook));
            xls.ActiveSheet = 1;
            return Enumerable.Range(1, xls.RowCount).Select(r => string.Join("\t", Enumerable.Range(1, xls.ColCount)
                .Select(c => Convert.ToString(xls.GetCellValue(r, c), System.Globalization.CultureInfo.InvariantCulture)))).ToArray();
        }

        /// <summary>
        /// The statutory bank workbooks from their pages (db/84_my_layouts.sql's formats): AmBank's (AAB_*) and Hong
        /// Leong ConnectFirst's (CFIRST_*, CBIZ_SOCSO) carry the employee's row with his name and the run's amounts:
        /// the EPF shares and wage, the SOCSO and EIS contributions (both shares), the PCB.
        /// </summary>
        [Theory]
        [InlineData("EPFBankSubmission", "AABT", "txtPaymentDate", "\t650\t550\t{0}\t5000")]
        [InlineData("EPFBankSubmission", "HLBBECF", "txtPaymentDate", "\t650\t550\t{0}\t5000")]
        [InlineData("SOCSOBankSubmission", "AABS", "txtDate1", "\t111.4")]
        [InlineData("SOCSOBankSubmission", "HLBBSCF", "txtDate1", "\t111.4")]
        [InlineData("EisBankSubmission", "AABE", "txtDate1", "\t19.8")]
        [InlineData("EisBankSubmission", "HLBBEICF", "txtDate1", "\t19.8")]
        [InlineData("LhdnBankSubmission", "AABL", "txtPaymentDate", "\t110\t0\t{0}")]
        [InlineData("LhdnBankSubmission", "HLBBLCF", "txtPaymentDate", "\t110\t0\t{0}")]
        public void StatutoryBankWorkbookCarriesTheRunsAmounts(string page, string bank, string dateField, string amounts)
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string path = "ReportFlex/Malaysia/" + page + ".aspx";
                    string html = site.Get(path);
                    string[] rows = Sheet(site.PostBackForFile(path, html, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(html, "ddlCompanyAndEPF", "DEMO|") }, { "ddlBank", bank },
                        { dateField, "31/01/2026" }, { "btnGenerate", "btnGenerate" },
                    }));
                    Assert.Contains(string.Format(amounts, key), rows.Single(r => r.Contains("\tMY " + key + "\t")));
                }
            }
            finally { RemoveMalaysianRun(); }
        }
    }
}
