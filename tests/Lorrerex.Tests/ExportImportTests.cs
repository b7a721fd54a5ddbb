using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The export/import service (005 ExportImportBAL) in-process against the SQL Server stand-in (stubs/SqlServer/run.sh):
    /// the test writes the imported rows itself and removes them afterwards.
    /// </summary>
    public class ExportImportTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string code = "X" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        public ExportImportTests()
        {
            // BalTests writes bin/auth.config, through which the BAL finds the company database of an AccessToken
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            db.ParamSyntax = "@";
        }

        public void Dispose()
        {
            db.ExecuteNonQuery("DELETE FROM APPD8B WHERE EMP_NO = @CODE", false, new Dictionary<string, object> { { "@CODE", code } });
            db.CloseConnection();
        }

        /// <summary>
        /// The A8B share option import (IR8A appendix 8B): an imported exercise gets its gross gain, (market value - exercise
        /// price) x shares cut to cents, and the form's pages are filled: the first page's two missing ESOP lines and the two
        /// lines of the empty remarks section are added as blank rows.
        /// </summary>
        [Fact]
        public void ImportedShareOptionGetsItsGainAndTheFormPagesAreFilled()
        {
            Assert.True(db.ExecuteNonQuery("INSERT INTO APPD8B (EMP_NO, [YEAR], [TYPE], COMPANYCODE, REC_ID, MKT_VAL_ESO, PRICE_SO, NUM_SHARE_ACQ) "
                + "VALUES (@CODE, '2025', 'A_ESOP', 'DEMO', '1', 5.505, 3.25, 1000)", false, new Dictionary<string, object> { { "@CODE", code } }), db.ErrMsg);

            Assert.True(new ExportImportBAL().ImportShareOption(new ShareOptions { EMP_NO = code, YEAR = "2025", COMPANYCODE = "DEMO" }, false,
                new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } }));

            DataTable rows = new DataTable();
            db.FillTable("SELECT [TYPE], GRPID, GROSS_NQTE FROM APPD8B WHERE EMP_NO = @CODE", db.dbTrans, rows, new Dictionary<string, object> { { "@CODE", code } });
            DataRow imported = rows.Rows.Cast<DataRow>().Single(r => r["GROSS_NQTE"] != DBNull.Value && Convert.ToDouble(r["GROSS_NQTE"]) > 0);
            Assert.Equal(2255.0, Convert.ToDouble(imported["GROSS_NQTE"]), 2);
            Assert.Equal("1", imported["GRPID"].ToString().Trim());
            Assert.Equal(3, rows.Rows.Cast<DataRow>().Count(r => r["TYPE"].ToString() == "A_ESOP"));
            Assert.Equal(2, rows.Rows.Cast<DataRow>().Count(r => r["TYPE"].ToString() == "REM" && r["GRPID"].ToString().Trim() == "1"));
        }
        /// <summary>
        /// The employee bank import's check (ValidateEmpBank) of a file whose employee column is spelt EMPNO, one of the
        /// spellings it takes: an employee's two new accounts of 60% and 50% make 110%, which is reported.
        /// </summary>
        [Fact]
        public void BankImportReportsNewAccountsOver100Percent()
        {
            string[] cleanup = { "DELETE FROM EMP_BNK WHERE EMP_NO = '" + code + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + code + "'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'BANK IMPORT TEST', '2020-01-01', 'DEMO', 'DEMO')");
            try
            {
                DataTable file = new DataTable();
                foreach (string column in new[] { "EMPNO", "BANK_ID", "BANK_BRANCH", "BANK_AC_NO", "AMOUNT", "PERCENT_", "IS_DEFAULT" })
                    file.Columns.Add(column, typeof(string));
                file.Rows.Add(code, "DBS", "001", "111", "", "60", "T");
                file.Rows.Add(code, "OCBC", "002", "222", "", "50", "F");
                string messages = (string)typeof(ExportImportBAL).GetMethod("ValidateEmpBank", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new ExportImportBAL(), new object[] { new PHeader(), file, null, db });
                Assert.Contains(code + "- employee number, percent amount exceed 100%", messages);
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// The bank import's check for an AMPL run that drops failing employees (ValidateEmpBank, PHName with NVALID): an
        /// employee whose two new accounts of 60% and 50% fail is dropped from the import and keeps his stored account.
        /// </summary>
        [Fact]
        public void AmplBankImportKeepsTheStoredAccountOfADroppedEmployee()
        {
            string[] cleanup = { "DELETE FROM EMP_BNK WHERE EMP_NO = '" + code + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + code + "'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'BANK IMPORT TEST', '2020-01-01', 'DEMO', 'DEMO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, IS_DEFAULT) VALUES ('" + code + "', '7171', '001', '999', 100, 'T')");
            try
            {
                DataTable file = new DataTable();
                foreach (string column in new[] { "EMP_NO", "BANK_ID", "BANK_BRANCH", "BANK_AC_NO", "AMOUNT", "PERCENT_", "IS_DEFAULT" })
                    file.Columns.Add(column, typeof(string));
                file.Rows.Add(code, "DBS", "001", "111", "", "60", "T");
                file.Rows.Add(code, "OCBC", "002", "222", "", "50", "F");
                typeof(ExportImportBAL).GetMethod("ValidateEmpBank", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new ExportImportBAL(), new object[] { new PHeader { CUSTOMIZE_COMPANY = "AMPL", InterfaceCompanies = "AMPL", PHName = "AMPL BANK NVALID" }, file, null, db });
                Assert.Empty(file.Rows);
                Assert.Equal("999", TestDatabase.Read("SELECT BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + code + "'").Rows.Cast<DataRow>().Single()["BANK_AC_NO"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// The Oracle bank import's check (ValidatBankInfo) of a Malaysian company: a bank and branch of the bank master for
        /// Malaysia are valid.
        /// </summary>
        [Fact]
        public void BankInfoCheckTakesTheBanksOfTheCompanysCountry()
        {
            DataTable file = new DataTable();
            foreach (string column in new[] { "EMP_NO", "BANK_ID", "BANK_BRANCH", "BANK_AC_NO" })
                file.Columns.Add(column, typeof(string));
            file.Rows.Add(code, "CIMB", "001", "8001234567");
            string messages = (string)typeof(ExportImportBAL).GetMethod("ValidatBankInfo", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new ExportImportBAL(), new object[] { new PHeader(), file, null, "MALAYSIA", db });
            Assert.Equal("", messages);
        }

        /// <summary>
        /// A table exported in the spreadsheet (SpreadsheetML) format (ExcelBAL.preparetable, the export/import run's old
        /// Excel export): the worksheet is named by ss:Name, and a value holding an ampersand and a less-than sign keeps
        /// the XML well formed and reads back as written.
        /// </summary>
        [Fact]
        public void ExportedSheetIsNamedAndWellFormed()
        {
            DataTable table = new DataTable();
            table.Columns.Add("DEPARTMENT", typeof(string));
            table.Rows.Add("R&D <EAST>");
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">"
                + new ExcelBAL().preparetable(table, "EMPLOYEE") + "</Workbook>");
            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet");
            Assert.Equal("EMPLOYEE", ((XmlElement)xml.SelectSingleNode("//ss:Worksheet", ns)).GetAttribute("Name", "urn:schemas-microsoft-com:office:spreadsheet"));
            Assert.Equal("R&D <EAST>", xml.SelectNodes("//ss:Data", ns)[1].InnerText);
        }

        /// <summary>
        /// The data import page (AddOn/WebImportModOS) with an allowance template: a csv file uploaded from the page (the
        /// template chosen in the process page's list) is loaded into a table of its own, one text column per heading, is
        /// recorded as uploaded and not yet processed (IMPFLLOG), and the page lists it with its rows.
        /// </summary>
        [Fact]
        public void ImportPageUploadsAnAllowanceFileIntoItsOwnTableAndListsIt()
        {
            string t = "T" + code;
            string file = "ALW" + code + ".csv";
            string table = "IMPFL_ADMIN_ALW" + code;
            string[] cleanup =
            {
                "IF OBJECT_ID('" + table + "') IS NOT NULL DROP TABLE " + table,
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + code + "'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'",
                "DELETE FROM IMPORTTRXDT WHERE TEMPID = '" + t + "'", "DELETE FROM IMPORTTRXHD WHERE TEMPID = '" + t + "'",
                "DELETE FROM IMPFLLOG WHERE TEMPID = '" + t + "'",
            };
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'IMPORT PAGE TEST', '" + code + "', '2020-02-01', 'DEMO', 'DEMO')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES ('" + code + "', '2026', 'IMPORT PAGE ALLOWANCE')",
                "INSERT INTO IMPORTTRXHD (TEMPID, TEMPTYPEID, TEMPNAME, TEMPFILEFORMAT, TEMPFORMAT, TEMPISACTIVE, TEMPWORKSHEET, TEMPFILENAME) VALUES ('" + t + "', 'ALLOWANCE', 'ALLOWANCE IMPORT TEST', '2', 'dd/MM/yyyy', 'T', '1', '')",
                Column(t, 0, "Employee", "A", "EMP_NO"), Column(t, 1, "Allowance", "B", "ALLOW_CODE"), Column(t, 2, "From", "C", "EFFDATE"),
                Column(t, 3, "To", "D", "ENDDATE"), Column(t, 4, "Amount", "E", "AMT"));
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "AddOn/WebImportModOS.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + t + "\"", page);

                    // The process page's template list posts back and shows the template's header (type ALLOWANCE, csv).
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlTempIDProc" }, { "__EVENTARGUMENT", "" }, { "ddlTempIDProc", t } });

                    // The upload posts the form as a browser does with a file chosen (multipart).
                    var content = new MultipartFormDataContent();
                    foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        content.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
                    content.Add(new StringContent(t), "ddlTempIDProc");
                    content.Add(new StringContent("btnUploadFile"), "btnUploadFile");
                    var csv = new ByteArrayContent(Encoding.ASCII.GetBytes("EMPNO,ALWCODE,FROMDATE,TODATE,AMOUNT\n" + code + "," + code + ",2026-01-01,2026-12-31,123.45\n"));
                    csv.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/csv");
                    content.Add(csv, "FileImport", file);
                    HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = content });
                    string uploaded = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.IsSuccessStatusCode, uploaded);
                    Assert.Contains("Successful upload file " + file, uploaded);
                    Assert.Contains("<option selected=\"selected\" value=\"" + table + "\">" + file + "</option>", uploaded);
                    Assert.Contains("<td>123.45</td>", uploaded);
                }
                DataTable log = TestDatabase.Read("SELECT IMPFILENAME, TempTable, IsProcess, StatusFile FROM IMPFLLOG WHERE TEMPID = '" + t + "'");
                Assert.Equal(1, log.Rows.Count);
                Assert.Equal(file, log.Rows[0]["IMPFILENAME"].ToString().Trim());
                Assert.Equal(table, log.Rows[0]["TempTable"].ToString().Trim());
                Assert.Equal("F", log.Rows[0]["IsProcess"].ToString().Trim());
                DataTable rows = TestDatabase.Read("SELECT EMPNO, ALWCODE, TODATE, AMOUNT FROM " + table);
                Assert.Equal(1, rows.Rows.Count);
                Assert.Equal(code, rows.Rows[0]["EMPNO"].ToString().Trim());
                Assert.Equal("2026-12-31", rows.Rows[0]["TODATE"].ToString().Trim());
                Assert.Equal("123.45", rows.Rows[0]["AMOUNT"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
                // the page saves the uploaded file under the site's Upload/AddOn
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (dir != null && !Directory.Exists(Path.Combine(dir, "019_LorrerexeSolutionePayroll")))
                    dir = Path.GetDirectoryName(dir);
                if (dir != null)
                    File.Delete(Path.Combine(dir, "019_LorrerexeSolutionePayroll", "src", "Upload", "AddOn", file));
            }
        }

        /// <summary>
        /// The export/import run's export to a file (ExportImport/Run), of a process set up on the export/import pages as a
        /// user does: a template on EMPLOYEE with EMP_NO and EMP_NAME and a condition on two employees (Template), a
        /// process of the CSVEXPORT logic writing a file, comma-separated with a heading line (Scheduler); the run writes
        /// the two employees to the file.
        /// </summary>
        [Fact]
        public void RunWritesTheFileOfAProcessSetUpOnThePages()
        {
            string file = Path.Combine(Path.GetTempPath(), "exp" + code + ".csv");
            string[] cleanup = ProcessCleanup(code);
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "A', 'EXPORT ONE', '2020-01-01', 'DEMO', 'DEMO'), ('" + code + "B', 'EXPORT TWO', '2020-01-01', 'DEMO', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    SetUpProcess(site, code, "EXPORT", "CSVEXPORT", file, "\",\"=\"H\"");
                    string log = RunProcess(site, "EXPORT" + code, null);
                    Assert.Contains("File Created: " + file, log);
                }
                Assert.Equal(new[] { "EMP_NO,EMP_NAME", code + "A,EXPORT ONE", code + "B,EXPORT TWO" }, File.ReadAllLines(file).OrderBy(l => l.StartsWith("EMP_NO") ? "" : l).ToArray());
            }
            finally
            {
                TestDatabase.Run(cleanup);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Sets up on the export/import pages, as a user does, a template (Template: "T" + code on EMPLOYEE with EMP_NO and
        /// EMP_NAME, each picked from the column lists, and the condition "C" + code on the employees code + "A" and
        /// code + "B") and a process (Scheduler: name + code, of the given logic and file name, ticked to run, with one
        /// step of that condition and the given external name).
        /// </summary>
        internal static void SetUpProcess(WebSite site, string code, string name, string logic, string file, string external)
        {
            const string template = "ExportImport/Template.aspx";
            string page = site.Get(template);
            string footer = Footer(page, "gvTHeader", "txtTHName");
            page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { footer + "txtTHName", "T" + code }, { "ctl00$cpEI$btnAddTH", "btnAddTH" } }));
            page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { "ctl00$cpEI$btnUpdateTHeader", "btnUpdateTHeader" } }));
            page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { Row(page, "gvTHeader", "T" + code) + "Button1", "Button1" } }));
            foreach (string column in new[] { "EMP_NO", "EMP_NAME" })
            {
                footer = Footer(page, "gvTDetail", "ddlTDTableName");
                page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { "__EVENTTARGET", footer + "ddlTDTableName" }, { footer + "ddlTDTableName", "EMPLOYEE" } }));
                page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { "__EVENTTARGET", footer + "ddlTDColumnName" }, { footer + "ddlTDColumnName", column } }));
                Assert.Contains("value=\"" + column + "\" name=\"" + footer + "txtTDExternalColumnName\"", page);
                // The length the page fills is the column's width as the database reports it, which the SQL Server stand-in
                // gives as -1 for every text column: typed here as SQL Server reports EMPLOYEE's NVARCHAR(255).
                page = site.PostBack(template, page, Browser(page, new Dictionary<string, string>
                {
                    { footer + "txtTDLength", "255" }, { column == "EMP_NO" ? "ctl00$cpEI$btnAddTDetail" : "ctl00$cpEI$btnUpdateTDetail", "x" },
                }));
            }
            footer = Footer(page, "gvTCondition", "txtTCName");
            page = site.PostBack(template, page, Browser(page, new Dictionary<string, string>
            {
                { footer + "txtTCName", "C" + code }, { footer + "txtCondition", "EMPLOYEE.EMP_NO IN ('" + code + "A','" + code + "B')" }, { "ctl00$cpEI$btnAddTCondition", "x" },
            }));
            page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { "ctl00$cpEI$btnUpdateTCondition", "x" } }));
            Assert.Contains("Record saved successfully.", page);

            const string scheduler = "ExportImport/Scheduler.aspx";
            page = site.Get(scheduler);
            footer = Footer(page, "gvPHeader", "txtPHName");
            string plid = Regex.Match(page, "<option (?:selected=\"selected\" )?value=\"(\\d+)\">" + logic + "</option>").Groups[1].Value;
            page = site.PostBack(scheduler, page, Browser(page, new Dictionary<string, string>
            {
                { footer + "txtPHName", name + code }, { footer + "txtPHFileName", file }, { footer + "ddlPLogic", plid }, { footer + "chkPHRun", "on" }, { "ctl00$cpEI$btnAddPH", "x" },
            }));
            page = site.PostBack(scheduler, page, Browser(page, new Dictionary<string, string> { { "ctl00$cpEI$btnUpdatePH", "x" } }));
            page = site.PostBack(scheduler, page, Browser(page, new Dictionary<string, string> { { Row(page, "gvPHeader", name + code) + "Button1", "Button1" } }));
            footer = Footer(page, "gvPdetail", "txtPDExternalTableName");
            string tcid = Regex.Match(page, "<option (?:selected=\"selected\" )?value=\"(\\d+)\">T" + code + ".C" + code + "</option>").Groups[1].Value;
            page = site.PostBack(scheduler, page, Browser(page, new Dictionary<string, string>
            {
                { footer + "ddlTCondition", tcid }, { footer + "txtPDExternalTableName", external }, { footer + "chkPDRun", "on" }, { "ctl00$cpEI$btnAddPD", "x" },
            }));
            page = site.PostBack(scheduler, page, Browser(page, new Dictionary<string, string> { { "ctl00$cpEI$btnUpdatePD", "x" } }));
            Assert.Contains("Record saved successfully.", page);
        }

        /// <summary>Ticks the process on ExportImport/Run and starts it, with the file to upload in its row where given; returns the run's log.</summary>
        internal static string RunProcess(WebSite site, string process, byte[] upload, string uploadName = null)
        {
            const string run = "ExportImport/Run.aspx";
            string page = site.Get(run);
            Match row = Regex.Match(page, Regex.Escape(process) + "</td>.*?name=\"([^\"]*)txtPHFileName\"", RegexOptions.Singleline);
            Assert.True(row.Success, page);
            var content = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in Browser(page, new Dictionary<string, string> { { row.Groups[1].Value + "chkPHRun", "on" }, { "ctl00$cpEI$btnStart", "btnStart" } }))
                content.Add(new StringContent(f.Value), f.Key);
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                content.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            if (upload != null)
            {
                var csv = new ByteArrayContent(upload);
                csv.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/csv");
                content.Add(csv, row.Groups[1].Value + "txtPHFileName", uploadName);
            }
            HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + run) { Content = content });
            page = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, page);
            string log = System.Net.WebUtility.HtmlDecode(Regex.Match(page, "<textarea[^>]*>(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value);
            Assert.Contains("Process Complete", log);
            return log;
        }

        /// <summary>What SetUpProcess makes: the template, its columns and conditions, the processes and their steps (with the blank rows the pages' footers add).</summary>
        internal static string[] ProcessCleanup(string code)
        {
            return new[]
            {
                "DELETE FROM PDETAIL WHERE PHID IN (SELECT PHID FROM PHEADER WHERE PHNAME LIKE '%" + code + "' OR PHNAME = '') OR TCID IN (SELECT TCID FROM TCONDITION WHERE THID IN (SELECT THID FROM THEADER WHERE THNAME = 'T" + code + "'))",
                "DELETE FROM PHEADER WHERE PHNAME LIKE '%" + code + "' OR PHNAME = ''",
                "DELETE FROM TDETAIL WHERE THID IN (SELECT THID FROM THEADER WHERE THNAME = 'T" + code + "' OR THNAME = '')",
                "DELETE FROM TCONDITION WHERE THID IN (SELECT THID FROM THEADER WHERE THNAME = 'T" + code + "' OR THNAME = '')",
                "DELETE FROM THEADER WHERE THNAME = 'T" + code + "' OR THNAME = ''",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('" + code + "A', '" + code + "B')",
            };
        }

        /// <summary>The name prefix of a grid's footer row (its controls' names end with the given control).</summary>
        private static string Footer(string page, string grid, string control)
        {
            MatchCollection names = Regex.Matches(page, "name=\"(ctl00\\$cpEI\\$" + grid + "\\$ctl\\d+\\$)" + control + "\"");
            Assert.True(names.Count > 0, page);
            return names[names.Count - 1].Groups[1].Value;
        }

        /// <summary>The name prefix of the grid row whose text box shows the given text.</summary>
        private static string Row(string page, string grid, string text)
        {
            Match row = Regex.Match(page, "value=\"" + Regex.Escape(text) + "\" name=\"(ctl00\\$cpEI\\$" + grid + "\\$ctl\\d+\\$)");
            Assert.True(row.Success, page);
            return row.Groups[1].Value;
        }

        /// <summary>
        /// The page's form as a browser posts it (its text boxes, ticked boxes and chosen list items; the hidden fields
        /// WebSite.PostBack adds), with the given fields over them.
        /// </summary>
        private static Dictionary<string, string> Browser(string page, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input ([^>]*)>"))
            {
                string a = m.Groups[1].Value, n = Regex.Match(a, "name=\"([^\"]*)\"").Groups[1].Value, t = Regex.Match(a, "type=\"([^\"]*)\"").Groups[1].Value;
                if (n == "" || a.Contains("disabled")) continue;
                if (t == "text") form[n] = System.Net.WebUtility.HtmlDecode(Regex.Match(a, "value=\"([^\"]*)\"").Groups[1].Value);
                else if (t == "checkbox" && a.Contains("checked")) form[n] = "on";
            }
            foreach (Match m in Regex.Matches(page, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match o = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!o.Success) o = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
                if (o.Success) form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(o.Groups[1].Value);
            }
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key] = f.Value;
            return form;
        }

        /// <summary>
        /// A column of an allowance template, its field code named as the page's field list offers it: the EMP_ALW
        /// column's name as the database catalog gives it (the import looks each field code up there).
        /// </summary>
        private static string Column(string template, int seq, string desc, string xl, string field)
        {
            return "INSERT INTO IMPORTTRXDT (TEMPID, COLUMNSEQ, COLUMNDESC, COLUMNXLSEQ, FIELDCODE, TABLETYPE) SELECT '" + template + "', " + seq + ", '" + desc + "', '" + xl + "', name, 'ALLOWANCE' "
                + "FROM dbo.syscolumns WHERE id IN (SELECT id FROM dbo.sysobjects WHERE name = 'EMP_ALW') AND name = '" + field + "'";
        }

        /// <summary>
        /// The export/import run of an EXPORT SQL process (PDetailBAL.RunPdetailLogic) whose first step is not ticked to
        /// run: the second step's employees are written to the second step's table, not to the skipped step's.
        /// </summary>
        [Fact]
        public void ExportSqlRunWritesEachStepToItsOwnTableWhenAnEarlierStepIsSkipped()
        {
            string[] cleanup = ProcessCleanup(code).Concat(new[]
            {
                "IF OBJECT_ID('XA" + code + "') IS NOT NULL DROP TABLE XA" + code, "IF OBJECT_ID('XB" + code + "') IS NOT NULL DROP TABLE XB" + code,
            }).ToArray();
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "CREATE TABLE XA" + code + " (EMP_NO NVARCHAR(255) NULL, EMP_NAME NVARCHAR(255) NULL)",
                "CREATE TABLE XB" + code + " (EMP_NO NVARCHAR(255) NULL, EMP_NAME NVARCHAR(255) NULL)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "A', 'EXPORT ONE', '2020-01-01', 'DEMO', 'DEMO')",
                "INSERT INTO THEADER (THNAME, THTABLE) VALUES ('T" + code + "', 'EMPLOYEE')",
                "INSERT INTO TDETAIL (THID, TDTABLENAME, TDCOLUMNNAME, TDCOLUMNTYPE, TDLENGTH, TDEXTERNALCOLUMNNAME) SELECT THID, 'EMPLOYEE', 'EMP_NO', 'NVARCHAR', 255, 'EMP_NO' FROM THEADER WHERE THNAME = 'T" + code + "'",
                "INSERT INTO TDETAIL (THID, TDTABLENAME, TDCOLUMNNAME, TDCOLUMNTYPE, TDLENGTH, TDEXTERNALCOLUMNNAME) SELECT THID, 'EMPLOYEE', 'EMP_NAME', 'NVARCHAR', 255, 'EMP_NAME' FROM THEADER WHERE THNAME = 'T" + code + "'",
                "INSERT INTO TCONDITION (THID, TCNAME, CONDITION) SELECT THID, 'C" + code + "', 'EMPLOYEE.EMP_NO IN (''" + code + "A'')' FROM THEADER WHERE THNAME = 'T" + code + "'",
                "INSERT INTO PHEADER (PLID, PHNAME, PHAUTOMATED, PHRUN, PHFILENAME) SELECT MIN(PLID), 'EXPORT" + code + "', 0, 1, 'DEMO' FROM PLOGIC WHERE PLNAME = 'EXPORT SQL'",
                "INSERT INTO PDETAIL (PHID, TCID, PDEXTERNALTABLENAME, PDRUN, PDAUTOMATED) SELECT PHID, (SELECT TCID FROM TCONDITION WHERE TCNAME = 'C" + code + "'), 'XA" + code + "', 0, 0 FROM PHEADER WHERE PHNAME = 'EXPORT" + code + "'",
                "INSERT INTO PDETAIL (PHID, TCID, PDEXTERNALTABLENAME, PDRUN, PDAUTOMATED) SELECT PHID, (SELECT TCID FROM TCONDITION WHERE TCNAME = 'C" + code + "'), 'XB" + code + "', 1, 0 FROM PHEADER WHERE PHNAME = 'EXPORT" + code + "'");
            try
            {
                AccessToken token = new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } };
                PHeader pheader = new PHeader { PHID = Convert.ToInt32(TestDatabase.Read("SELECT PHID FROM PHEADER WHERE PHNAME = 'EXPORT" + code + "'").Rows[0][0]), PERIOD = "202601", CYCLE = "E" };
                new PHeaderBAL().LoadSingle(ref pheader, token);
                string log = new PDetailBAL().RunPdetailLogic(pheader, new TableRef(), false, token);
                Assert.Equal(0, TestDatabase.Read("SELECT EMP_NO FROM XA" + code).Rows.Count);
                DataTable rows = TestDatabase.Read("SELECT EMP_NO, EMP_NAME FROM XB" + code);
                Assert.True(rows.Rows.Count == 1, log);
                Assert.Equal(code + "A", rows.Rows[0]["EMP_NO"].ToString().Trim());
                Assert.Equal("EXPORT ONE", rows.Rows[0]["EMP_NAME"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// A progression entry from eLeave (GenerateEmpProsData) that moves an employee to another department and cost
        /// centre: the cost allocation (COSTCTR) of each period from the effective month on carries the new department
        /// and cost centre. The test's rows are written in a transaction of its own, rolled back afterwards.
        /// </summary>
        [Fact]
        public void EleaveProgressionMovesTheCostAllocationToTheNewCostCentre()
        {
            int year = DateTime.Now.Year;
            var param = new Dictionary<string, object> { { "@CODE", code } };
            Assert.True(db.TransBegin(), db.ErrMsg);
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, DOB, COMPANYCODE, COMPANY_CODE, PAY_GROUP) "
                    + "VALUES (@CODE, 'PROGRESSION TEST', '2020-01-01', '1990-05-05', 'DEMO', 'DEMO', '')", false, param), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_PROS (EMP_NO, CODE, PROGRESSION_DATE, PAY_EFFECTIVE_DATE, COMPANYCODE, DEPARTMENT, COST_CENTRE, PAY_GROUP, NEW_SALARY, OLD_SALARY, INCREMENT_AMT) "
                    + "VALUES (@CODE, 'FJOIN', '" + (year - 1) + "-01-01', '" + (year - 1) + "-01-01', 'DEMO', 'D1', 'C1', '', 3000, 3000, 0)", false, param), db.ErrMsg);
                ExportImportBAL bal = new ExportImportBAL();
                // the BAL works on the test's connection, so its writes are in the test's transaction
                typeof(ExportImportBAL).BaseType.GetField("zo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bal, db);

                Assert.True(bal.GenerateEmpProsData("127.0.0.1,1433", "DEMO", "epayroll", "ePayroll#2026", true, false,
                    new TransferItem { EmpNo = code, EffectiveDate = year + "-03-01", Progression = "PROMO", Company = "DEMO", Department = "D2", CostCentre = "C2" }));

                DataTable rows = new DataTable();
                db.FillTable("SELECT PERIOD, COST_CENTRE, DEPARTMENT FROM COSTCTR WHERE EMPCODE = @CODE", db.dbTrans, rows, param);
                DataRow march = rows.Rows.Cast<DataRow>().Single(r => r["PERIOD"].ToString() == year + "03");
                Assert.Equal("C2", march["COST_CENTRE"].ToString().Trim());
                Assert.Equal("D2", march["DEPARTMENT"].ToString().Trim());
                Assert.DoesNotContain(rows.Rows.Cast<DataRow>(), r => r["PERIOD"].ToString() == year + "02");
            }
            finally { db.TransRollback(); }
        }

        /// <summary>
        /// The API employee import's check (ValidateImportEmployeeApiNew): a new employee in a pay group that is not set up
        /// for the year is reported and marked failed.
        /// </summary>
        [Fact]
        public void EmployeeApiCheckReportsAPayGroupNotSetUp()
        {
            DataTable file = new DataTable();
            foreach (string column in new[] { "EMP_NO", "EMP_NAME", "COMPANY_CODE", "PAY_GROUP", "IMPORT_STATUS", "IMPORT_MESSAGE" })
                file.Columns.Add(column, typeof(string));
            file.Rows.Add(code, "API PAY GROUP TEST", "DEMO", "PG" + code, "", "");
            typeof(ExportImportBAL).GetMethod("ValidateImportEmployeeApiNew", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new ExportImportBAL(), new object[] { new PHeader { PERIOD = "202606" }, file, null, "SINGAPORE", db, "" });
            Assert.Equal("Fail", file.Rows[0]["IMPORT_STATUS"].ToString());
            Assert.Contains("PG" + code + " - Pay Group not found in pay group setup.", file.Rows[0]["IMPORT_MESSAGE"].ToString());
        }

        /// <summary>
        /// The API employee import's audit of an updated employee (EmployeeBAL.UpdateAuditImportAPI) whose columns include
        /// EMG_COUNTRY2, one of those it leaves out: the changed name is audited.
        /// </summary>
        [Fact]
        public void EmployeeApiImportAuditsTheNameWithEmergencyCountryTwoInTheColumns()
        {
            var param = new Dictionary<string, object> { { "@CODE", code } };
            Assert.True(db.TransBegin(), db.ErrMsg);
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@CODE, 'OLD NAME', '2020-01-01', 'DEMO', 'DEMO')", db.dbTrans, param), db.ErrMsg);
                DataTable header = new DataTable();
                header.Columns.Add("TDColumnName", typeof(string));
                header.Columns.Add("TDColumnType", typeof(string));
                header.Rows.Add("EMP_NO", "NVARCHAR");
                header.Rows.Add("EMP_NAME", "NVARCHAR");
                header.Rows.Add("EMG_COUNTRY2", "NVARCHAR");
                DataTable file = new DataTable();
                foreach (DataRow column in header.Rows)
                    file.Columns.Add(column[0].ToString(), typeof(string));
                file.Rows.Add(code, "NEW NAME", "SINGAPORE");

                new EmployeeBAL().UpdateAuditImportAPI(file.Rows[0], "EMPLOYEE", header, new AccessToken { User = new User { UserID = "ADMIN" } }, null, db);

                DataTable audit = new DataTable();
                db.FillTable("SELECT FieldName, Old_Value, New_Value FROM AUDITMAIN WHERE EMP_NO = @CODE", db.dbTrans, audit, param);
                DataRow name = audit.Rows.Cast<DataRow>().Single();
                Assert.Equal("EMP_NAME", name["FieldName"].ToString().Trim());
                Assert.Equal("OLD NAME", name["Old_Value"].ToString().Trim());
                Assert.Equal("NEW NAME", name["New_Value"].ToString().Trim());
            }
            finally { db.TransRollback(); }
        }

        /// <summary>
        /// The API code import's check (ValidateCodeApiNew): a code sent without a category is reported on its own row and
        /// the batch's other row is left to be imported.
        /// </summary>
        [Fact]
        public void CodeApiCheckReportsACodeWithoutCategory()
        {
            DataTable file = new DataTable();
            foreach (string column in new[] { "CODE", "CATEGORY", "DESC", "IMPORT_STATUS", "IMPORT_MESSAGE" })
                file.Columns.Add(column, typeof(string));
            file.Rows.Add("A" + code, "DEP", "API CODE TEST", "", "");
            file.Rows.Add("B" + code, null, "API CODE TEST", "", "");
            typeof(ExportImportBAL).GetMethod("ValidateCodeApiNew", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new ExportImportBAL(), new object[] { new PHeader(), file, null });
            Assert.Equal("", file.Rows[0]["IMPORT_STATUS"].ToString());
            Assert.Equal("Fail", file.Rows[1]["IMPORT_STATUS"].ToString());
            Assert.Contains("Category  cannot be empty.", file.Rows[1]["IMPORT_MESSAGE"].ToString());
        }

        /// <summary>
        /// A process set up on the Scheduler page with one step (the step typed in the detail grid's footer, Add, then
        /// Update, as SetUpProcess does) is stored with that one step: the Add that stages the footer's row no longer shows
        /// an empty footer again, which the Update inserted as a second, blank step of the process.
        /// </summary>
        [Fact]
        public void SchedulerStoresTheOneStepAddedToAProcess()
        {
            string file = Path.Combine(Path.GetTempPath(), "exp" + code + ".csv");
            string[] cleanup = ProcessCleanup(code);
            TestDatabase.Run(cleanup);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    SetUpProcess(site, code, "EXPORT", "CSVEXPORT", file, "\",\"=\"H\"");
                }
                DataTable steps = new DataTable();
                db.FillTable("SELECT PDEXTERNALTABLENAME FROM PDETAIL WHERE PHID IN (SELECT PHID FROM PHEADER WHERE PHNAME = @NAME)", db.dbTrans, steps,
                    new Dictionary<string, object> { { "@NAME", "EXPORT" + code } });
                Assert.Equal(new[] { "\",\"=\"H\"" }, steps.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["PDEXTERNALTABLENAME"])).ToArray());
            }
            finally
            {
                TestDatabase.Run(cleanup);
                File.Delete(file);
            }
        }

        /// <summary>
        /// The Template page's save of the columns of a header added with Add and not yet saved, refused for a blank table
        /// name, saves nothing: the header is inserted only once the columns pass their checks, so a save retried after
        /// the refusal does not store the header a second time.
        /// </summary>
        [Fact]
        public void TemplateColumnsRefusedForABlankTableDoNotSaveTheirNewHeader()
        {
            string[] cleanup = ProcessCleanup(code);
            TestDatabase.Run(cleanup);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string template = "ExportImport/Template.aspx";
                    string page = site.Get(template);
                    string footer = Footer(page, "gvTHeader", "txtTHName");
                    page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { footer + "txtTHName", "T" + code }, { "ctl00$cpEI$btnAddTH", "btnAddTH" } }));
                    page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { Row(page, "gvTHeader", "T" + code) + "Button1", "Button1" } }));
                    // A column staged with Add: the footer shown again after it has a blank table, which the save refuses.
                    footer = Footer(page, "gvTDetail", "ddlTDTableName");
                    page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { "__EVENTTARGET", footer + "ddlTDTableName" }, { footer + "ddlTDTableName", "EMPLOYEE" } }));
                    page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { "__EVENTTARGET", footer + "ddlTDColumnName" }, { footer + "ddlTDColumnName", "EMP_NO" } }));
                    page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { footer + "txtTDLength", "255" }, { "ctl00$cpEI$btnAddTDetail", "x" } }));
                    page = site.PostBack(template, page, Browser(page, new Dictionary<string, string> { { "ctl00$cpEI$btnUpdateTDetail", "x" } }));
                    Assert.Contains("Table Name cannot be blank.", page);
                }
                DataTable headers = new DataTable();
                db.FillTable("SELECT THID FROM THEADER WHERE THNAME = @NAME", db.dbTrans, headers, new Dictionary<string, object> { { "@NAME", "T" + code } });
                Assert.Equal(0, headers.Rows.Count);
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }
    }
}
