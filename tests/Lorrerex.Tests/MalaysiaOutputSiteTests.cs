using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The process page's run of the seeded Malaysian employees (MY00001 RM4,000, MY00002 RM5,500; company MYDEMO, db/87),
    /// signed in as MYADMIN, once for the class; what the run writes is removed again afterwards.
    /// </summary>
    public sealed class MalaysiaSeededRun : SeededPayRun
    {
        public MalaysiaSeededRun() : base("MYADMIN", "MY00001", "MY00002") { }
    }

    /// <summary>
    /// The Malaysian outputs of the seeded run from their pages (Payroll icon menu) as MYADMIN: the EA form, the e-Form's
    /// e-CP8D employees' text file and the CIMB transfer file.
    /// </summary>
    public class MalaysiaOutputSiteTests : IClassFixture<MalaysiaSeededRun>
    {
        private readonly string key = "O" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        // The value of the first option of a page's select whose value holds the given text.
        private static string Option(string html, string select, string holding)
        {
            Match list = Regex.Match(html, "<select[^>]*name=\"" + Regex.Escape(select) + "\".*?</select>", RegexOptions.Singleline);
            return Regex.Matches(list.Value, "<option[^>]*value=\"([^\"]*)\"").Cast<Match>().Select(o => System.Net.WebUtility.HtmlDecode(o.Groups[1].Value))
                .First(v => v.Contains(holding));
        }

        // The entries of a zip the page sends, by name.
        private static Dictionary<string, byte[]> Unzip(byte[] zip)
        {
            var entries = new Dictionary<string, byte[]>();
            using (var zin = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new System.IO.MemoryStream(zip)))
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                while ((entry = zin.GetNextEntry()) != null)
                {
                    var copy = new System.IO.MemoryStream();
                    zin.CopyTo(copy);
                    entries[entry.Name] = copy.ToArray();
                }
            }
            return entries;
        }

        /// <summary>
        /// The EA form (Pin.2024) of MYDEMO's income tax number lists MYDEMO's two employees of the run (name and NRIC), and
        /// no employee another company paid in the year (here one of IDDEMO's).
        /// </summary>
        [Fact]
        public void EaFormListsTheCompanysEmployeesAlone()
        {
            var other = new Dictionary<string, object> { { "@E", key } };
            TestDatabase.Run(other, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE) VALUES (@E, 'ID ' + @E, 'IDDEMO', 'IDDEMO', '2020-01-01');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 8000000, 0, 'IDDEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string path = "ReportFlex/Malaysia/EAFormSetup.aspx";
                    string page = site.Get(path);
                    var entries = Unzip(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "MYDEMO|") }, { "ddlVersion", "2024" }, { "btnExcel", "btnExcel" },
                    }));
                    string form = WebSite.WorkbookText(entries["EA Form.xlsx"]);
                    string[] listed = Regex.Matches(form, "^([^\t\n]+)\t", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value)
                        .Where(v => v == key || v.StartsWith("MY0") || v.StartsWith("ID0")).ToArray();
                    Assert.Equal(new[] { "MY00001", "MY00002" }, listed);
                    Assert.Contains("MY00001\tAHMAD BIN ISMAIL\t910510145555\t", form);
                }
            }
            finally
            {
                TestDatabase.Run(other, "DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The e-Form's e-CP8D employees' text file (Data Praisi, Maklumat Diskette) of MYDEMO's income tax number lists both
        /// seeded employees, each field in its column of the file's layout (OUT_D_D, COL_FROM and COL_TO): the name, the
        /// income tax number's 11 digits and the NRIC, then the fields written as they are, each after its '|', the year's
        /// PCB last.
        /// </summary>
        [Fact]
        public void Cp8dTextFileListsTheEmployeesInTheLayoutsColumns()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "ReportFlex/Malaysia/EForm.aspx";
                string page = site.Get(path);
                var entries = Unzip(site.PostBackForFile(path, page, new Dictionary<string, string>
                {
                    { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "MYDEMO|") }, { "chkPrepare", "on" }, { "ddlSubmissionFormat", "MaklumatDiskette" },
                    { "chkTxtPekerja", "on" }, { "txtPekerjaFileName", "P" + key + ".txt" }, { "btnGenerate", "btnGenerate" },
                }));
                string[] lines = System.Text.Encoding.UTF8.GetString(entries["P" + key + ".txt"]).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                DataTable layout = TestDatabase.Read("SELECT FORMULA_CODE, COL_FROM, COL_TO FROM OUT_D_D WHERE CODE = 'EFormMaklumatDiskettePekerja' AND FORMULA_CODE <> 'FIX' ORDER BY RECORDTYPE");
                Func<string, string, string> column = (line, code) =>
                {
                    DataRow field = layout.Select("FORMULA_CODE = '" + code + "'").Single();
                    return line.Substring(Convert.ToInt32(field["COL_FROM"]) - 1, Convert.ToInt32(field["COL_TO"]));
                };
                foreach (string[] emp in new[] { new[] { "AHMAD BIN ISMAIL", "910510145555", "50.00" }, new[] { "TAN WEI MING", "880312105678", "152.50" } })
                {
                    string line = lines.Single(l => l.StartsWith(emp[0] + " "));
                    Assert.Equal(emp[0].PadRight(60), column(line, "NAM"));
                    Assert.Matches("^[0-9]{11}$", column(line, "RUJ"));
                    Assert.Equal(emp[1], column(line, "ICNEW"));
                    string[] cells = line.Split('|');
                    Assert.Equal(layout.Rows.Count, cells.Length);
                    Assert.Equal(decimal.Parse(emp[2], System.Globalization.CultureInfo.InvariantCulture), decimal.Parse(cells.Last(), System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// The PCB reply slip (Slip Jawapan PCB) of MYDEMO's income tax number, as PDF: the run's PCB of MY00001 (RM50, kept as
        /// a deduction) is listed for 202601 under the seeded PCB code, which the page names by no pay code of its own.
        /// </summary>
        [Fact]
        public void PcbReplySlipListsTheRunsPcb()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "ReportFlex/Malaysia/SlipJawapanPCB.aspx";
                string page = site.Get(path);
                byte[] pdf = site.PostBackForFile(path, page, new Dictionary<string, string>
                {
                    { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "MYDEMO|") }, { "btnGenerateReport", "btnGenerateReport" },
                });
                string text = WebSite.PdfText(pdf);
                Assert.Contains("(MY00001)", text);
                Assert.Contains("(202601)", text);
                Assert.Contains("(-50)", text);
            }
        }

        /// <summary>
        /// The LHDN (PCB) bank file of MYDEMO's income tax number in the Maybank layout (MBBL): MY00001's line carries the
        /// run's PCB as the tax paid, 50 after his income tax number, not the deduction's sign.
        /// </summary>
        [Fact]
        public void MaybankLhdnFilePrintsThePcbPaid()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "ReportFlex/Malaysia/LhdnBankSubmission.aspx";
                string page = site.Get(path);
                string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile(path, page, new Dictionary<string, string>
                {
                    { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "MYDEMO|") }, { "ddlBank", "MBBL" }, { "txtPaymentDate", "31/01/2026" },
                    { "btnGenerate", "btnGenerate" },
                }));
                string line = file.Split('\n').Single(l => l.StartsWith("MY00001")).TrimEnd();
                Assert.EndsWith("10234567080" + "50", line);
            }
        }

        /// <summary>
        /// The CP39 form (ReportFlex/Malaysia/Form) keeps the forwarding address typed for MYDEMO: the page opened again
        /// after an export shows it.
        /// </summary>
        [Fact]
        public void Cp39FormKeepsItsForwardingAddress()
        {
            DataTable kept = TestDatabase.Read("SELECT COMPANY, ADDR1, ADDR2, ADDR3, ADDR4 FROM PAYPARA WHERE COMPANY = 'MYDEMO'");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string path = "ReportFlex/Malaysia/Form.aspx";
                    string page = site.Get(path);
                    site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndIncomeTax", Option(page, "ddlCompanyAndIncomeTax", "MYDEMO|") }, { "ddlSortBy", "dbo.EMPLOYEE.EMP_NO" },
                        { "txtChequeDate", "31/01/2026" }, { "txtForwardAdd1", "PO BOX " + key }, { "txtForwardAdd2", "SHAH ALAM" }, { "btnExcel", "btnExcel" },
                    });
                    page = site.Get(path);
                    Assert.Contains("value=\"PO BOX " + key + "\" name=\"txtForwardAdd1\"", page);
                    Assert.Contains("value=\"SHAH ALAM\" name=\"txtForwardAdd2\"", page);
                }
            }
            finally
            {
                TestDatabase.Run(new Dictionary<string, object>(), "DELETE FROM PAYPARA WHERE COMPANY = 'MYDEMO'");
                foreach (DataRow row in kept.Rows)
                    TestDatabase.Run(row.Table.Columns.Cast<DataColumn>().ToDictionary(c => "@" + c.ColumnName, c => row[c]),
                        "INSERT INTO PAYPARA (COMPANY, ADDR1, ADDR2, ADDR3, ADDR4) VALUES (@COMPANY, @ADDR1, @ADDR2, @ADDR3, @ADDR4)");
            }
        }

        /// <summary>
        /// The e-Form (Borang E) reference of 2026 counts the employees charged PCB ("Pekerja dikenakan PCB"): the run's two
        /// (MY00001 RM50, MY00002 RM152.50), and not a MYDEMO employee of the test's own whose month's PCB line is 0.
        /// </summary>
        [Fact]
        public void EFormCountsTheEmployeesChargedPcb()
        {
            var emp = new Dictionary<string, object> { { "@E", key } };
            TestDatabase.Run(emp, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE) VALUES (@E, 'MY ' + @E, 'MYDEMO', 'MYDEMO', '2020-01-01');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, ER_INCO_NO, EXCLUDE_FORM_E) VALUES (@E, 'E 9234567801', '2');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'PCB', 'WAGES', 0, 0, 'MYDEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string path = "ReportFlex/Malaysia/EForm.aspx";
                    string page = site.Get(path);
                    var entries = Unzip(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "MYDEMO|") }, { "chkEFormReference", "on" }, { "ddlReportLHDNM", "Y" },
                        { "btnGenerate", "btnGenerate" },
                    }));
                    string form = WebSite.PdfText(entries["E Form Reference.pdf"]);
                    Assert.Equal("2", Regex.Match(form, @"\(Pekerja dikenakan PCB\).*?\((\d+)\)", RegexOptions.Singleline).Groups[1].Value);
                }
            }
            finally
            {
                TestDatabase.Run(emp, "DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The LHDN CP22A form (an employee ceasing) keeps the notification status chosen on its first save: a MYDEMO
        /// employee of the test's own who resigned in January 2026 (RESIGN), selected in the page's grid and saved as "B"
        /// (new), is stored and shown again as B, and the form's PDF comes back.
        /// </summary>
        [Fact]
        public void Cp22aKeepsItsNotificationStatus()
        {
            var emp = new Dictionary<string, object> { { "@E", key } };
            TestDatabase.Run(emp, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, NEW_IC, TERMINATION_DATE, LAST_PAYMENT_DATE, REASON_TERMINATE_CODE)
 VALUES (@E, 'MY ' + @E, 'MYDEMO', 'MYDEMO', '2020-01-01', '1990-01-01', '900101145555', '2026-01-20', '2026-01-20', 'RESIGN');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, INCOME_TAX_AC_NO, ER_INCO_NO) VALUES (@E, 'SG 10234567102', 'E 9234567801');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'MYDEMO', 4000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'NETT_WAGE', 'WAGES', 2500, 0, 'MYDEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string path = "ReportFlex/Malaysia/LhdnCP22A.aspx";
                    string page = site.Get(path);
                    string account = Option(page, "ddlCompany", "MYDEMO|");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "ddlCompany" } });
                    string[] rows = Regex.Matches(page, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value)
                        .Where(r => r.Contains("$txtWithheldAmt\"")).ToArray();
                    int row = Array.FindIndex(rows, r => r.Contains(">" + key + "<"));
                    Assert.True(row >= 0, "the leaver is not in the grid");
                    var select = new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "gvEmployee" }, { "__EVENTARGUMENT", "Select$" + row } };
                    page = site.PostBack(path, page, select);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "txtReason", "RESIGNED" }, { "ddlNotiStatus", "B" }, { "btnSave", "btnSave" } });
                    Assert.Equal("B", TestDatabase.Read("SELECT NOTISTATUS FROM EMP_CP22A WHERE EMP_NO = '" + key + "'").Rows.Cast<DataRow>().Single()[0].ToString().Trim());
                    page = site.PostBack(path, site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "ddlCompany" } }), select);
                    Assert.Matches("<option selected=\"selected\" value=\"B\"", Regex.Match(page, "<select[^>]*name=\"ddlNotiStatus\".*?</select>", RegexOptions.Singleline).Value);
                    byte[] pdf = site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "btnPDF", "btnPDF" } });
                    Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
                }
            }
            finally
            {
                TestDatabase.Run(emp, "DELETE FROM EMP_CP22A WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// Linked Employees (ReportFlex/Malaysia/LinkedEmployee) as MYADMIN: once MYDEMO's registration number is chosen (the
        /// UEN dialog the page opens), a link added in the grid and saved (MY00002 to MY00001) is stored under MYDEMO and listed
        /// when the page is opened again.
        /// </summary>
        [Fact]
        public void LinkedEmployeesListASavedLink()
        {
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string uen = "IrasIr21/IrasUI/IRAS_UENSetup.aspx";
                    string page = site.PostBack(uen, site.Get(uen), new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "2027" } });
                    site.PostBack(uen, page, new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "202001000001" }, { "ddlCompanyCodeByRcbNo", "MYDEMO" }, { "btnOK", "btnOK" } });
                    const string path = "ReportFlex/Malaysia/LinkedEmployee.aspx";
                    page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                    string row = Regex.Match(page, "name=\"(gvLinkedEmp\\$ctl\\d+\\$)inputEmpNo\"").Groups[1].Value;
                    Assert.NotEqual("", row);
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { row + "inputEmpNo", "MY00002" }, { row + "inputLinkedToEmp", "MY00001" }, { row + "txtHiredDate", "06/01/2020" }, { "btnSave", "btnSave" },
                    });
                    Assert.Equal("MYDEMO", TestDatabase.Read("SELECT COMPANY_CODE FROM EMPLINK WHERE EMP_NO = 'MY00002' AND EMP_NO_OLD = 'MY00001'").Rows.Cast<DataRow>().Single()[0].ToString().Trim());
                    page = site.Get(path);
                    Assert.Matches("name=\"gvLinkedEmp\\$ctl\\d+\\$inputLinkedToEmp\"[^>]*value=\"MY00001\"", page);
                }
            }
            finally
            {
                TestDatabase.Run(new Dictionary<string, object>(), "DELETE FROM EMPLINK WHERE EMP_NO = 'MY00002' AND EMP_NO_OLD = 'MY00001'");
            }
        }

        /// <summary>
        /// Linked Employees' report (ReportFlex/Malaysia/LinkedEmployee, Report) as MYADMIN, once MYDEMO's registration number
        /// is chosen: the PDF comes back alone, ending with its %%EOF and no page after it.
        /// </summary>
        [Fact]
        public void LinkedEmployeesReportIsThePdfAlone()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string uen = "IrasIr21/IrasUI/IRAS_UENSetup.aspx";
                string page = site.PostBack(uen, site.Get(uen), new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "2027" } });
                site.PostBack(uen, page, new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "202001000001" }, { "ddlCompanyCodeByRcbNo", "MYDEMO" }, { "btnOK", "btnOK" } });
                const string path = "ReportFlex/Malaysia/LinkedEmployee.aspx";
                byte[] pdf = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "btnReport", "btnReport" } });
                string text = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
                Assert.StartsWith("%PDF", text);
                Assert.EndsWith("%%EOF", text.TrimEnd());
            }
        }

        /// <summary>
        /// The benefit in kind checking report (ReportFlex/Malaysia/BenefitInKindCheckingReport) of the login year as MYADMIN:
        /// both workbooks of the zip, named .xlsx, are xlsx workbooks (a zip package), not the old binary format.
        /// </summary>
        [Fact]
        public void BenefitCheckingWorkbooksAreXlsx()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "ReportFlex/Malaysia/BenefitInKindCheckingReport.aspx";
                var entries = Unzip(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "btnGenerate", "btnGenerate" } }));
                Assert.Equal(2, entries.Count);
                Assert.All(entries, e =>
                {
                    Assert.EndsWith(".xlsx", e.Key);
                    Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(e.Value, 0, 2));
                });
            }
        }

        /// <summary>
        /// The zakat form of 202601 (W.Persekutuan's salary deduction form) for MYDEMO's zakat number under the seeded zakat
        /// code comes back as a PDF.
        /// </summary>
        [Fact]
        public void ZakatFormComesBackAsAPdf()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "ReportFlex/Malaysia/ZAKATFormSubmission.aspx";
                string page = site.Get(path);
                byte[] pdf = site.PostBackForFile(path, page, new Dictionary<string, string>
                {
                    { "ddlZakatAccount", Option(page, "ddlZakatAccount", "MYDEMO|") }, { "ddlZakatBranch", "WP" }, { "ddlZakatCode", Option(page, "ddlZakatCode", "ZAKAT") },
                    { "btnPDF", "btnPDF" },
                });
                Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
            }
        }

        /// <summary>
        /// The CIMB transfer file (CIMB AUTOPAY) of MYDEMO's employer bank lists both seeded employees with the run's nett
        /// wages (RM3,482.35 and RM4,704.35): its header and each line, all lines of one length, hold each field at its
        /// layout's columns (db/62: COL_FROM, COL_TO wide): the employee's account, name, number and nett wage.
        /// </summary>
        [Fact]
        public void IbgFileListsTheEmployeesNettWages()
        {
            DataTable texts = TestDatabase.Read("SELECT FIELDTYPE, [VALUE] FROM OUTDSK_IBG_D WHERE CODE = 'CIMB_PNE' AND FIELDTYPE IN ('H11', 'H12')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string path = "ReportFlex/Malaysia/IBGFileTransfer.aspx";
                    string page = site.Get(path);
                    string bank = Option(page, "ddlEmployerBank", "|");
                    string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", "MYDEMO" }, { "ddlBank", "CIMB_PNE" }, { "ddlEmployerBank", bank }, { "txtCompanyAccountNumber", bank.Split('|')[0] },
                        { "txtDate1", "31/01/2026" }, { "txtText1", "SALARY JAN" }, { "txtText2", "CLIENT7" }, { "btnAutoPromtYes", "btnAutoPromtYes" },
                    }));
                    string[] lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    DataTable layout = TestDatabase.Read("SELECT FIELDTYPE, COL_FROM, COL_TO FROM OUTDSK_IBG_D WHERE CODE = 'CIMB_PNE'");
                    Func<string, string, string> field = (line, type) =>
                    {
                        DataRow row = layout.Select("FIELDTYPE = '" + type + "'").Single();
                        return line.Substring(Convert.ToInt32(row["COL_FROM"]) - 1, Convert.ToInt32(row["COL_TO"]));
                    };
                    Assert.Equal(72, lines[0].Length);
                    Assert.Equal(new[] { "01", bank.Split('|')[0].PadRight(20), "31/01/2026", "SALARY JAN".PadRight(20), "CLIENT7".PadRight(20) },
                        new[] { "H01", "H02", "H03", "H11", "H12" }.Select(type => field(lines[0], type)));
                    Assert.All(lines.Where(l => l.StartsWith("02")), l => Assert.Equal(97, l.Length));
                    foreach (string[] emp in new[] { new[] { "AHMAD BIN ISMAIL", "MY00001", "0011234567", "3482.35" }, new[] { "TAN WEI MING", "MY00002", "0011234568", "4704.35" } })
                    {
                        string line = lines.Single(l => l.Contains(emp[0]));
                        Assert.Equal(new[] { "02", emp[2].PadRight(20), emp[0].PadRight(40), emp[1].PadRight(20), emp[3].PadLeft(15) },
                            new[] { "D01", "D02", "D03", "D04", "D05" }.Select(type => field(line, type)));
                    }
                }
            }
            finally
            {
                // the format's header texts (the page keeps the entered ones there) as they were
                foreach (DataRow text in texts.Rows)
                    TestDatabase.Run(new Dictionary<string, object> { { "@V", text["VALUE"] }, { "@T", text["FIELDTYPE"] } },
                        "UPDATE OUTDSK_IBG_D SET [VALUE] = @V WHERE CODE = 'CIMB_PNE' AND FIELDTYPE = @T");
            }
        }
    }
}
