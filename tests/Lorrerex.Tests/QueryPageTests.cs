using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Query;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The web application's (019) query pages, their handlers run in-process on the SQL Server stand-in
    /// (stubs/SqlServer/run.sh, db/*.sql loaded) with the controls the markup would hold.
    /// </summary>
    public class QueryPageTests
    {

        private static DbConnect Open(params string[] sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
            return db;
        }

        private static DropDownList List(params string[] values)
        {
            var list = new DropDownList();
            foreach (string v in values)
                list.Items.Add(v);
            return list;
        }

        [Fact]
        public void BackPaySaveAddsTheBackPayCodeAndListsIt()
        {
            Open("DELETE FROM BACKPAY WHERE [GROUP] = 'QPT'").CloseConnection();

            // The page is made before the request context: Page's constructor reads the web configuration, which a hand-made context lacks.
            var page = new BackPay();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Query/BackPay.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            var grid = new GridView { AllowPaging = true };
            var db = Open();
            try
            {
                var controls = new object[] { "ddlPAYCODE", List("", "BASIC"), "ddlEXCLUDEFROM", List("A"), "ddlSortyBy", List("ID"),
                    "ddlSearchBy", List("GROUP"), "ddlPageSize", List("10"), "gvBackPay", grid, "btnAddBackPay", new Button { Text = "Save" } };
                for (int i = 0; i < controls.Length; i += 2)
                    typeof(BackPay).GetField((string)controls[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, controls[i + 1]);
                foreach (FieldInfo field in typeof(BackPay).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    if ((field.FieldType == typeof(TextBox) || field.FieldType == typeof(Label)) && field.GetValue(page) == null)
                        field.SetValue(page, Activator.CreateInstance(field.FieldType));
                ((DropDownList)controls[1]).SelectedValue = "BASIC";
                ((TextBox)typeof(BackPay).GetField("txtGROUP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Text = "QPT";
                ((TextBox)typeof(BackPay).GetField("txtSearch", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Text = "QPT";

                typeof(BackPay).GetMethod("btnAddBackPay_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty });
                Assert.True(db.OpenTable("SELECT PAYCODE, EXCLUDEFROM FROM BACKPAY WHERE [GROUP] = 'QPT'", "T"), db.ErrMsg);
            }
            finally
            {
                HttpContext.Current = null;
                db.ExecuteNonQuery("DELETE FROM BACKPAY WHERE [GROUP] = 'QPT'", false);
                db.CloseConnection();
            }

            Assert.Single(db.dbDataSet.Tables["T"].Rows);
            Assert.Equal("BASIC", db.dbDataSet.Tables["T"].Rows[0]["PAYCODE"].ToString().Trim());
            Assert.Single(grid.Rows);
        }

        /// <summary>
        /// Back Pay (Other Reports icon menu, Query/BackPay) over HTTP: the page lists a back pay code of BACKPAY, sorted
        /// and searched by the columns its lists name; a search on its group finds it alone.
        /// </summary>
        [Fact]
        public void BackPayListsAndSearchesTheBackPayCodes()
        {
            const string path = "Query/BackPay.aspx";
            string[] cleanup = { "DELETE FROM BACKPAY WHERE [GROUP] = 'QPSITE'" };
            TestDatabase.Run(cleanup);
            try
            {
                TestDatabase.Run("INSERT INTO BACKPAY (PAYCODE, [GROUP], EXCLUDEFROM, DESCRIPTION) VALUES ('BASIC', 'QPSITE', '', 'BACK PAY SITE')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get(path);
                    Assert.Contains("BACK PAY SITE", page);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlSearchBy", "GROUP" }, { "txtSearch", "QPSITE" }, { "__EVENTTARGET", "txtSearch" } });
                    Assert.Contains("BACK PAY SITE", page);
                    Assert.Contains("1 Record found.", page);
                }
            }
            finally { TestDatabase.Run(cleanup); }
        }

        /// <summary>
        /// Back Pay over HTTP: a back pay code added with a pay code of the pay history and the total it is taken off
        /// (exclude from: DEDUCT, as the pay history reads it) is stored with both.
        /// </summary>
        [Fact]
        public void BackPayAddStoresThePayCodeAndTheExcludeFrom()
        {
            string[] cleanup = { "DELETE FROM BACKPAY WHERE [GROUP] = 'QPADD'" };
            Run(cleanup);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    site.Post("Query/BackPay.aspx", new Dictionary<string, string>
                        { { "ddlPAYCODE", "BASIC" }, { "txtGROUP", "QPADD" }, { "ddlEXCLUDEFROM", "DEDUCT" }, { "btnAddBackPay", "btnAddBackPay" } });
                }
                System.Data.DataTable saved = Read("SELECT PAYCODE, EXCLUDEFROM FROM BACKPAY WHERE [GROUP] = 'QPADD'");
                Assert.Single(saved.Rows);
                Assert.Equal("BASIC", saved.Rows[0]["PAYCODE"].ToString().Trim());
                Assert.Equal("DEDUCT", saved.Rows[0]["EXCLUDEFROM"].ToString().Trim());
            }
            finally { Run(cleanup); }
        }

        /// <summary>
        /// Query Report (Management Reports icon menu, Query/QueryReport) over HTTP: the page opens its template
        /// (Upload/Query/ReportQuery.xls) and, with no query preview in the session (none of the program's pages keeps
        /// one), says that the parameters are missing.
        /// </summary>
        [Fact]
        public void QueryReportOpensItsTemplate()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string page = site.Get("Query/QueryReport.aspx");
                Assert.DoesNotContain("Could not find file", page);
                Assert.Contains("Invalid Parameters!", page);
            }
        }

        /// <summary>
        /// The report writer over HTTP on the started program, signed in as ADMIN: a new report is defined with two
        /// employee columns, saved, run for the login period (end of month) and exported as a workbook.
        /// </summary>
        [Fact]
        public void ReportWriterDefinesRunsAndExportsAReport()
        {
            string name = "RWT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            const string path = "Query/ReportWriterIndexNew.aspx";
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get(path);
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "txtReportName", name }, { "txtDescription", "report writer test" }, { "ddlReportType", "T" }, { "ddlShared", "0" },
                        { "btnNewReportSave", "btnNewReportSave" },
                    });
                    Assert.Contains("Report is saved successful.", page);
                    Assert.Matches("<option selected=\"selected\" value=\"\\d+\">" + name + "<", page);

                    // The employee number and name, ticked in the column list with their order.
                    var add = new Dictionary<string, string> { { "btnAdd", "btnAdd" } };
                    foreach (Match m in Regex.Matches(page, "<input[^>]*value=\"(EMP_NO|EMP_NAME)\"[^>]*name=\"(gv1\\$ctl\\d+)\\$txtgv1ColumnName\""))
                    {
                        add[m.Groups[2].Value + "$chkIDelete"] = "on";
                        add[m.Groups[2].Value + "$txt"] = m.Groups[1].Value == "EMP_NO" ? "1" : "2";
                    }
                    Assert.Equal(5, add.Count);
                    page = site.PostBack(path, page, add);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "btnSave", "btnSave" } });
                    Assert.Contains("Report is saved successful.", page);

                    // Run: the report opens in the viewer with the employees in service in the login period.
                    string report = site.PostBack(path, page, new Dictionary<string, string> { { "ckbCycle1$1", "E" }, { "btnPreview", "btnPreview" } });
                    Assert.Contains("ReportWriterReport_NTL", report);
                    Assert.Contains("MMG00001", report);
                    Assert.Contains("LIM MEI LING", report);

                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(report, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                    form["btnExcel"] = "btnExcel";
                    HttpResponseMessage export = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + "Query/ReportWriterReport_NTL.aspx") { Content = new FormUrlEncodedContent(form) });
                    byte[] xls = export.Content.ReadAsByteArrayAsync().Result;
                    Assert.True(xls.Length > 8 && xls[0] == 0xD0 && xls[1] == 0xCF, export.Content.Headers.ContentType + " " + Encoding.UTF8.GetString(xls, 0, Math.Min(xls.Length, 300)));
                }
            }
            finally
            {
                var db = Open();
                db.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", false);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// The report writer (Query/ReportWriterIndexNew) over HTTP for a user with no reports: with ADMIN's own and the
        /// shared reports set aside, the page opens with an empty report list and its new-report box.
        /// </summary>
        [Fact]
        public void ReportWriterOpensForAUserWithNoReports()
        {
            System.Data.DataTable kept = Read("SELECT REPORTID, USERID, ISSHARED FROM REPORTMAIN WHERE USERID = 'ADMIN' OR ISSHARED = '1'");
            Run("UPDATE REPORTMAIN SET USERID = 'QPNONE', ISSHARED = '0' WHERE USERID = 'ADMIN' OR ISSHARED = '1'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Query/ReportWriterIndexNew.aspx");
                    Assert.Matches("<select name=\"ddlReportName\"[^>]*>\\s*</select>", page);
                    Assert.Contains("name=\"btnNewReportSave\"", page);
                }
            }
            finally
            {
                foreach (System.Data.DataRow row in kept.Rows)
                    Run(new Dictionary<string, object> { { "@I", row["REPORTID"] }, { "@U", row["USERID"] }, { "@S", row["ISSHARED"] } },
                        "UPDATE REPORTMAIN SET USERID = @U, ISSHARED = @S WHERE REPORTID = @I");
            }
        }

        /// <summary>
        /// The query expert (the management report menu's "Query Expert") over HTTP, signed in as ADMIN: a new saved
        /// query of one line (employee number = MMG00001) is saved, listed and previewed.
        /// </summary>
        [Fact]
        public void QueryExpertSavesAQueryAndPreviewsItsEmployees()
        {
            string name = "QET" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            const string path = "Query/N_New_QueryExpert.aspx";
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnNewQuery", "btnNewQuery" } });
                    var rows = new List<string>();
                    foreach (Match m in Regex.Matches(page, "name=\"(gvQueryBuilder\\$ctl\\d+)\\$txtTableName\""))
                        rows.Add(m.Groups[1].Value);
                    Assert.Equal(8, rows.Count);
                    var save = new Dictionary<string, string>
                    {
                        { "txtNewQueryName", name }, { "txtNewQueryDescr", "query expert test" }, { "ddlIsShared", "0" }, { "hfAddNew", "addnew" },
                        { rows[0] + "$txtTableName", "EMPLOYEE" }, { rows[0] + "$txtColumnName", "EMP_NO" }, { rows[0] + "$txtHeader", "Employee No" },
                        { rows[0] + "$txtDataType", "NVARCHAR" }, { rows[0] + "$txtFieldValue", "MMG00001" }, { "btnSaveQuery", "btnSaveQuery" },
                    };
                    foreach (string row in rows)
                    {
                        save[row + "$ddlOp"] = "=";
                        save[row + "$ddlRel"] = row == rows[rows.Count - 1] ? "---" : "AND";
                    }
                    page = site.PostBack(path, page, save);
                    Assert.Matches("<option selected=\"selected\" value=\"\\d+\">" + name + "<", page);

                    string preview = site.PostBack(path, page, new Dictionary<string, string> { { "btnPreview", "btnPreview" } });
                    string grid = preview.Substring(preview.IndexOf("id=\"gvPreview\"", StringComparison.Ordinal));
                    grid = grid.Substring(0, grid.IndexOf("</table>", StringComparison.Ordinal));
                    Assert.Contains("MMG00001", grid);
                    Assert.Contains("LIM MEI LING", grid);
                    Assert.DoesNotContain("RPS00001", grid);
                }
            }
            finally
            {
                var db = Open();
                db.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", false);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// The change of period (Query/N_ChangePeriod) over HTTP: the signed-in session moves to the next month of the
        /// login year, which the page then shows as chosen. Only this test's own session changes.
        /// </summary>
        [Fact]
        public void ChangePeriodMovesTheSessionToTheChosenMonth()
        {
            const string path = "Query/N_ChangePeriod.aspx";
            using (var site = new WebSite())
            {
                site.SignIn();
                string page = site.Get(path);
                string year = Regex.Match(page, "name=\"ddlYear\"[\\s\\S]*?<option selected=\"selected\" value=\"(\\d{4})\"").Groups[1].Value;
                int month = int.Parse(Regex.Match(page, "name=\"ddlMonth\"[\\s\\S]*?<option selected=\"selected\" value=\"(\\d{2})\"").Groups[1].Value);
                string next = (month % 12 + 1).ToString("D2");
                string result = site.PostBack(path, page, new Dictionary<string, string> { { "ddlYear", year }, { "ddlMonth", next }, { "ddlChangeCycle", "E" }, { "btn", "btn" } });
                Assert.Contains("Change successful!", result);
                Assert.Contains("refreshTopFrameValues(" + year + "," + next + ")", result);
                Assert.Matches("name=\"ddlMonth\"[\\s\\S]*?<option selected=\"selected\" value=\"" + next + "\"", site.Get(path));
            }
        }
        /// <summary>
        /// The older report writer (Query/ReportWriterIndex): a new report saved from its new-report box is
        /// kept in REPORTMAIN and becomes the page's selected report.
        /// </summary>
        [Fact]
        public void ReportWriterIndexNewReportIsSavedAndSelected()
        {
            const string path = "Query/ReportWriterIndex.aspx";
            string name = "QPT" + DateTime.Now.ToString("HHmmssfff");
            var db = Open();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string result = site.Post(path, new Dictionary<string, string> { { "txtReportName", name }, { "txtDescription", "Test report" }, { "ddlRptType", "T" }, { "ddlNewShare", "0" }, { "btnNewSave", "btnNewSave" } });
                    Assert.Contains("Selected report : " + name + "(Test report)", result);
                }
                string count = "";
                Assert.True(db.ExecuteScalar("SELECT COUNT(*) FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", false, ref count), db.ErrMsg);
                Assert.Equal("1", count);
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", false);
                db.CloseConnection();
            }
        }
        /// <summary>
        /// The older report writer (Query/ReportWriterIndex): a new report gets the employee number and name columns
        /// picked from the EMPLOYEE table's column list (found by their description), and its Excel export and its print
        /// preview (ReportWriterReport) list db/43's employee MMG00001 under those headings.
        /// </summary>
        [Fact]
        public void ReportWriterIndexReportDefinedOnThePageExportsItsColumns()
        {
            const string path = "Query/ReportWriterIndex.aspx";
            string name = "QPX" + DateTime.Now.ToString("HHmmssfff");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get(path);
                    string period = Regex.Match(page, "name=\"ddlFromPeriod\"[\\s\\S]*?<option selected=\"selected\" value=\"(\\d{6})\"").Groups[1].Value;
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "txtReportName", name }, { "txtDescription", "Test report" }, { "ddlRptType", "T" }, { "ddlNewShare", "0" }, { "btnNewSave", "btnNewSave" } });
                    Assert.Contains("Selected report : " + name, page);
                    foreach (string column in new[] { "Employee number", "Employee name" })
                    {
                        page = site.PostBack(path, page, new Dictionary<string, string> { { "DDLMODULE", "EMPLOYEE" }, { "ddlTableName", "EMPLOYEE" }, { "txtQuery", column }, { "btnFind", "btnFind" } });
                        Assert.Contains(">" + column + "<", page);
                        page = site.PostBack(path, page, new Dictionary<string, string> { { "DDLMODULE", "EMPLOYEE" }, { "ddlTableName", "EMPLOYEE" }, { "__EVENTTARGET", "GridView1" }, { "__EVENTARGUMENT", "Select$0" } });
                    }
                    var form = new Dictionary<string, string> { { "ddlFromPeriod", period }, { "ddlToPeriod", period }, { "ckbFullMonth", "on" }, { "btnExportExcel", "btnExportExcel" } };
                    byte[] book = site.PostBackForFile(path, page, form);
                    string text = string.Join("\t", Regex.Matches(Encoding.UTF8.GetString(Unzip(book, "xl/sharedStrings.xml")), "<t[^>]*>([^<]*)</t>").Cast<Match>().Select(m => m.Groups[1].Value));
                    Assert.Contains("Employee No\tEmployee Name", text);
                    Assert.Contains("MMG00001", text);
                    Assert.Contains("LIM MEI LING", text);

                    // The print box's OK opens the same report in the print preview (ReportWriterReport).
                    form.Remove("btnExportExcel");
                    form["btnOK"] = "btnOK";
                    string preview = site.PostBack(path, page, form);
                    Assert.Contains("Employee No", preview);
                    Assert.Contains("MMG00001", preview);
                }
            }
            finally
            {
                var db = Open();
                db.ExecuteNonQuery("DELETE FROM REPORTDTL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", false);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// The newer report writer (Query/N_ReportWriter) over HTTP: a new tabular report gets the employee number and
        /// name columns picked from the EMPLOYEE table's column list, is run for the login period's end of month in the
        /// print preview (ReportWriterReport), which lists db/43's employee MMG00001, and is exported as a workbook.
        /// </summary>
        [Fact]
        public void NewReportWriterDefinesRunsAndExportsAReport()
        {
            const string path = "Query/N_ReportWriter.aspx";
            string name = "NRW" + DateTime.Now.ToString("HHmmssfff");
            string report = "";
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get(path);
                    string period = Regex.Match(page, "name=\"ddlPeriod\"[\\s\\S]*?<option selected=\"selected\" value=\"(\\d{6})\"").Groups[1].Value;
                    Assert.NotEqual("", period);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "btnNewQuery", "btnNewQuery" } });
                    foreach (string[] column in new[] { new[] { "EMP_NO", "Employee Number", "Employee No" }, new[] { "EMP_NAME", "Employee Name", "Employee Name" } })
                    {
                        var add = new Dictionary<string, string>
                        {
                            { "hfTableSelected", "EMPLOYEE" }, { "hfCode", column[0] }, { "hfColumnDescr", column[1] }, { "hfHeader", column[2] },
                            { "hfDataType", "NVARCHAR" }, { "hfLenght", "20" }, { "ddlRptType", "T" }, { "btnAddNew", "btnAddNew" },
                        };
                        if (report == "") { add["txtNewQueryName"] = name; add["txtDescription"] = "report writer test"; }
                        else add["ddlReportList"] = report;
                        page = site.PostBack(path, page, add);
                        report = Regex.Match(page, "<option selected=\"selected\" value=\"(\\d+)\">" + name + "<").Groups[1].Value;
                        Assert.NotEqual("", report);
                    }
                    Assert.Contains(">EMP_NAME<", Regex.Match(page, "id=\"gvTabular\"[\\s\\S]*?</table>").Value);
                    // The second add gives no name: the report keeps its own, under which a new visit lists it.
                    Assert.Contains("value=\"" + report + "\">" + name + "<", site.Get(path));

                    string preview = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlReportList", report }, { "ddlPeriod", period }, { "ckbCycle1$0", "E" }, { "btnPreview", "btnPreview" },
                    });
                    Assert.Contains("Employee No", preview);
                    Assert.Contains("MMG00001", preview);

                    byte[] book = site.PostBackForFile("Query/ReportWriterReport.aspx?sGVFilteredDateCol=&sDdlFilter=", preview, new Dictionary<string, string> { { "btnExcel", "btnExcel" } });
                    string text = Encoding.UTF8.GetString(Unzip(book, "xl/sharedStrings.xml"));
                    Assert.Contains("MMG00001", text);
                    Assert.Contains("LIM MEI LING", text);
                }
            }
            finally
            {
                if (report == "") report = "0";
                var db = Open();
                db.ExecuteNonQuery("DELETE FROM REPORTDTL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "' OR REPORTID = '" + report + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "' OR REPORTID = '" + report + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "' OR REPORTID = '" + report + "'", false);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// The newer report writer with a pay column (a REPORTCODE_M row of P_HTRX): for a period in which an employee
        /// of another company (MY00001, MYDEMO) has a row of that pay code, the preview lists only the login company's
        /// employees (RPS00001 with his amount), none with a blank number; the other company's amount was listed too.
        /// </summary>
        [Fact]
        public void NewReportWriterPayColumnListsOnlyTheLoginCompanysEmployees()
        {
            const string path = "Query/N_ReportWriter.aspx";
            string name = "NRP" + DateTime.Now.ToString("HHmmssfff");
            string code = "RW" + DateTime.Now.ToString("mmssfff");
            var p = new Dictionary<string, object> { { "@CODE", code }, { "@NAME", name } };
            string cleanup = "DELETE FROM P_HTRX WHERE PAYCODE = @CODE";
            Run(p, "INSERT INTO REPORTCODE_M (ID, CODE, CODETYPE, ISUSING, HEADER, DESCRIPTION, PAYCODE, DATATYPE, COUNTRY, TABLENAME) VALUES ((SELECT MAX(ID) + 1 FROM REPORTCODE_M), @CODE, 'TRX', '1', 'Pay Col', 'Pay column', @CODE, 'DOUBLE', 'SG', 'P_HTRX')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, COMPANY, FREQUENCY, WEEKNUMBER) VALUES ('202601', 'E', 'RPS00001', @CODE, 111, 0, 'DEMO', 1, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, COMPANY, FREQUENCY, WEEKNUMBER) VALUES ('202601', 'E', 'MY00001', @CODE, 222, 0, 'MYDEMO', 1, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnNewQuery", "btnNewQuery" } });
                    string report = "";
                    foreach (string[] column in new[] { new[] { "EMPLOYEE", "EMP_NO", "Employee Number", "Employee No", "NVARCHAR" }, new[] { "P_HTRX", code, "Pay column", "Pay Col", "DOUBLE" } })
                    {
                        var add = new Dictionary<string, string>
                        {
                            { "hfTableSelected", column[0] }, { "hfCode", column[1] }, { "hfColumnDescr", column[2] }, { "hfHeader", column[3] },
                            { "hfDataType", column[4] }, { "hfLenght", "20" }, { "ddlRptType", "T" }, { "btnAddNew", "btnAddNew" },
                        };
                        if (report == "") { add["txtNewQueryName"] = name; add["txtDescription"] = "pay column test"; }
                        else add["ddlReportList"] = report;
                        page = site.PostBack(path, page, add);
                        report = Regex.Match(page, "<option selected=\"selected\" value=\"(\\d+)\">" + name + "<").Groups[1].Value;
                        Assert.NotEqual("", report);
                    }
                    string preview = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlReportList", report }, { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "btnPreview", "btnPreview" },
                    });
                    Assert.Contains("RPS00001", preview);
                    Assert.Matches("RPS00001[\\s\\S]{0,400}111", preview);
                    Assert.DoesNotContain("222", preview.Replace(name, "").Replace(code, ""));
                }
            }
            finally
            {
                Run(p, cleanup, "DELETE FROM REPORTCODE_M WHERE CODE = @CODE",
                    "DELETE FROM REPORTDTL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = @NAME)",
                    "DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = @NAME)",
                    "DELETE FROM REPORTMAIN WHERE REPORTNAME = @NAME");
            }
        }

        /// <summary>
        /// The older report writer's approval table (Query/ReportWriterIndex, table "CFG APPROVAL"): choosing it rebuilds
        /// CFG_APPROVAL_VIEW and its column list from CFG_APPROVAL (CFG_APPROVAL_PROC, SP_REFRESH_REPORTCODE_CFG_APPROVAL),
        /// so an approver set for db/43's employee MMG00001 (leave, a category of the test's own, level 1) is offered as
        /// the column LV_category_APPROVER1, and a report with it exports the approver on the employee's row.
        /// </summary>
        [Fact]
        public void ReportWriterIndexApprovalColumnExportsTheEmployeesApprover()
        {
            const string path = "Query/ReportWriterIndex.aspx";
            string stamp = DateTime.Now.ToString("HHmmssfff");
            string category = "QPA" + stamp, column = "LV_QPA" + stamp + "_APPROVER1", approver = "SUP" + stamp, name = "QPA" + stamp;
            Open("INSERT INTO CFG_APPROVAL (MODULE, FLOW, SUP_NO, EMP_NO, CATEGORY, [LEVEL]) VALUES ('leave', 'LV', '" + approver + "', 'MMG00001', '" + category + "', 1)").CloseConnection();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get(path);
                    string period = Regex.Match(page, "name=\"ddlFromPeriod\"[\\s\\S]*?<option selected=\"selected\" value=\"(\\d{6})\"").Groups[1].Value;
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "txtReportName", name }, { "txtDescription", "Test report" }, { "ddlRptType", "T" }, { "ddlNewShare", "0" }, { "btnNewSave", "btnNewSave" } });
                    Assert.Contains("Selected report : " + name, page);
                    foreach (string[] pick in new[] { new[] { "EMPLOYEE", "Employee number" }, new[] { "CFG_APPROVAL_VIEW", column } })
                    {
                        page = site.PostBack(path, page, new Dictionary<string, string> { { "DDLMODULE", "EMPLOYEE" }, { "ddlTableName", pick[0] }, { "txtQuery", pick[1] }, { "btnFind", "btnFind" } });
                        string[] rows = Regex.Split(Regex.Match(page, "id=\"GridView1\"[\\s\\S]*?</table>").Value, "<tr").Skip(2).ToArray();
                        int row = Array.FindIndex(rows, r => r.Contains(">" + pick[1] + "<"));
                        Assert.True(row >= 0, pick[1] + " is not in the column list");
                        page = site.PostBack(path, page, new Dictionary<string, string> { { "DDLMODULE", "EMPLOYEE" }, { "ddlTableName", pick[0] }, { "__EVENTTARGET", "GridView1" }, { "__EVENTARGUMENT", "Select$" + row } });
                    }
                    byte[] book = site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlFromPeriod", period }, { "ddlToPeriod", period }, { "ckbFullMonth", "on" }, { "btnExportExcel", "btnExportExcel" } });
                    Assert.True(book.Length > 2 && book[0] == 'P' && book[1] == 'K', Regex.Replace(Encoding.UTF8.GetString(book), "<[^>]+>", " "));
                    string text = string.Join("\t", Regex.Matches(Encoding.UTF8.GetString(Unzip(book, "xl/sharedStrings.xml")), "<t[^>]*>([^<]*)</t>").Cast<Match>().Select(m => m.Groups[1].Value));
                    Assert.Contains(column, text);
                    Assert.Contains("MMG00001\t" + approver, text);
                }
            }
            finally
            {
                var db = Open();
                db.ExecuteNonQuery("DELETE FROM CFG_APPROVAL WHERE CATEGORY = '" + category + "'", false);
                db.ExecuteNonQuery("EXEC CFG_APPROVAL_PROC", false);
                db.ExecuteNonQuery("EXEC SP_REFRESH_REPORTCODE_CFG_APPROVAL 'SG', ''", false);
                db.ExecuteNonQuery("DELETE FROM REPORTDTL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", false);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// The older report writer's column grid (GridView3, ReportWriterIndex): a new report's two EMPLOYEE columns
        /// stand in it as rows, and the report's save keeps the format chosen in the last row (REPORTDETAIL.CODEFLAG).
        /// </summary>
        [Fact]
        public void ReportWriterIndexColumnGridSavesTheFormatChosenInARow()
        {
            const string path = "Query/ReportWriterIndex.aspx";
            string name = "QPG" + DateTime.Now.ToString("HHmmssfff");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get(path);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "txtReportName", name }, { "txtDescription", "Test report" }, { "ddlRptType", "T" }, { "ddlNewShare", "0" }, { "btnNewSave", "btnNewSave" } });
                    Assert.Contains("Selected report : " + name, page);
                    foreach (string column in new[] { "Employee number", "Employee name" })
                    {
                        page = site.PostBack(path, page, new Dictionary<string, string> { { "DDLMODULE", "EMPLOYEE" }, { "ddlTableName", "EMPLOYEE" }, { "txtQuery", column }, { "btnFind", "btnFind" } });
                        page = site.PostBack(path, page, new Dictionary<string, string>(GridFields(page)) { { "DDLMODULE", "EMPLOYEE" }, { "ddlTableName", "EMPLOYEE" }, { "__EVENTTARGET", "GridView1" }, { "__EVENTARGUMENT", "Select$0" } });
                    }
                    var db = Open();
                    var detail = new List<string>();
                    try
                    {
                        Assert.True(db.OpenTable("SELECT D.COLUMNNAME FROM REPORTDETAIL D JOIN REPORTMAIN M ON M.REPORTID = D.REPORTID WHERE M.REPORTNAME = '" + name + "' AND D.DELFLAG = '0' ORDER BY D.FIELDID", false, "QPG"), db.ErrMsg);
                        foreach (System.Data.DataRow r in db.dbDataSet.Tables["QPG"].Rows)
                            detail.Add(r[0].ToString().Trim());
                    }
                    finally { db.CloseConnection(); }
                    Assert.Equal(2, detail.Count);
                    var grid = GridFields(page);
                    Assert.True(grid.Keys.Count(k => k.EndsWith("$txtFieldID")) >= 2, "the column grid has no rows");

                    string format = grid.Keys.Where(k => k.EndsWith("$ddlFormat")).OrderBy(k => k).Last();
                    grid[format] = "1";
                    page = site.PostBack(path, page, new Dictionary<string, string>(grid) { { "btnSaveReport", "btnSaveReport" } });
                    string flags = "";
                    db = Open();
                    try { Assert.True(db.ExecuteScalar("SELECT MAX(D.CODEFLAG) FROM REPORTDETAIL D JOIN REPORTMAIN M ON M.REPORTID = D.REPORTID WHERE M.REPORTNAME = '" + name + "' AND D.DELFLAG = '0' AND D.COLUMNNAME = '" + detail[1] + "'", false, ref flags), db.ErrMsg); }
                    finally { db.CloseConnection(); }
                    Assert.Equal("1", flags);
                }
            }
            finally
            {
                var db = Open();
                db.ExecuteNonQuery("DELETE FROM REPORTDTL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = '" + name + "')", false);
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTNAME = '" + name + "'", false);
                db.CloseConnection();
            }
        }

        /// <summary>The column grid's (GridView3) text boxes and lists as a browser posts them: their values, each list's chosen option.</summary>
        private static Dictionary<string, string> GridFields(string page)
        {
            var fields = new Dictionary<string, string>();
            string grid = Regex.Match(page, "id=\"GridView3\"[\\s\\S]*?</table>").Value;
            foreach (Match m in Regex.Matches(grid, "<input[^>]*>"))
            {
                Match field = Regex.Match(m.Value, "name=\"(GridView3\\$[^\"]+)\"");
                if (field.Success && m.Value.Contains("type=\"text\""))
                    fields[field.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            foreach (Match m in Regex.Matches(grid, "<select name=\"(GridView3\\$[^\"]+)\"[\\s\\S]*?</select>"))
            {
                Match chosen = Regex.Match(m.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                fields[m.Groups[1].Value] = chosen.Success ? chosen.Groups[1].Value : Regex.Match(m.Value, "<option[^>]*value=\"([^\"]*)\"").Groups[1].Value;
            }
            return fields;
        }

        private static byte[] Unzip(byte[] zip, string entry)
        {
            using (var archive = new System.IO.Compression.ZipArchive(new MemoryStream(zip)))
            using (var stream = archive.GetEntry(entry).Open())
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
