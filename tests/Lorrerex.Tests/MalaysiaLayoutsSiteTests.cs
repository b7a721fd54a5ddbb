using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The Malaysian files and reports whose templates came with no part, on their plainest templates in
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

        /// <summary>
        /// The EPF page's BBCD listing (Excel): the employee's row with his EPF number, wage (RM5,000), the employer's and
        /// his shares (RM650, RM550) and their total.
        /// </summary>
        [Fact]
        public void EpfBbcdListingCarriesTheEmployeesContributions()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/EPFDiskette.aspx";
                    string page = site.Get(path);
                    string[] rows = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.EndsWith("\t12345678\t5000\t650\t550\t1200", rows.Single(r => r.Contains("\tMY " + key + "\t")));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The e-Form page's C.P. 8D reference report (Pin 2024, the page's default) and Bahagian B checking report (a zip
        /// of PDFs): the C.P. 8D lists the Malaysian run's employee with his PCB of the year (RM110), the
        /// Bahagian B check lists him among the year's Form E employees.
        /// </summary>
        [Fact]
        public void EFormCp8dReferenceAndBahagianBListTheRunsEmployee()
        {
            MalaysianRun();
            Run("UPDATE EMP_PAYITEM_MY SET EXCLUDE_FORM_E = '2' WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/EForm.aspx";
                    string page = site.Get(path);
                    byte[] zip = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "chkBahagianB", "on" }, { "btnGenerate", "btnGenerate" },
                    });
                    var entries = new Dictionary<string, string>();
                    using (var zin = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new System.IO.MemoryStream(zip)))
                    {
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                        while ((entry = zin.GetNextEntry()) != null)
                        {
                            var copy = new System.IO.MemoryStream();
                            zin.CopyTo(copy);
                            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(copy.ToArray(), 0, 4));
                            entries[entry.Name] = string.Concat(Regex.Matches(WebSite.PdfText(copy.ToArray()), @"\((.*?)\)\s*Tj").Cast<Match>().Select(m => m.Groups[1].Value));
                        }
                    }
                    Assert.Matches(Regex.Escape(key) + "MY ?" + Regex.Escape(key) + "110", entries["Form E Reference Report Pin 2024.pdf"]);
                    Assert.Matches(Regex.Escape(key) + "MY ?" + Regex.Escape(key), entries["Bahagian B Checking Report.pdf"]);
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The IBG file page's Hong Leong ConnectFirst (HLBBCF) and ICBC transfer workbooks (db/84_my_layouts.sql's
        /// formats): the employee's transfer of the open period, his account, name and RM4,340.25.
        /// </summary>
        [Theory]
        [InlineData("HLBBCF", "\t514012345678\tMY {0}\tMYR\t4340.25\t")]
        [InlineData("ICBC", "\tMY {0}\tMalaysia\t\t514012345678\t4340.25\t")]
        public void IbgTransferWorkbookListsTheEmployeesTransfer(string bank, string transfer)
        {
            Run(@"INSERT INTO EMPLOYER_BANK (ER_BANK_CODE, BANK_ID, BANK_BRANCH, BANK_NAME, ACCOUNT_NO, COUNTRY) VALUES (@E, 'MBB', '5140', 'MAYBANK', '5140999', 'MALAYSIA'), (@E, 'MBB', '5140', 'MAYBANK', '5140999', 'SINGAPORE');
 INSERT INTO COMPANY_EMPLOYER_BANK (BANK_ID, BANK_BRANCH, ER_BANK_CODE, COUNTRY, COMPANYCODE, ACCOUNT_NO) VALUES ('MBB', '5140', @E, 'MALAYSIA', 'DEMO', '5140999');
 INSERT INTO BankMaster (BANK_ID, BANK_BRANCH, BANKNAME, IBG_BANKCODE) VALUES (@E, '5140', 'BANK', 'MBB');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, NEW_IC, ER_BANK_CODE, BANK_ID) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '900101145555', @E, 'RHB');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, IS_BNK_OLD) VALUES (@E, '1');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, CURR_CODE) VALUES (@E, @E, '5140', '514012345678', 100, 'MYR');
 INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, CURR_CODE, TRAN_AMT, BANK_AMT, TRXID) SELECT @E, '202601', 'E', @E, '514012345678', 'MYR', 4340.25, 4340.25, TRANSACTIONID FROM EMP_BNK WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/IBGFileTransfer.aspx";
                    string page = site.Get(path);
                    string[] rows = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ddlBank", bank }, { "ddlEmployerBank", Option(page, "ddlEmployerBank", key) },
                        { "txtCompanyAccountNumber", "5140999" }, { "txtText1", "SALARY" }, { "btnAutoPromtYes", "btnAutoPromtYes" },
                    }));
                    Assert.Contains(string.Format(transfer, key), "\t" + rows.Single(r => r.Contains("\tMY " + key + "\t")) + "\t");
                }
            }
            finally
            {
                Run(@"DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM BANKTRX WHERE EMP_NO = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E;
 DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM BankMaster WHERE BANK_ID = @E; DELETE FROM COMPANY_EMPLOYER_BANK WHERE ER_BANK_CODE = @E; DELETE FROM EMPLOYER_BANK WHERE ER_BANK_CODE = @E");
            }
        }
    }
}
