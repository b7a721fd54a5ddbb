using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payslip, e-mail payslip and icon menu pages over HTTP on the started program (host/start.sh), signed
    /// in as ADMIN. The payslips are those of RPS00001, the employee paid in 202601 that db/43_reports.sql seeds.
    /// </summary>
    public class ReportsSiteTests
    {

        private static readonly Dictionary<string, string> PayslipOf = new Dictionary<string, string>
        {
            { "ddlFromEmployee", "RPS00001" }, { "ddlToEmployee", "RPS00001" }, { "rblCycle", "E" }, { "rdoPaySlipType", "EMP_NO" },
            { "rdoPayslipMsg", "None" }, { "ddlPayslipSize", "5.5" }, { "ddlMVCOpt", "MVC" }, { "txtExpiredDate", "31/01/2026" },
        };

        [Fact]
        public void PayslipPreviewOpensTheViewerWithTheEmployeesPayslip()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                var fields = new Dictionary<string, string>(PayslipOf) { { "btnPreview", "btnPreview" } };
                string page = site.Post("Reports/rptPayslip.aspx", fields);
                Assert.Contains("mainrptframe.aspx", page);

                Assert.Contains("rptCrystalViewer.aspx", site.Get("Reports/mainrptframe.aspx"));
                HttpResponseMessage viewer = site.Send(new HttpRequestMessage(HttpMethod.Get, WebSite.EPayroll + "Reports/rptCrystalViewer.aspx"));
                Assert.Equal("application/pdf", viewer.Content.Headers.ContentType.MediaType);
                string text = PdfText(viewer.Content.ReadAsByteArrayAsync().Result);
                Assert.Contains("TAY PEI", text);
                Assert.Contains("TRANSP", text);
                Assert.Contains("150", text);
            }
        }

        [Fact]
        public void PayslipExportsAsPdfDownload()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string html = site.Get("Reports/rptPayslip.aspx");
                var fields = new Dictionary<string, string>(PayslipOf) { { "btnExportPDF", "btnExportPDF" } };
                HttpResponseMessage response = PostRaw(site, "Reports/rptPayslip.aspx", html, fields);
                Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
                Assert.Contains("TAY PEI", PdfText(response.Content.ReadAsByteArrayAsync().Result));
            }
        }

        // With no company chosen in the selection dialog (ALL), the payslip page shows only the buttons the user's rights
        // allow, as for one company: here no Export PDF for a user without that right.
        [Fact]
        public void PayslipPageForAllCompaniesShowsOnlyTheButtonsTheUserMayUse()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] user = BankMysSiteTests.SeedCountryUser(id, "SINGAPORE");
            try
            {
                Run("UPDATE GROUP_PROFILE_DETAILS SET ALLOW_VIEW = 'F' WHERE PROFILE_ID = 'P" + id + "' AND PARENT_ID = '10000081' AND NODE_ID = '100080'");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", "U" + id));
                    const string selection = "UserControls/ucDefaultSelection.aspx";
                    site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "ddlCompanySelect", "" }, { "btnOK", "btnOK" } });
                    string page = site.Get("Reports/rptPayslip.aspx");
                    Assert.Contains("id=\"lblCompanySelect\">ALL<", page);
                    Assert.Contains("name=\"btnGeneratePayslip\"", page);
                    Assert.DoesNotContain("name=\"btnExportPDF\"", page);
                }
            }
            finally
            {
                Run(user);
            }
        }

        // The selection dialog's blank first assessment year: picking it keeps the dialog open, with no server error.
        [Fact]
        public void SelectionDialogTakesTheBlankAssessmentYear()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string selection = "UserControls/ucDefaultSelection.aspx";
                string page = site.Get(selection);
                Assert.Contains("<option value=\"\"></option>", page);
                page = site.PostBack(selection, page, new Dictionary<string, string> { { "ddlYear", "" }, { "__EVENTTARGET", "ddlYear" } });
                Assert.Contains("ddlCompanySelect", page);
            }
        }

        // The page's download wait ends when the fileDownloadToken cookie with its token comes back with the file.
        [Fact]
        public void PayslipPdfExportSendsTheDownloadTokenCookie()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string html = site.Get("Reports/rptPayslip.aspx");
                var fields = new Dictionary<string, string>(PayslipOf) { { "btnExportPDF", "btnExportPDF" }, { "TokenValue", "1765432100" } };
                HttpResponseMessage response = PostRaw(site, "Reports/rptPayslip.aspx", html, fields);
                Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
                IEnumerable<string> cookies;
                Assert.True(response.Headers.TryGetValues("Set-Cookie", out cookies), "no cookie came with the file");
                Assert.Contains(cookies, c => c.StartsWith("fileDownloadToken=1765432100"));
            }
        }

        // The viewer opened with no report of the session shows a blank one, also when it is opened again.
        [Fact]
        public void CrystalViewerWithoutAReportOpensAgain()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                for (int i = 0; i < 2; i++)
                {
                    HttpResponseMessage viewer = site.Send(new HttpRequestMessage(HttpMethod.Get, WebSite.EPayroll + "Reports/rptCrystalViewer.aspx"));
                    Assert.True(viewer.IsSuccessStatusCode, (int)viewer.StatusCode + " on opening " + (i + 1) + ": " + viewer.Content.ReadAsStringAsync().Result);
                    Assert.Equal("application/pdf", viewer.Content.Headers.ContentType.MediaType);
                }
            }
        }

        [Fact]
        public void GeneratedEPayslipIsEmailedToTheEmployee()
        {
            string mailDir = Path.Combine(RepoRoot(), "host", "run", "mail", "new");
            bool hadPayslip = Read("SELECT EMPCODE FROM TPAYSLIP WHERE EMPCODE = 'RPS00001' AND PERIOD = '202601' AND CYCLE = 'E'").Rows.Count > 0;
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    var fields = new Dictionary<string, string>(PayslipOf) { { "btnGeneratePayslip", "btnGeneratePayslip" } };
                    Assert.Contains("Generate E-Payslip Process Completed.", site.Post("Reports/rptPayslip.aspx", fields));

                    // The e-mail payslip page, opened from its icon menu entry (Email: "P", as the application
                    // encrypts it), lists the employees with a kept payslip; the send runs as the page's progress task.
                    string path = Regex.Match(site.Get("IconMenu/IconMenu_InternalReport.aspx"), "href=\"\\.\\./(Reports/N_EmailPayslip\\.aspx\\?Email=[^\"]+)\"").Groups[1].Value;
                    Assert.NotEqual("", path);
                    string page = site.Get(path);
                    Match row = Regex.Matches(page, "name=\"(gvMain\\$ctl\\d+)\\$chkSelectMain\"[\\s\\S]*?id=\"gvMain_ctl\\d+_lblCode_\\d+\">([^<]*)<")
                        .Cast<Match>().First(m => m.Groups[2].Value.Trim() == "RPS00001");
                    string subject = "Payslip " + Guid.NewGuid().ToString("N").Substring(0, 8);
                    DateTime before = DateTime.UtcNow.AddSeconds(-1);
                    string result = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { row.Groups[1].Value + "$chkSelectMain", "on" }, { "ddlCycle", "E" },
                        { "txtSubject", subject + " {#EMPNO} {#PERIOD}" }, { "txtBody", "Dear {#EMPNAME}" },
                        { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });

                    string mail = Directory.GetFiles(mailDir).Where(f => File.GetLastWriteTimeUtc(f) >= before)
                        .Select(File.ReadAllText).FirstOrDefault(m => m.Contains(subject));
                    Assert.True(mail != null, "no mail with the subject arrived: " + result);
                    Assert.Contains("rps00001@demo.example", mail);
                    Assert.Contains(subject + " RPS00001 202601", mail);
                    // The attachment is the kept payslip, locked with the employee's payslip password.
                    Match pdf = Regex.Match(mail, "application/pdf[\\s\\S]*?\\r?\\n\\r?\\n([A-Za-z0-9+/=\\r\\n]+)");
                    Assert.True(pdf.Success, mail);
                    string attachment = Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(Regex.Replace(pdf.Groups[1].Value, "\\s", "")));
                    Assert.StartsWith("%PDF", attachment);
                    Assert.Contains("/Encrypt", attachment);
                }
            }
            finally
            {
                if (!hadPayslip)
                    Run("DELETE FROM TPAYSLIP WHERE EMPCODE = 'RPS00001' AND PERIOD = '202601' AND CYCLE = 'E'");
            }
        }

        [Fact]
        public void MailMergeLetterIsPreviewedAndEmailedToTheEmployee()
        {
            // A report writer report of one field (the employee's name) to merge: the mail merge lists the
            // report writer's reports of type T.
            string reportId = (20000 + new Random().Next(5000)).ToString();
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO REPORTMAIN (REPORTID, REPORTNAME, REPORTTYPE, SELECTION, USERID, ISSHARED) VALUES ('" + reportId + "', 'MMT" + reportId + "', 'T', '', 'ADMIN', '0')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, DELFLAG, TABLENAME, CODEFLAG, FIELDTYPE, COLUMNDESCR) VALUES ('" + reportId + "', '1', 'EMP_NAME', '0', 'EMPLOYEE', '0', 'NVARCHAR', 'Name')", false), db.ErrMsg);
            string mailDir = Path.Combine(RepoRoot(), "host", "run", "mail", "new");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MailMerge/MailMerge.aspx";
                    string page = site.Get(path);
                    Assert.Contains(">MMT" + reportId + "<", page);
                    // The standard template, stored by the page's first opening.
                    string template = Regex.Match(page, "<option value=\"([^\"]+)\">StandardTemplate \\(").Groups[1].Value;
                    Assert.NotEqual("", template);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "listRptName", reportId }, { "listMergeFile", "0" }, { "__EVENTTARGET", "listRptName" } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "listRptName", reportId }, { "listMergeFile", template }, { "__EVENTTARGET", "listMergeFile" } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "listRptName", reportId }, { "listMergeFile", template }, { "btnPreview", "btnPreview" } });
                    // The letter of the first employee: the company's name and the employee's row.
                    Assert.Contains("Demo Company Pte Ltd", page);
                    Assert.Matches("<input type=\"submit\" name=\"btnSend\" value=\"btnSend\" id=\"btnSend\"", page);

                    DateTime before = DateTime.UtcNow.AddSeconds(-1);
                    string result = site.PostBack(path, page, new Dictionary<string, string> { { "listRptName", reportId }, { "listMergeFile", template }, { "btnSend", "btnSend" } });
                    Assert.Contains("Email sent successfully.", result);
                    string mail = Directory.GetFiles(mailDir).Where(f => File.GetLastWriteTimeUtc(f) >= before)
                        .Select(File.ReadAllText).FirstOrDefault(m => m.Contains("mmg00001@demo.example"));
                    Assert.True(mail != null, "no letter for MMG00001 arrived: " + result);
                    // The attachment is the employee's letter, locked with the employee's PDF password.
                    Match pdf = Regex.Match(mail, "application/pdf[\\s\\S]*?\\r?\\n\\r?\\n([A-Za-z0-9+/=\\r\\n]+)");
                    Assert.True(pdf.Success, mail);
                    string attachment = Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(Regex.Replace(pdf.Groups[1].Value, "\\s", "")));
                    Assert.StartsWith("%PDF", attachment);
                    Assert.Contains("/Encrypt", attachment);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID = '" + reportId + "'", false);
                db.ExecuteNonQuery("DELETE FROM REPORTMAIN WHERE REPORTID = '" + reportId + "'", false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void EmailMergeLetterIsPreviewedAndEmailedToTheEmployee()
        {
            // The shared report writer report EMPLOYEE LIST (db/43_reports.sql) merged into the standard template.
            string mailDir = Path.Combine(RepoRoot(), "host", "run", "mail", "new");
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "EmailMerge/EmailMerge.aspx";
                string page = site.Get(path);
                string report = Regex.Match(page, "<option value=\"(\\d+)\">EMPLOYEE LIST<").Groups[1].Value;
                string template = Regex.Match(page, "<option value=\"([^\"]+)\">StandardTemplate<").Groups[1].Value;
                Assert.NotEqual("", report);
                Assert.NotEqual("", template);
                var fields = new Dictionary<string, string> { { "ddlRptName", report }, { "ddlMergeFile", template } };
                page = site.PostBack(path, page, new Dictionary<string, string>(fields) { { "btnPreview", "btnPreview" } });
                Assert.Contains("Demo Company Pte Ltd", page);

                DateTime before = DateTime.UtcNow.AddSeconds(-1);
                string result = site.PostBack(path, page, new Dictionary<string, string>(fields) { { "btnSend", "btnSend" } });
                Assert.Contains("Email sent successfully.", result);
                string mail = Directory.GetFiles(mailDir).Where(f => File.GetLastWriteTimeUtc(f) >= before)
                    .Select(File.ReadAllText).FirstOrDefault(m => m.Contains("mmg00001@demo.example") && m.Contains("ePayroll-Mail Merge"));
                Assert.True(mail != null, "no letter for MMG00001 arrived: " + result);
                Match pdf = Regex.Match(mail, "application/pdf[\\s\\S]*?\\r?\\n\\r?\\n([A-Za-z0-9+/=\\r\\n]+)");
                Assert.True(pdf.Success, mail);
                Assert.StartsWith("%PDF", Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(Regex.Replace(pdf.Groups[1].Value, "\\s", ""))));
            }
        }

        [Fact]
        public void DashboardEmployeeListShowsTheEmployeesHiredInTheLoginPeriod()
        {
            // An employee of this test's own hired in the login period (the latest open cycle's, as the sign-in takes it).
            string empNo = "DSH" + new Random().Next(10000, 99999);
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.OpenTable("SELECT PERIOD FROM CYCLE WHERE FLAG = 'N' ORDER BY PERIOD DESC", "P"), db.ErrMsg);
            string period = db.dbDataSet.Tables["P"].Rows[0]["PERIOD"].ToString().Trim();
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DOB, SEX) VALUES ('" + empNo
                + "', 'DASH NEWHIRE', 'S', '" + period.Substring(0, 4) + "-" + period.Substring(4, 2) + "-05', 'DEMO', 'DEMO', '1990-01-01', 'M')", false), db.ErrMsg);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string hired = site.Get("IconMenu/EmployeeInfo.aspx?status=N");
                    Assert.Matches(empNo + "</td><td>Dash Newhire</td>", hired);
                    Assert.DoesNotContain(empNo, site.Get("IconMenu/EmployeeInfo.aspx?status=R"));
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = '" + empNo + "'", false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void EmployeeMainInformationReportListsTheEmployees()
        {
            // No employee picked: the report takes them all (the list's "check all").
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            System.Data.DataTable pageDefaults = PageDefaults();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/WebRptEmployeeMainInfo.aspx";
                    List<string> rows = WorkbookRows(PostRaw(site, path, site.Get(path), new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                    Assert.Contains("Demo Company Pte Ltd", rows);
                    Assert.Contains("MMG00001\tLIM MEI LING", rows);
                    Assert.Contains("RPS00001\tTAY PEI SHAN", rows);
                }
            }
            finally
            {
                RestorePageDefaults(pageDefaults);
            }
        }

        [Fact]
        public void BankListReportListsTheBanks()
        {
            // No bank picked: the report takes them all; the banks are the seeded bank master's (db/14_webapp.sql).
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "Report/WebRptBankList.aspx";
                List<string> rows = WorkbookRows(PostRaw(site, path, site.Get(path), new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                Assert.Contains("Demo Company Pte Ltd", rows);
                Assert.Contains(rows, r => r.StartsWith("7171\t001\tDBS BANK LTD"));
                Assert.Contains(rows, r => r.StartsWith("7375\t001\tUNITED OVERSEAS BANK"));
            }
        }

        [Fact]
        public void CodeListReportListsTheCodesOfAGroup()
        {
            // A code category of the test's own (CATEGORYTABLE) and a code of it under a group of its own: the
            // page's tree holds the group, ticked as it opens, and the workbook lists the code under it.
            string id = new Random().Next(10000, 99999).ToString();
            string category = "CLC" + id, group = "CLG" + id, code = "CL" + id;
            Run("INSERT INTO CATEGORYTABLE (CODE, CODEDESC, ISACTIVE) VALUES ('" + category + "', 'LIST TEST', 'T')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, GROUPCODE) VALUES ('" + code + "', 'CODE LIST TEST', '" + category + "', 1, '" + group + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/WebRptCodeFlex.aspx";
                    string page = site.Get(path);
                    Assert.Contains(group, page);
                    var fields = new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } };
                    // The tree's ticks, posted as a browser posts its ticked boxes.
                    foreach (Match m in Regex.Matches(page, "<input[^>]*type=\"checkbox\"[^>]*>"))
                        if (m.Value.Contains("checked"))
                            fields[Regex.Match(m.Value, "name=\"([^\"]+)\"").Groups[1].Value] = "on";
                    List<string> rows = WorkbookRows(PostRaw(site, path, page, fields));
                    Assert.Contains("Demo Company Pte Ltd", rows);
                    Assert.Contains(group + "\t" + category + " - CODE LIST TEST\t" + code + "\tCODE LIST TEST", rows);
                }
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CODE = '" + code + "' AND CATEGORY = '" + category + "'",
                    "DELETE FROM CATEGORYTABLE WHERE CODE = '" + category + "'");
            }
        }

        [Fact]
        public void AllowanceListReportListsTheYearsAllowances()
        {
            // An allowance of the test's own, defined for the login year; no allowance picked: the report takes
            // them all (the list's "check all").
            string code = "AL" + new Random().Next(10000, 99999);
            string year = Read("SELECT PERIOD FROM CYCLE WHERE FLAG = 'N' ORDER BY PERIOD DESC").Rows[0]["PERIOD"].ToString().Substring(0, 4);
            Run("INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES ('" + code + "', '" + year + "', 'ALLOWANCE LIST TEST')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/WebRptAllowanceList.aspx";
                    string page = site.Get(path);
                    Assert.Contains(code, page);
                    List<string> rows = WorkbookRows(PostRaw(site, path, page, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                    Assert.Contains("Demo Company Pte Ltd", rows);
                    Assert.Contains(rows, r => r.StartsWith(code + "\tALLOWANCE LIST TEST"));
                }
            }
            finally
            {
                Run("DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'");
            }
        }

        [Fact]
        public void CareerProgressionReportListsTheEmployeesCareerRecord()
        {
            // An employee of the test's own, of a pay group of its own whose login period it seeds, with a career
            // record of a progression code and a department of the test's own.
            string id = new Random().Next(10000, 99999).ToString();
            string emp = "CPR" + id, pro = "PR" + id, dep = "DP" + id, grp = "CPG" + id;
            string period = Read("SELECT PERIOD FROM CYCLE WHERE FLAG = 'N' ORDER BY PERIOD DESC").Rows[0]["PERIOD"].ToString();
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, PAY_GROUP, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, DOB, SEX) VALUES ('" + emp + "', 'CAREER LIM', 'S', '" + grp + "', '2020-01-05', 'DEMO', 'DEMO', '" + dep + "', '1990-01-01', 'M')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, CODE, DEPARTMENT, PROGRESSION_DATE, PAY_EFFECTIVE_DATE, NEW_SALARY, OLD_SALARY, INCREMENT_AMT) VALUES ('" + emp + "', 1, '" + pro + "', '" + dep + "', '2020-01-05', '2020-01-05', 3100, 0, 0)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + pro + "', 'CAREER TEST PROMOTION', 'PRO', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'CAREER TEST DEPT', 'DEP', 1)",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, END_DATE) VALUES ('" + grp + "', '" + period.Substring(0, 4) + "', '" + period + "', '" + period.Substring(0, 4) + "-" + period.Substring(4, 2) + "-01', '" + period.Substring(0, 4) + "-" + period.Substring(4, 2) + "-28')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/WebRptCareerProg.aspx";
                    List<string> rows = WorkbookRows(PostRaw(site, path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "DDLCodeFrom", pro }, { "DDLCodeTo", pro },
                        { "DDLDeptFrom", dep }, { "DDLDeptTo", dep }, { "DDLGroup1", "NA" }, { "DDLGroup2", "NA" }, { "DDLGroup3", "EMP_NO" },
                        { "DDLPrintBy", "ALL" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("Demo Company Pte Ltd", rows);
                    Assert.Contains(rows, r => r.StartsWith(emp + "\tCAREER LIM\tCAREER TEST PROMOTION\tCAREER TEST DEPT\t3100"));
                }
            }
            finally
            {
                Run("DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                    "DELETE FROM CODE WHERE CODE IN ('" + pro + "', '" + dep + "')", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + grp + "'");
            }
        }

        [Fact]
        public void CareerProgressionGroupedLayoutsListTheEmployeeUnderHisGroups()
        {
            // As above, the career record also of a category of the test's own: grouped by department alone the
            // report takes its one-group layout, by department and category its two-group layout.
            string id = new Random().Next(10000, 99999).ToString();
            string emp = "CPG" + id, pro = "PG" + id, dep = "DG" + id, cat = "CG" + id, grp = "CGG" + id;
            string period = Read("SELECT PERIOD FROM CYCLE WHERE FLAG = 'N' ORDER BY PERIOD DESC").Rows[0]["PERIOD"].ToString();
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, PAY_GROUP, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, DOB, SEX) VALUES ('" + emp + "', 'GROUP LIM', 'S', '" + grp + "', '2020-01-05', 'DEMO', 'DEMO', '" + dep + "', '1990-01-01', 'M')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, CODE, DEPARTMENT, CATEGORY, PROGRESSION_DATE, PAY_EFFECTIVE_DATE, NEW_SALARY, OLD_SALARY, INCREMENT_AMT) VALUES ('" + emp + "', 1, '" + pro + "', '" + dep + "', '" + cat + "', '2020-01-05', '2020-01-05', 3300, 0, 0)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + pro + "', 'GROUP TEST PROMOTION', 'PRO', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'GROUP TEST DEPT', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + cat + "', 'GROUP TEST CATEGORY', 'CAT', 1)",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, END_DATE) VALUES ('" + grp + "', '" + period.Substring(0, 4) + "', '" + period + "', '" + period.Substring(0, 4) + "-" + period.Substring(4, 2) + "-01', '" + period.Substring(0, 4) + "-" + period.Substring(4, 2) + "-28')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/WebRptCareerProg.aspx";
                    foreach (string[] groups in new[] { new[] { "DEPARTMENT", "NA", "GROUP TEST DEPT\t\t" }, new[] { "DEPARTMENT", "CATEGORY", "GROUP TEST DEPT\tGROUP TEST CATEGORY\t" } })
                    {
                        List<string> rows = WorkbookRows(PostRaw(site, path, site.Get(path), new Dictionary<string, string>
                        {
                            { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "DDLCodeFrom", pro }, { "DDLCodeTo", pro },
                            { "DDLDeptFrom", dep }, { "DDLDeptTo", dep }, { "DDLGroup1", groups[0] }, { "DDLGroup2", groups[1] }, { "DDLGroup3", "EMP_NO" },
                            { "DDLPrintBy", "ALL" }, { "btnExportExcel", "btnExportExcel" },
                        }));
                        Assert.Contains(rows, r => r.StartsWith(groups[2] + emp + "\tGROUP LIM\tGROUP TEST PROMOTION\tGROUP TEST DEPT\t3300"));
                    }
                }
            }
            finally
            {
                Run("DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                    "DELETE FROM CODE WHERE CODE IN ('" + pro + "', '" + dep + "', '" + cat + "')", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + grp + "'");
            }
        }

        [Fact]
        public void KeyEmploymentTermsReportGivesTheEmployeesOvertimeRateFromHisPayGroupsYearlyHours()
        {
            // An employee of the login period (EMPSERV) in a pay group of the test's own whose year has 2080 working
            // hours (PAYGROUPMASTER.HourWorkPerYear, an INT), paid 2080 a month: his overtime rate is 2080 * 12 / 2080.
            string id = new Random().Next(10000, 99999).ToString();
            string emp = "KET" + id, grp = "KPG" + id;
            string period = Read("SELECT PERIOD FROM CYCLE WHERE FLAG = 'N' ORDER BY PERIOD DESC").Rows[0]["PERIOD"].ToString();
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, PAY_GROUP, HIRED_DATE, COMPANYCODE) VALUES ('" + emp + "', 'TERMS ONG', 'S', '" + grp + "', '2020-01-05', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES ('" + emp + "', '" + period + "', 'DEMO')",
                "INSERT INTO PAYGROUPMASTER (PayGroup, [Year], DayWorkPerWeek, HourWorkPerYear, WorkingHours) VALUES ('" + grp + "', " + period.Substring(0, 4) + ", 5, 2080, '8')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, NEW_SALARY, PAY_EFFECTIVE_DATE, PROGRESSION_DATE) VALUES ('" + emp + "', 1, 2080, '2020-01-05', '2020-01-05')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/KeyEmploymentTermsReport.aspx";
                    List<string> rows = WorkbookRows(PostRaw(site, path, site.Get(path), new Dictionary<string, string>
                    {
                        { "mtsddlEmployee$txtValue", emp }, { "btnStandardReportExcel", "btnStandardReportExcel" },
                    }));
                    Assert.Contains(rows, r => r.StartsWith(emp + "\tDemo Company Pte Ltd\t\tTERMS ONG"));
                    Assert.Contains(rows, r => r.StartsWith(emp + "\t") && r.Contains("\t2080\t12.00\t"));
                }
            }
            finally
            {
                Run("DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                    "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM PAYGROUPMASTER WHERE PayGroup = '" + grp + "'");
            }
        }

        [Fact]
        public void KeyEmploymentTermsPageSavesATenureCodesFullOrPartTimeChoice()
        {
            // A tenure code (CODE category TEN) of the test's own: the page lists it with its choice, and its save
            // keeps the part-time choice (COL_VAL2) in the code's APY_MSG.
            string code = "KT" + new Random().Next(10000, 99999);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES ('" + code + "', 'KET TEST TENURE', 'TEN', 1, '')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/KeyEmploymentTermsReport.aspx";
                    string id = Read("SELECT ID FROM CODE WHERE CODE = '" + code + "' AND CATEGORY = 'TEN'").Rows[0]["ID"].ToString();
                    string html = site.Get(path);
                    string select = Regex.Match(html, "<select name=\"(gvCodeTable\\$ctl\\d+\\$linkbtnapydesc)\"[^>]*title=\"" + id + "\"").Groups[1].Value;
                    Assert.NotEqual("", select);
                    site.PostBack(path, html, new Dictionary<string, string> { { select, "COL_VAL2" }, { "btnSave", "btnSave" } });
                    Assert.Equal("COL_VAL2", Read("SELECT APY_MSG FROM CODE WHERE CODE = '" + code + "' AND CATEGORY = 'TEN'").Rows[0]["APY_MSG"].ToString().Trim());
                }
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CODE = '" + code + "' AND CATEGORY = 'TEN'");
            }
        }

        [Fact]
        public void RecurringAllowanceReportListsTheEmployeesRecurringItem()
        {
            AllowanceReportListsTheEmployeesItem("Report/RecurringAllowDeduct.aspx", "ddlFromEmployee", "ddlToEmployee", "ddlPaycodeFrom", "ddlPaycodeTo",
                new Dictionary<string, string> { { "ddlGroupby1", "None" }, { "ddlOrderBy", "Employee No" }, { "ddlReportFormat", "PORTRAIT" } });
        }

        [Fact]
        public void EmployeeDataReportListsTheEmployeesAllowance()
        {
            AllowanceReportListsTheEmployeesItem("Report/WebRptEmployeeDataRec.aspx", "DDLEMP_NO1", "DDLEMP_NO2", "DDLCode1", "DDLCode2",
                new Dictionary<string, string> { { "DDLGROUPBy1", "None" }, { "DDLGROUPBy2", "Employee No" } });
        }

        /// <summary>
        /// An employee and a recurring allowance of the test's own (the allowance defined for the login year): the
        /// page's workbook, for that employee and code, lists the employee's allowance.
        /// </summary>
        private static void AllowanceReportListsTheEmployeesItem(string path, string empFrom, string empTo, string codeFrom, string codeTo, Dictionary<string, string> fields)
        {
            string id = new Random().Next(10000, 99999).ToString();
            string empNo = "RAD" + id, code = "RA" + id;
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.OpenTable("SELECT PERIOD FROM CYCLE WHERE FLAG = 'N' ORDER BY PERIOD DESC", "P"), db.ErrMsg);
            string year = db.dbDataSet.Tables["P"].Rows[0]["PERIOD"].ToString().Substring(0, 4);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DOB, SEX) VALUES ('" + empNo + "', 'RECUR TAN', 'S', '2020-01-05', 'DEMO', 'DEMO', '1990-01-01', 'M')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES ('" + code + "', '" + year + "', 'RECURRING TEST')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_ALW (EMP_NO, ALLOW_CODE, AMT, IS_PAY_MONTHLY) VALUES ('" + empNo + "', '" + code + "', 123.45, 'T')", false), db.ErrMsg);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    fields[empFrom] = empNo;
                    fields[empTo] = empNo;
                    fields[codeFrom] = code;
                    fields[codeTo] = code;
                    fields["btnExportExcel"] = "btnExportExcel";
                    List<string> rows = WorkbookRows(PostRaw(site, path, site.Get(path), fields));
                    Assert.Contains("Demo Company Pte Ltd", rows);
                    Assert.Contains(empNo + "\t" + code + "\tRECURRING TEST\t123.45", rows);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM EMP_ALW WHERE EMP_NO = '" + empNo + "'", false);
                db.ExecuteNonQuery("DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'", false);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = '" + empNo + "'", false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void LabourSurveyCountsTheEmployeeByHisAnnualLeaveEntitlement()
        {
            // An employee of the test's own, hired in 1979 (before every other employee, so the survey dates of
            // January 1980 count only him): a Singapore citizen of an occupation and a tenure mapped to the first
            // column, with 14 days of annual leave in 1980.
            string id = new Random().Next(10000, 99999).ToString();
            string empNo = "LMS" + id, occu = "LMO" + id, tenure = "LMT" + id;
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.OpenTable("SELECT ANNUALCODE FROM PAYPARA1", "A"), db.ErrMsg);
            string leave = db.dbDataSet.Tables["A"].Rows.Count > 0 ? db.dbDataSet.Tables["A"].Rows[0]["ANNUALCODE"].ToString().Trim() : "";
            if (leave == "") leave = "ANNU";
            // The page maps the pay groups it finds unmapped (CODE category GR#): those it adds are removed after.
            object lastCode = Read("SELECT ISNULL(MAX(ID), 0) AS ID FROM CODE").Rows[0]["ID"];
            Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES ('" + occu + "', 'SURVEY OCCUPATION', 'OCU', 1, 'COL_VAL1')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES ('" + tenure + "', 'SURVEY TENURE', 'TEN', 1, 'COL_VAL1')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DOB, SEX, FUND_LEVY, OCCUPATION_CODE) VALUES ('"
                + empNo + "', 'SURVEY TAN', 'S', '1979-06-01', 'DEMO', 'DEMO', '1950-01-01', 'M', 'CLASS1', '" + occu + "')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('" + empNo + "', '" + tenure + "', '1979-06-01')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXTOTAL) VALUES ('" + empNo + "', '" + leave + "', '1980', '01', 14)", false), db.ErrMsg);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/WebRptLabourSurvey.aspx";
                    var dates = new Dictionary<string, string>
                    {
                        { "WebDateA", "1980-01-31" }, { "WebDateBC1", "1980-01-01" }, { "WebDateBC2", "1980-01-31" },
                        { "WebDateSickA", "1980-01-01" }, { "WebDateSickB", "1980-01-31" },
                    };
                    string preview = site.PostBack(path, site.Get(path), new Dictionary<string, string>(dates) { { "btnPreview", "btnPreview" } });
                    Assert.DoesNotContain("Please do mapping", preview);
                    List<string> rows = WorkbookRows(PostRaw(site, path, preview, new Dictionary<string, string>(dates) { { "btnExportExcel", "btnExportExcel" } }));
                    Assert.Contains("Company\tDemo Company Pte Ltd", rows);
                    Assert.Contains("PART1A_SGCol1\t1", rows);
                    // 14 days: counted among 7 to 14 days, not among 6 days or less.
                    Assert.Contains("Part4_2c_Col1\t1", rows);
                    Assert.Contains("Part4_2b_Col1\t0", rows);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM EMP_LVTX WHERE EMPCODE = '" + empNo + "'", false);
                db.ExecuteNonQuery("DELETE FROM EMPLOYMT WHERE EMP_NO = '" + empNo + "'", false);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = '" + empNo + "'", false);
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CODE IN ('" + occu + "', '" + tenure + "')", false);
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CATEGORY = 'GR#' AND ID > " + lastCode, false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void DataItemsSavesTheEducationCodesMapping()
        {
            // An education code of the test's own: the data items page opens on the highest education category,
            // lists the code with its mapping list, and saves the mapping chosen for it.
            string code = "DI" + new Random().Next(10000, 99999);
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + code + "', 'DATA ITEM EDUCATION', 'EDU', 1)", false), db.ErrMsg);
            try
            {
                Assert.True(db.OpenTable("SELECT ID FROM CODE WHERE CODE = '" + code + "'", "C"), db.ErrMsg);
                string id = db.dbDataSet.Tables["C"].Rows[0]["ID"].ToString();
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/DataItems.aspx";
                    string page = site.Get(path);
                    Assert.DoesNotContain("Application Exception", page);
                    Match list = Regex.Match(page, "<select name=\"([^\"]+linkbtnapydesc)\"[^>]*title=\"" + id + "\"");
                    Assert.True(list.Success, "the code is not listed");
                    site.PostBack(path, page, new Dictionary<string, string> { { list.Groups[1].Value, "1. Primary" }, { "btnSave", "btnSave" } });

                    Assert.True(db.OpenTable("SELECT MAPCODE_DATAITEM FROM CODE WHERE CODE = '" + code + "'", "M"), db.ErrMsg);
                    Assert.Equal("1. Primary", db.dbDataSet.Tables["M"].Rows[0]["MAPCODE_DATAITEM"].ToString());
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CODE = '" + code + "'", false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void DataItemsExportSendsTheWorkbookWithTheEmployeesRow()
        {
            // An employee of the test's own, paid in the page's period by company DEMO: the OED export (automated
            // data transfer) of DEMO's registration number lists him with his hire date as ddMMyyyy.
            string empNo = "OED" + new Random().Next(10000, 99999);
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DOB, SEX, FUND_LEVY, NEW_IC) VALUES ('"
                + empNo + "', 'OED LIM " + empNo + "', 'S', '2020-03-15', 'DEMO', 'DEMO', '1980-01-01', 'M', 'CLASS1', 'S80" + empNo + "')", false), db.ErrMsg);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/DataItems.aspx";
                    string page = site.Get(path);
                    Assert.DoesNotContain("Application Exception", page);
                    string period = Regex.Match(page, "<select name=\"ddlPeriod\"[\\s\\S]*?<option selected=\"selected\" value=\"(\\d{6})\"").Groups[1].Value;
                    Assert.True(period != "", "no period is selected");
                    string company = Regex.Match(page, "<option[^>]*value=\"([^\"]*_DEMO)\"").Groups[1].Value;
                    Assert.True(company != "", "company DEMO is not listed");
                    Assert.True(db.ExecuteNonQuery("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, COMPANY, FREQUENCY) VALUES ('" + period + "', 'E', '" + empNo + "', 'BASIC', 3000, 'DEMO', 22)", false), db.ErrMsg);
                    List<string> rows = WorkbookRows(PostRaw(site, path, page, new Dictionary<string, string>
                        { { "ddlCompanySelect", company }, { "ddlPeriod", period }, { "btnExportExcel", "btnExportExcel" } }));
                    Assert.Contains("UEN\t" + company.Substring(0, company.IndexOf('_')), rows);
                    Assert.Contains(rows, r => r.StartsWith("OED LIM " + empNo + "\t") && r.Contains("\tS80" + empNo + "\t15032020\t"));
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM P_HTRX WHERE EMPCODE = '" + empNo + "'", false);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = '" + empNo + "'", false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void MyReportsDownloadsAndDeletesASavedReport()
        {
            // A saved report of this test's own (FLEXREPORT of no report type, as the report pages keep them).
            string id = "MYR" + new Random().Next(10000, 99999);
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO FLEXREPORT (REPORTID, RPTNAME, ADD_USER, RPTDESCR, RPTCODE, RPTFORMAT, IS_SHARE, ADD_DATE) VALUES ('" + id + "', '" + id
                + "', 'ADMIN', 'my report test', '" + Convert.ToBase64String(Encoding.ASCII.GetBytes("saved " + id)) + "', 'EXCEL', '0', '2026-01-05 10:00')", false), db.ErrMsg);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MyReport/MyReports.aspx";
                    string page = site.Get(path);
                    Match rowOf = Regex.Matches(System.Net.WebUtility.HtmlDecode(page), "<tr>[\\s\\S]*?</tr>").Cast<Match>().FirstOrDefault(m => m.Value.Contains(">" + id + "<"));
                    Assert.True(rowOf != null, "the saved report is not listed");
                    string index = Regex.Match(rowOf.Value, "Select\\$(\\d+)").Groups[1].Value;
                    HttpResponseMessage file = PostRaw(site, path, page, new Dictionary<string, string> { { "__EVENTTARGET", "GridSavedReport" }, { "__EVENTARGUMENT", "Select$" + index } });
                    Assert.Equal("saved " + id, Encoding.ASCII.GetString(file.Content.ReadAsByteArrayAsync().Result));

                    site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "GridSavedReport" }, { "__EVENTARGUMENT", "DeleteCommand$" + index } });
                    Assert.DoesNotContain(">" + id + "<", site.Get(path));
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM FLEXREPORT WHERE REPORTID = '" + id + "'", false);
                db.CloseConnection();
            }
        }

        // My Reports' Send mails a saved report to the address typed in its mail box (web.config SmptServer, MailServerPort,
        // EmailFrom: the mail stand-in on 127.0.0.1:2525), with the report attached; it failed on the missing export folder.
        [Fact]
        public void MyReportsSendsASavedReportByMail()
        {
            string id = "MYS" + new Random().Next(10000, 99999);
            Run("INSERT INTO FLEXREPORT (REPORTID, RPTNAME, ADD_USER, RPTDESCR, RPTCODE, RPTFORMAT, IS_SHARE, ADD_DATE) VALUES ('" + id + "', '" + id
                + "', 'ADMIN', 'my report send test', '" + Convert.ToBase64String(Encoding.ASCII.GetBytes("sent " + id)) + "', 'EXCEL', '0', '2026-01-05 10:00')");
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Lorrerex.ePayroll.sln")))
                root = Path.GetDirectoryName(root);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "MyReport/MyReports.aspx";
                    string page = site.Get(path);
                    Match rowOf = Regex.Matches(System.Net.WebUtility.HtmlDecode(page), "<tr>[\\s\\S]*?</tr>").Cast<Match>().FirstOrDefault(m => m.Value.Contains(">" + id + "<"));
                    Assert.True(rowOf != null, "the saved report is not listed");
                    string index = Regex.Match(rowOf.Value, "Select\\$(\\d+)").Groups[1].Value;
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "GridSavedReport" }, { "__EVENTARGUMENT", "SendCommand$" + index } });
                    DateTime before = DateTime.UtcNow.AddSeconds(-1);
                    Assert.Contains("Send!", site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "txtMailTo", "boss@demo.example" }, { "txtSubject", "My report " + id }, { "txtContent", "attached" }, { "btnSend", "btnSend" },
                    }));
                    Assert.Contains(Directory.GetFiles(Path.Combine(root, "host", "run", "mail", "new")).Where(f => File.GetLastWriteTimeUtc(f) >= before).Select(File.ReadAllText),
                        m => m.Contains("To: boss@demo.example") && m.Contains("My report " + id) && m.Contains(id + ".xls"));
                }
            }
            finally
            {
                Run("DELETE FROM FLEXREPORT WHERE REPORTID = '" + id + "'");
            }
        }

        // OED submission (Report/ApiSubmissionOED_ePayroll_): Generate of 202601 for DEMO's UEN stores its batch (APEXAPI, the
        // batch's JSON under the UEN); the CorpPass sign-in the page opens (the APEX stand-in of stubs/IrasApi) gives the
        // token the page's script asks for, and Submit sends the batch, which the gateway accepts.
        [Fact]
        public void OedSubmissionGeneratesItsBatchAndSubmitsItThroughCorpPass()
        {
            const string path = "Report/ApiSubmissionOED_ePayroll_.aspx";
            const string cleanup = "DELETE FROM APEXAPI WHERE PERIOD = '202601' AND COMPANY_CODE = '200000001D'";
            Run(cleanup);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    var fields = new Dictionary<string, string> { { "ddlCompanySelect", "200000001D_DEMO" }, { "ddlPeriod", "202601" } };
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string>(fields) { { "btnGen", "btnGen" } });
                    Assert.Contains("OED Data Generated.", page);
                    System.Data.DataTable batch = Read("SELECT BATCH, DOCUMENTDATA FROM APEXAPI WHERE PERIOD = '202601' AND COMPANY_CODE = '200000001D' AND SUB_STATUS = 'G'");
                    Assert.Equal("0001", batch.Rows[0]["BATCH"].ToString());
                    Assert.Contains("\"uen\":\"200000001D\"", batch.Rows[0]["DOCUMENTDATA"].ToString());

                    page = site.PostBack(path, page, new Dictionary<string, string>(fields) { { "btnCorPass", "btnCorPass" } });
                    string login = Regex.Match(page, "window.open\\('([^']+)'").Groups[1].Value;
                    Assert.StartsWith("http://127.0.0.1:8790/apex/corppass/login/", login);
                    using (var browser = new HttpClient())
                        Assert.Contains("sign-in", browser.GetStringAsync(login).Result);
                    var poll = new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path + "/RefreshApiTokenChecker")
                    { Content = new StringContent("{\"param\":{}}", Encoding.UTF8, "application/json") };
                    Assert.Contains("success", site.Send(poll).Content.ReadAsStringAsync().Result);

                    page = site.PostBack(path, page, new Dictionary<string, string>(fields) { { "btnSubmit", "btnSubmit" } });
                    Assert.Contains("Batch 0001: Status Code 00", page);
                    Assert.Equal("S", Read("SELECT SUB_STATUS FROM APEXAPI WHERE PERIOD = '202601' AND COMPANY_CODE = '200000001D'").Rows[0][0].ToString());
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>The report icon menus and the payroll icon menu (IconMenu): each of their links opens its page.</summary>
        [Fact]
        public void ReportIconMenuLinksOpenTheirPages()
        {
            // The labour survey page maps the pay groups it finds unmapped as it opens (CODE category GR#): those it adds are removed after.
            object lastCode = Read("SELECT ISNULL(MAX(ID), 0) AS ID FROM CODE").Rows[0]["ID"];
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    foreach (string menu in new[] { "IconMenu_InternalReport.aspx", "IconMenu_ExternalReport.aspx", "IconMenu_ManagementReport.aspx", "IconMenu_OtherReport.aspx", "IconMenu_Payroll.aspx" })
                    {
                        var links = Regex.Matches(site.Get("IconMenu/" + menu), "<a href=\"\\.\\./([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                        Assert.NotEmpty(links);
                        foreach (string link in links)
                            Assert.DoesNotContain("Application Exception", site.Get(link));
                    }
                }
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CATEGORY = 'GR#' AND ID > " + lastCode);
            }
        }

        /// <summary>The rows of the first sheet of the workbook a report page sent, each its cells' text tab-separated.</summary>
        private static List<string> WorkbookRows(HttpResponseMessage response)
        {
            byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;
            Assert.True(response.Content.Headers.ContentType.MediaType.Contains("excel"), Encoding.UTF8.GetString(bytes));
            var rows = new List<string>();
            foreach (NPOI.SS.UserModel.IRow row in NPOI.SS.UserModel.WorkbookFactory.Create(new MemoryStream(bytes)).GetSheetAt(0))
                rows.Add(string.Join("\t", row.Cells.Select(c => c.ToString())));
            return rows;
        }

        /// <summary>The page's form posted back (its hidden fields and the given ones); the raw response.</summary>
        private static HttpResponseMessage PostRaw(WebSite site, string path, string html, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key] = f.Value;
            return site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>The text drawn in a PDF's (deflated) content streams.</summary>
        private static string PdfText(byte[] pdf)
        {
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
            string raw = Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
            var text = new StringBuilder();
            foreach (Match m in Regex.Matches(raw, "stream\r?\n"))
            {
                int start = m.Index + m.Length;
                int end = raw.IndexOf("endstream", start, StringComparison.Ordinal);
                if (end < 0) continue;
                try
                {
                    using (var input = new MemoryStream(pdf, start + 2, end - start - 2))
                    using (var inflate = new DeflateStream(input, CompressionMode.Decompress))
                    using (var reader = new StreamReader(inflate, Encoding.GetEncoding("ISO-8859-1")))
                        foreach (Match t in Regex.Matches(reader.ReadToEnd(), "\\((.*?)\\)\\s*Tj"))
                            text.Append(t.Groups[1].Value).Append(' ');
                }
                catch (InvalidDataException) { }
            }
            return text.ToString();
        }

        private static string RepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Lorrerex.ePayroll.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Total Salary (ReportFlex/CustomizeReport/TotalSalaryReport) as served: its Export button is a plain submit (no
        /// pop-up extender takes its click), and the form posted with that button and period 202601 sends the workbook.
        /// </summary>
        [Fact]
        public void TotalSalaryExportPostsThroughItsOwnButton()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "ReportFlex/CustomizeReport/TotalSalaryReport.aspx";
                string page = site.Get(path);
                Match button = Regex.Match(page, "<input type=\"submit\" name=\"(btnExportExcel)\" value=\"([^\"]*)\"([^>]*)>");
                Assert.True(button.Success, "no Export button served");
                Assert.DoesNotContain("onclick", button.Groups[3].Value);
                string book = WebSite.WorkbookText(site.PostBackForFile(path, page, new Dictionary<string, string>
                {
                    { "ddlPeriod", "202601" }, { button.Groups[1].Value, button.Groups[2].Value },
                }));
                Assert.Contains("Total Salary Report (Summary)", book);
                Assert.Contains("\t202601\tDEMO\t", book);
            }
        }
    }
}
