using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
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
        /// A column of an allowance template, its field code named as the page's field list offers it: the EMP_ALW
        /// column's name as the database catalog gives it (the import looks each field code up there).
        /// </summary>
        private static string Column(string template, int seq, string desc, string xl, string field)
        {
            return "INSERT INTO IMPORTTRXDT (TEMPID, COLUMNSEQ, COLUMNDESC, COLUMNXLSEQ, FIELDCODE, TABLETYPE) SELECT '" + template + "', " + seq + ", '" + desc + "', '" + xl + "', name, 'ALLOWANCE' "
                + "FROM dbo.syscolumns WHERE id IN (SELECT id FROM dbo.sysobjects WHERE name = 'EMP_ALW') AND name = '" + field + "'";
        }
    }
}
