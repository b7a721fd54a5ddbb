using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>The runs of the data import page (AddOn/WebImportModOS) over HTTP.</summary>
    public class ImportRunTests
    {
        private readonly string code = "X" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        /// <summary>
        /// The terminate button: an employee with a termination date and no termination record gets one, and his
        /// monthly service records take the status of the termination's period (resigned in it, terminated after it).
        /// </summary>
        [Fact]
        public void TerminateRunRecordsTheTerminationAndMarksTheServiceRecords()
        {
            string[] cleanup =
            {
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + code + "'", "DELETE FROM TERMINATION WHERE EMP_NO = '" + code + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + code + "'",
            };
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'TERMINATE RUN TEST', '" + code + "', '2020-02-01', '2026-03-15', 'DEMO', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES ('" + code + "', '202602', 'AC')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES ('" + code + "', '202603', 'AC')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES ('" + code + "', '202604', 'AC')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "AddOn/WebImportModOS.aspx";
                    string page = site.Get(path);
                    Assert.Contains("btnProcTerminate", page);
                    site.PostBack(path, page, new Dictionary<string, string> { { "btnProcTerminate", "btnProcTerminate" } });
                }
                Assert.Equal(1, TestDatabase.Read("SELECT EMP_NO FROM TERMINATION WHERE EMP_NO = '" + code + "'").Rows.Count);
                Dictionary<string, string> status = TestDatabase.Read("SELECT PERIOD, EMP_STATUS FROM EMPSERV WHERE EMP_NO = '" + code + "'").Rows.Cast<DataRow>()
                    .ToDictionary(r => r["PERIOD"].ToString().Trim(), r => r["EMP_STATUS"].ToString().Trim());
                Assert.Equal("AC", status["202602"]);
                Assert.Equal("RE", status["202603"]);
                Assert.Equal("TD", status["202604"]);
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// The payroll import (the process page's run of a PAYROLL template): an uploaded file's allowance column gives a
        /// TABLE_REF row of the employee with its pay code and amount, kept in TABLE_REFPERM too, and its OT hours column
        /// (a FREQUENCY mapped to T15_HR) a TABLE_REF row with the hours and its time-card map, in the period and cycle run.
        /// </summary>
        [Fact]
        public void PayrollImportPutsTheFileRowsIntoTableRef()
        {
            string t = "P" + code, file = "PAY" + code + ".csv";
            string[] cleanup = Cleanup(t, file, "IMPFL_ADMIN_PAY" + code);
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'IMPORT RUN TEST', '" + code + "', '2020-02-01', 'DEMO', 'DEMO')",
                Header(t, "PAYROLL"), Column(t, 0, "EMPCODE", "", "", "", ""), Column(t, 1, "TRANSACTION DATE", "", "", "", ""),
                Column(t, 2, "EMPLOYEE AMOUNT", "TRANSPORT", "ALLOWANCE", "AT", ""), Column(t, 3, "FREQUENCY", "OT15", "OT", "DR", "T15_HR"));
            try
            {
                Run(t, file, "EMP,DATE,TRANSPORT,OTHOURS\n" + code + ",2026-01-15,150.5,4\n");
                Dictionary<string, DataRow> rows = TestDatabase.Read("SELECT * FROM TABLE_REF WHERE DOCNAME = '" + file + "'").Rows.Cast<DataRow>()
                    .ToDictionary(r => r["FIELD"].ToString().Trim());
                Assert.Equal(2, rows.Count);
                Assert.Equal(code, rows["TRANSPORT"]["EMP_NO"].ToString().Trim());
                Assert.Equal(150.5, Convert.ToDouble(rows["TRANSPORT"]["VALUE_EE"]));
                Assert.Equal("202601", rows["TRANSPORT"]["Period"].ToString().Trim());
                Assert.Equal("E", rows["TRANSPORT"]["Cycle"].ToString().Trim());
                Assert.Equal(4.0, Convert.ToDouble(rows["OT15"]["FREQUENCY"]));
                Assert.Equal("T15_HR", rows["OT15"]["TCMAP"].ToString().Trim());
                DataTable perm = TestDatabase.Read("SELECT FIELD, VALUE_EE FROM TABLE_REFPERM WHERE DOCNAME = '" + file + "'");
                Assert.Equal("TRANSPORT", perm.Rows.Cast<DataRow>().Single()["FIELD"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
                DeleteUpload(file);
            }
        }

        /// <summary>
        /// The incentive import (an INCENTIVES template): each row of the uploaded file gives a TABLE_REF row of the employee
        /// with its incentive code as pay code, its amount and its factor as rate.
        /// </summary>
        [Fact]
        public void IncentiveImportPutsEachIncentiveIntoTableRef()
        {
            string t = "I" + code, file = "INC" + code + ".csv";
            string[] cleanup = Cleanup(t, file, "IMPFL_ADMIN_INC" + code);
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'IMPORT RUN TEST', '" + code + "', '2020-02-01', 'DEMO', 'DEMO')",
                Header(t, "INCENTIVES"), Column(t, 0, "EMPCODE", "", "", "", ""), Column(t, 1, "INCENTIVE CODE", "", "", "", ""),
                Column(t, 2, "EMPLOYEE AMOUNT", "", "", "", ""), Column(t, 3, "FACTOR", "", "", "", ""));
            try
            {
                Run(t, file, "EMP,CODE,AMOUNT,FACTOR\n" + code + ",SALESINC,200,1.5\n");
                DataRow row = TestDatabase.Read("SELECT * FROM TABLE_REF WHERE DOCNAME = '" + file + "'").Rows.Cast<DataRow>().Single();
                Assert.Equal(code, row["EMP_NO"].ToString().Trim());
                Assert.Equal("SALESINC", row["FIELD"].ToString().Trim());
                Assert.Equal(200.0, Convert.ToDouble(row["VALUE_EE"]));
                Assert.Equal(1.5, Convert.ToDouble(row["RATE"]));
            }
            finally
            {
                TestDatabase.Run(cleanup);
                DeleteUpload(file);
            }
        }

        /// <summary>
        /// The dynamic payroll import: the generate button gives the template a column for each allowance code of the year,
        /// named by its code; a file whose headings name some of them in any order is imported by them into TABLE_REF.
        /// </summary>
        [Fact]
        public void DynamicPayrollImportTakesTheFileColumnsByTheirHeadings()
        {
            string t = "D" + code, file = "DYN" + code + ".csv";
            string[] cleanup = Cleanup(t, file, "IMPFL_ADMIN_DYN" + code).Concat(new[]
            {
                "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'",
                "IF OBJECT_ID('IMPORTTRXDTDYN') IS NOT NULL DELETE FROM IMPORTTRXDTDYN WHERE TEMPID IN (SELECT TEMPID FROM IMPORTTRXHDDYN WHERE TEMPNAME = '" + t + "')",
                "IF OBJECT_ID('IMPORTTRXHDDYN') IS NOT NULL DELETE FROM IMPORTTRXHDDYN WHERE TEMPNAME = '" + t + "'",
            }).ToArray();
            // The run keeps the template in work tables it makes where missing (IMPORTTRXHDDYN, IMPORTTRXDTDYN): dropped again if the test made them.
            if (TestDatabase.Read("SELECT OBJECT_ID('IMPORTTRXHDDYN')").Rows[0][0] == DBNull.Value)
                cleanup = cleanup.Concat(new[] { "IF OBJECT_ID('IMPORTTRXDTDYN') IS NOT NULL DROP TABLE IMPORTTRXDTDYN", "IF OBJECT_ID('IMPORTTRXHDDYN') IS NOT NULL DROP TABLE IMPORTTRXHDDYN" }).ToArray();
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'IMPORT RUN TEST', '" + code + "', '2020-02-01', 'DEMO', 'DEMO')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES ('" + code + "', '2026', 'DYNAMIC IMPORT ALLOWANCE')", Header(t, "DYNAMICPAYROLL"));
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "AddOn/WebImportModOS.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlTempIDProc" }, { "__EVENTARGUMENT", "" }, { "ddlTempIDProc", t } });
                    Assert.Contains("Template column was generated successfully.", site.PostBack(path, page, new Dictionary<string, string> { { "btnGenerate", "btnGenerate" } }));
                }
                Assert.Equal("EMPLOYEE AMOUNT", TestDatabase.Read("SELECT FIELDCODE FROM IMPORTTRXDT WHERE TEMPID = '" + t + "' AND COLUMNDESC = '" + code + "'").Rows[0][0].ToString().Trim());
                Run(t, file, code + ",EMPCODE\n75," + code + "\n");
                DataRow row = TestDatabase.Read("SELECT * FROM TABLE_REF WHERE DOCNAME = '" + file + "'").Rows.Cast<DataRow>().Single();
                Assert.Equal(code, row["EMP_NO"].ToString().Trim());
                Assert.Equal(code, row["FIELD"].ToString().Trim());
                Assert.Equal(75.0, Convert.ToDouble(row["VALUE_EE"]));
            }
            finally
            {
                TestDatabase.Run(cleanup);
                DeleteUpload(file);
            }
        }

        /// <summary>
        /// The address button: an employee whose imported address (EMPLOYEE ADDR1-3, POSTAL_CODE) is set and who has no
        /// local address gets it as his default type 1 address (ADDRESSES); the seeded addresses it rewrites are restored.
        /// </summary>
        [Fact]
        public void AddressRunCopiesTheImportedAddressToTheEmployeesAddress()
        {
            string[] cleanup = { "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + code + "'", "DELETE FROM ADDRESSES WHERE EMP_NO = '" + code + "'" };
            TestDatabase.Run(cleanup);
            DataTable before = TestDatabase.Read("SELECT ADDRESSID, ADDRESS1, ADDRESS2, ADDRESS3, POSTAL FROM ADDRESSES WHERE ADDRESSTYPE = '1'");
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE, ADDR1, ADDR2, POSTAL_CODE) VALUES ('" + code + "', 'ADDRESS RUN TEST', '" + code + "', '2020-02-01', 'DEMO', 'DEMO', '5 TEST ROAD', '#02-01', '111222')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "AddOn/WebImportModOS.aspx";
                    string page = site.Get(path);
                    Assert.Contains("Addresses has been updated.", site.PostBack(path, page, new Dictionary<string, string> { { "btnProcAddress", "btnProcAddress" } }));
                }
                DataRow row = TestDatabase.Read("SELECT * FROM ADDRESSES WHERE EMP_NO = '" + code + "'").Rows.Cast<DataRow>().Single();
                Assert.Equal("1", row["ADDRESSTYPE"].ToString().Trim());
                Assert.Equal("5 TEST ROAD", row["ADDRESS1"].ToString().Trim());
                Assert.Equal("#02-01", row["ADDRESS2"].ToString().Trim());
                Assert.Equal("111222", row["POSTAL"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
                foreach (DataRow r in before.Rows)
                    TestDatabase.Run(new Dictionary<string, object> { { "@ID", r["ADDRESSID"] }, { "@A1", r["ADDRESS1"] }, { "@A2", r["ADDRESS2"] }, { "@A3", r["ADDRESS3"] }, { "@P", r["POSTAL"] } },
                        "UPDATE ADDRESSES SET ADDRESS1 = @A1, ADDRESS2 = @A2, ADDRESS3 = @A3, POSTAL = @P WHERE ADDRESSID = @ID");
                TestDatabase.Run("DELETE FROM ADDRESSES WHERE ADDRESSTYPE = '1' AND ADDRESSID > " + (before.Rows.Count == 0 ? 0 : before.Rows.Cast<DataRow>().Max(r => Convert.ToInt32(r["ADDRESSID"]))));
            }
        }

        /// <summary>
        /// The export/import run's import (ExportImport/Run) of a process set up on the export/import pages (a template on
        /// EMPLOYEE with EMP_NO and EMP_NAME, a process of the CSVIMPORT logic): a small file of two employees uploaded in
        /// the process's row gives the two employees.
        /// </summary>
        [Fact]
        public void RunImportsAFileOfTwoEmployeesThroughAProcessSetUpOnThePages()
        {
            string[] cleanup = ExportImportTests.ProcessCleanup(code);
            TestDatabase.Run(cleanup);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    ExportImportTests.SetUpProcess(site, code, "IMPORT", "CSVIMPORT", "", "");
                    string log = ExportImportTests.RunProcess(site, "IMPORT" + code, Encoding.ASCII.GetBytes(code + "A,IMPORT ONE\r\n" + code + "B,IMPORT TWO\r\n"), "imp" + code + ".csv");
                    Assert.Contains("Insert EMPLOYEE", log);
                }
                Dictionary<string, string> names = TestDatabase.Read("SELECT EMP_NO, EMP_NAME FROM EMPLOYEE WHERE EMP_NO IN ('" + code + "A', '" + code + "B')").Rows.Cast<DataRow>()
                    .ToDictionary(r => r["EMP_NO"].ToString().Trim(), r => r["EMP_NAME"].ToString().Trim());
                Assert.Equal(2, names.Count);
                Assert.Equal("IMPORT ONE", names[code + "A"]);
                Assert.Equal("IMPORT TWO", names[code + "B"]);
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// The export/import run's import of an employee number that exists already: EMPLOYEE's key (EMP_NO) refuses the
        /// second row, the run's log reports the refusal and the employee stays one row, as he was.
        /// </summary>
        [Fact]
        public void RunRefusesAnImportedEmployeeNumberThatExistsAlready()
        {
            string[] cleanup = ExportImportTests.ProcessCleanup(code);
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "A', 'EXISTING EMPLOYEE', 'DEMO', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    ExportImportTests.SetUpProcess(site, code, "IMPORT", "CSVIMPORT", "", "");
                    string log = ExportImportTests.RunProcess(site, "IMPORT" + code, Encoding.ASCII.GetBytes(code + "A,IMPORT ONE\r\n"), "imp" + code + ".csv");
                    Assert.Contains("Violation of PRIMARY KEY constraint", log);
                }
                DataTable rows = TestDatabase.Read("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = '" + code + "A'");
                Assert.Equal(1, rows.Rows.Count);
                Assert.Equal("EXISTING EMPLOYEE", rows.Rows[0]["EMP_NAME"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>Uploads a csv for the template from the process page, as a browser posts it, then runs the import (the progress bar's task).</summary>
        private static void Run(string template, string file, string csvText)
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "AddOn/WebImportModOS.aspx";
                string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlTempIDProc" }, { "__EVENTARGUMENT", "" }, { "ddlTempIDProc", template } });
                var content = new MultipartFormDataContent();
                foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                    content.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
                content.Add(new StringContent(template), "ddlTempIDProc");
                content.Add(new StringContent("btnUploadFile"), "btnUploadFile");
                var csv = new ByteArrayContent(Encoding.ASCII.GetBytes(csvText));
                csv.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/csv");
                content.Add(csv, "FileImport", file);
                HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = content });
                page = response.Content.ReadAsStringAsync().Result;
                Assert.Contains("Successful upload file " + file, page);
                Match table = Regex.Match(page, "<option selected=\"selected\" value=\"([^\"]+)\">" + file + "</option>");
                Assert.True(table.Success, page);
                site.PostBack(path, page, new Dictionary<string, string>
                {
                    { "__EVENTTARGET", "pbImportStatus" }, { "__EVENTARGUMENT", "" }, { "ddlTempIDProc", template },
                    { "ddlFileImport", table.Groups[1].Value }, { "txtPeriod", "202601" }, { "ddlCycle", "E" },
                });
            }
        }

        /// <summary>The page saves an uploaded file under the site's Upload/AddOn.</summary>
        private static void DeleteUpload(string file)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "019_LorrerexeSolutionePayroll")))
                dir = Path.GetDirectoryName(dir);
            if (dir != null)
                File.Delete(Path.Combine(dir, "019_LorrerexeSolutionePayroll", "src", "Upload", "AddOn", file));
        }

        private string[] Cleanup(string template, string file, string table)
        {
            return new[]
            {
                "IF OBJECT_ID('" + table + "') IS NOT NULL DROP TABLE " + table, "IF OBJECT_ID('IMPERRLOG" + template + "ADMIN') IS NOT NULL DROP TABLE IMPERRLOG" + template + "ADMIN",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + code + "'", "DELETE FROM IMPORTTRXDT WHERE TEMPID = '" + template + "'",
                "DELETE FROM IMPORTTRXHD WHERE TEMPID = '" + template + "'", "DELETE FROM IMPFLLOG WHERE TEMPID = '" + template + "'",
                "DELETE FROM TABLE_REF WHERE DOCNAME = '" + file + "'", "DELETE FROM TABLE_REFPERM WHERE DOCNAME = '" + file + "'",
                "DELETE FROM TIMECARD WHERE DOC_NAME = '" + file + "'", "DELETE FROM MESSAGELOG WHERE TRANSTYPE = 'IMPORT' AND MSG LIKE '%" + template + "%'",
            };
        }

        private static string Header(string template, string type)
        {
            return "INSERT INTO IMPORTTRXHD (TEMPID, TEMPTYPEID, TEMPNAME, TEMPFILEFORMAT, TEMPFORMAT, TEMPISACTIVE, TEMPWORKSHEET, TEMPFILENAME) VALUES ('" + template + "', '" + type + "', '" + template + "', '2', 'dd/MM/yyyy', 'T', '1', '')";
        }

        private static string Column(string template, int seq, string field, string paycode, string tableType, string rateType, string tcmap)
        {
            return "INSERT INTO IMPORTTRXDT (TEMPID, COLUMNSEQ, COLUMNDESC, FIELDCODE, PAYCODE, TABLETYPE, RATETYPE, TIMECARDMAP) VALUES ('" + template + "', " + seq + ", '" + field + "', '" + field + "', '"
                + paycode + "', '" + tableType + "', '" + rateType + "', '" + tcmap + "')";
        }
    }
}
