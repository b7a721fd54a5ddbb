using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The Singapore payslip page (Reports/rptPayslip_SG) over HTTP, signed in as ADMIN.</summary>
    public class PayslipSgSiteTests
    {
        private const string Page = "Reports/rptPayslip_SG.aspx";

        /// <summary>An employee paid in 202601 cycle E: basic $4,000, CPF 20%/17%, so his nett wage is $3,200.</summary>
        private static void Seed(string emp)
        {
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE, E_PASS) VALUES ('" + emp + "', 'SG PAYSLIP TEST', '2020-01-06', 'STD', 'MONTHLY', 'DEMO', 'pw" + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES ('" + emp + "', '202601', 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 4000, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'CPFEMP', 'WAGES', -800, 680)");
        }

        private static string[] Cleanup(string emp)
        {
            return new[]
            {
                "DELETE FROM TPAYSLIP WHERE EMPCODE = '" + emp + "'", "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
        }

        /// <summary>Export PDF for the employee: the PDF holds his basic wage, the employer's CPF share and his nett wage.</summary>
        [Fact]
        public void ExportPdfHoldsTheEmployeesNetPay()
        {
            string emp = "SGP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            System.Data.DataTable pageDefaults = PageDefaults();
            try
            {
                Seed(emp);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get(Page);
                    Assert.Contains(emp, html);
                    string text = WebSite.PdfText(site.PostBackForFile(Page, html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "rdoCycle", "E" }, { "ddlSize", "A4" },
                        { "btnExportToPDF", "btnExportToPDF" },
                    }));
                    Assert.Matches(@"\(BASIC\)Tj[\s\S]{0,120}\(4000\)Tj", text);
                    Assert.Matches(@"\(" + emp + @"\)Tj[\s\S]{0,120}\(Employer CPF\)Tj[\s\S]{0,120}\(680\)Tj", text);
                    Assert.Matches(@"\(" + emp + @"\)Tj[\s\S]{0,120}\(Nett Wage\)Tj[\s\S]{0,120}\(3200\)Tj", text);
                }
            }
            finally
            {
                Run(Cleanup(emp));
                RestorePageDefaults(pageDefaults);
            }
        }

        /// <summary>
        /// Generate E-Payslip for the employee stores his payslip PDF as his e-payslip of the period (TPAYSLIP), which the
        /// e-mail payslip page sends him.
        /// </summary>
        [Fact]
        public void GenerateEPayslipStoresTheEmployeesPayslip()
        {
            string emp = "SGE" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            System.Data.DataTable pageDefaults = PageDefaults();
            try
            {
                Seed(emp);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get(Page);
                    string page = site.PostBack(Page, html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "rdoCycle", "E" }, { "ddlSize", "A4" },
                        { "btnGeneratePayslip", "btnGeneratePayslip" },
                    });
                    Assert.Contains("Generate E-Payslip Process Completed", page);
                    var rows = Read("SELECT TPAYSLIP FROM TPAYSLIP WHERE EMPCODE = '" + emp + "' AND PERIOD = '202601' AND CYCLE = 'E'");
                    Assert.Equal(1, rows.Rows.Count);
                    Assert.Matches(@"\(Nett Wage\)Tj[\s\S]{0,120}\(3200\)Tj", WebSite.PdfText((byte[])rows.Rows[0][0]));
                }
            }
            finally
            {
                Run(Cleanup(emp));
                RestorePageDefaults(pageDefaults);
            }
        }

        /// <summary>
        /// The payslip page (Reports/rptPayslip) for two employees paid by the pay run in 202601 cycle E (their P_HTRX rows as
        /// the run writes them) with each employee's own message chosen: the preview, Export PDF and the e-payslips it keeps,
        /// which the e-mail payslip page sends them, show each one's basic wage, transport allowance, employee CPF (beside the
        /// basic wage and in the summary with the employer's share and their CPF/FWL total) and nett pay as P_HTRX holds them,
        /// and his message.
        /// </summary>
        [Fact]
        public void PayslipOfTwoEmployeesShowsTheirPayLinesAndMessage()
        {
            // Numbers short enough to stand unbroken in the plain layout's narrow columns.
            string id = new Random().Next(10000).ToString("0000");
            string[] emps = { "PZ" + id + "1", "PZ" + id + "2" };
            // Basic, transport allowance, employee and employer CPF, nett and gross (and CPF) wage, CPF total of each.
            string[][] pay = { new[] { "4321", "88.5", "-881", "749.62", "3528.5", "4409.5", "1630.62" }, new[] { "2750", "120", "-574", "487.9", "2296", "2870", "1061.9" } };
            string mailDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "host", "run", "mail", "new");
            try
            {
                for (int i = 0; i < 2; i++)
                {
                    var p = new Dictionary<string, object> { { "EMP", emps[i] }, { "BASIC", pay[i][0] }, { "ALLOW", pay[i][1] }, { "CPF", pay[i][2] }, { "CPFER", pay[i][3] }, { "NETT", pay[i][4] }, { "GROSS", pay[i][5] } };
                    Run(p, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE, COMPANY_CODE, EMAIL_AC_NO, E_PASS, MESSAGE1) VALUES (@EMP, @EMP, '2020-01-06', 'STD', 'MONTHLY', 'DEMO', 'DEMO', LOWER(@EMP) + '@demo.example', 'pw' + @EMP, 'Hello ' + @EMP)",
                        "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY) VALUES (@EMP, '202601', 'DEMO', 'ADM', 'ADM', 'LOCAL')");
                    foreach (string[] row in new[]
                    {
                        new[] { "BASIC", "WAGES", "@BASIC", "0", "@BASIC" }, new[] { "BASICNVC", "WAGES", "@BASIC", "0", "0" }, new[] { "TRANSPRT", "ALLOW", "@ALLOW", "0", "@ALLOW" },
                        new[] { "CPF_WAGE", "WAGES", "@GROSS", "0", "0" }, new[] { "CPFEMP", "WAGES", "@CPF", "@CPFER", "0" }, new[] { "TOTAL_ALLOWANCE", "WAGES", "@ALLOW", "0", "0" },
                        new[] { "GROSS_WAGE", "WAGES", "@GROSS", "0", "0" }, new[] { "NETT_WAGE", "WAGES", "@NETT", "0", "0" }, new[] { "FWL", "WAGES", "0", "0", "0" },
                        new[] { "R", "RESTDAY", "0", "0", "0" },
                    })
                        Run(p, "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, CATEGORY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, FREQUENCY, RATE, BATCH_GROUP, TRIAL_RUN) " +
                            "VALUES ('202601', 'E', @EMP, 'DEMO', 'ADM', 'ADM', 'LOCAL', '" + row[0] + "', '" + row[1] + "', CAST(" + row[2] + " AS FLOAT), CAST(" + row[3] + " AS FLOAT), 1, CAST(" + row[4] + " AS FLOAT), 'DEFAULT', 'F')");
                }
                Action<string, int> payslipOf = (text, i) =>
                {
                    string e = emps[i];
                    Assert.Matches(@"\(" + e + @"\)Tj[\s\S]{0,200}\(BASIC\)Tj[\s\S]{0,40}\(WAGE\)Tj[\s\S]{0,400}\(" + pay[i][2] + @"\)Tj[\s\S]{0,120}\(" + pay[i][0] + @"\)Tj", text);
                    Assert.Matches(@"\(" + e + @"\)Tj[\s\S]{0,200}\(TRANSP\)Tj[\s\S]{0,400}\(" + pay[i][1] + @"\)Tj", text);
                    Assert.Matches(@"\(" + e + @"\)Tj[\s\S]{0,80}\(Employee CPF\)Tj[\s\S]{0,80}\(" + pay[i][2].TrimStart('-') + @"\)Tj", text);
                    Assert.Matches(@"\(" + e + @"\)Tj[\s\S]{0,80}\(Employer CPF\)Tj[\s\S]{0,80}\(" + pay[i][3] + @"\)Tj", text);
                    Assert.Matches(@"\(" + e + @"\)Tj[\s\S]{0,80}\(CPF/FWL\)Tj[\s\S]{0,80}\(" + pay[i][6] + @"\)Tj", text);
                    Assert.Matches(@"\(" + e + @"\)Tj[\s\S]{0,80}\(Nett Pay\)Tj[\s\S]{0,80}\(" + pay[i][4] + @"\)Tj", text);
                    Assert.Matches(@"\(" + e + @"\)Tj[\s\S]{0,80}\(Hello " + e + @"\)Tj", text);
                };
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Reports/rptPayslip.aspx";
                    var fields = new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emps[0] }, { "ddlToEmployee", emps[1] }, { "rblCycle", "E" }, { "rdoPaySlipType", "EMP_NO" },
                        { "rdoPayslipMsg", "Employee" }, { "ddlPayslipSize", "5.5" }, { "ddlMVCOpt", "MVC" }, { "txtExpiredDate", "31/01/2026" },
                    };
                    string pdf = WebSite.PdfText(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>(fields) { { "btnExportPDF", "btnExportPDF" } }));
                    Assert.Contains("mainrptframe.aspx", site.Post(path, new Dictionary<string, string>(fields) { { "btnPreview", "btnPreview" } }));
                    string preview = WebSite.PdfText(site.Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, WebSite.EPayroll + "Reports/rptCrystalViewer.aspx")).Content.ReadAsByteArrayAsync().Result);
                    for (int i = 0; i < 2; i++)
                    {
                        payslipOf(pdf, i);
                        payslipOf(preview, i);
                    }

                    // The e-payslips kept, sent by the e-mail payslip page (from its icon menu entry) as its progress task:
                    // each employee's mail carries his own payslip, locked with his payslip password.
                    Assert.Contains("Generate E-Payslip Process Completed.", site.Post(path, new Dictionary<string, string>(fields) { { "btnGeneratePayslip", "btnGeneratePayslip" } }));
                    string mailPage = Regex.Match(site.Get("IconMenu/IconMenu_InternalReport.aspx"), "href=\"\\.\\./(Reports/N_EmailPayslip\\.aspx\\?Email=[^\"]+)\"").Groups[1].Value;
                    string page = site.Get(mailPage);
                    string subject = "Payslip " + id;
                    var send = new Dictionary<string, string>
                    {
                        { "ddlCycle", "E" }, { "txtSubject", subject + " {#EMPNO}" }, { "txtBody", "Dear {#EMPNAME}" }, { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    };
                    foreach (Match row in Regex.Matches(page, "name=\"(gvMain\\$ctl\\d+)\\$chkSelectMain\"[\\s\\S]*?id=\"gvMain_ctl\\d+_lblCode_\\d+\">([^<]*)<").Cast<Match>().Where(m => emps.Contains(m.Groups[2].Value.Trim())))
                        send[row.Groups[1].Value + "$chkSelectMain"] = "on";
                    DateTime before = DateTime.UtcNow.AddSeconds(-1);
                    string result = site.PostBack(mailPage, page, send);
                    for (int i = 0; i < 2; i++)
                    {
                        string mail = Directory.GetFiles(mailDir).Where(f => File.GetLastWriteTimeUtc(f) >= before).Select(File.ReadAllText).FirstOrDefault(m => m.Contains(subject + " " + emps[i]));
                        Assert.True(mail != null, "no payslip mail for " + emps[i] + ": " + result);
                        Match attachment = Regex.Match(mail, "application/pdf[\\s\\S]*?\\r?\\n\\r?\\n([A-Za-z0-9+/=\\r\\n]+)");
                        var reader = new iTextSharp.text.pdf.PdfReader(Convert.FromBase64String(Regex.Replace(attachment.Groups[1].Value, "\\s", "")), System.Text.Encoding.ASCII.GetBytes("pw" + emps[i]));
                        var text = new System.Text.StringBuilder();
                        for (int n = 1; n <= reader.NumberOfPages; n++)
                            text.Append(System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(n)));
                        payslipOf(text.ToString(), i);
                        Assert.DoesNotContain("(" + emps[1 - i] + ")Tj", text.ToString());
                    }
                }
            }
            finally
            {
                foreach (string emp in emps)
                    Run(new[] { "DELETE FROM PAYSLIP WHERE EMP_NO = '" + emp + "'", "DELETE FROM PAYSLIP_CYB WHERE EMP_NO = '" + emp + "'", "DELETE FROM PAYSLIPDM_MVC WHERE EMP_NO = '" + emp + "'" }.Concat(Cleanup(emp)).ToArray());
            }
        }

        /// <summary>
        /// With the split PDF settings on (E_SETUP0 split_pdf, split_pdf_encrypt), Export PDF by employee zips one payslip
        /// PDF for the employee, locked with his own password (EMPLOYEE.E_PASS), which opens it.
        /// </summary>
        [Fact]
        public void SplitPdfZipsTheEmployeesPayslipLockedWithHisPassword()
        {
            string emp = "SGS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] settings = { "split_pdf", "split_pdf_encrypt" };
            var kept = Read("SELECT [PARAM], [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('split_pdf', 'split_pdf_encrypt')");
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            System.Data.DataTable pageDefaults = PageDefaults();
            try
            {
                Seed(emp);
                foreach (string code in settings)
                    Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = '" + code + "'", "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('" + code + "', 'ePayroll', '1')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get(Page);
                    byte[] zip = site.PostBackForFile(Page, html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "rdoCycle", "E" }, { "ddlSize", "A4" },
                        { "btnExportToPDFSLIP", "btnExportToPDFSLIP" },
                    });
                    using (var archive = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(zip)))
                    using (var pdf = new System.IO.MemoryStream())
                    {
                        var entry = Assert.Single(archive.Entries);
                        Assert.Equal(emp + "_SG PAYSLIP TEST_202601E_Payslip.pdf", entry.FullName);
                        entry.Open().CopyTo(pdf);
                        Assert.Contains("/Encrypt", System.Text.Encoding.ASCII.GetString(pdf.ToArray()));
                        var reader = new iTextSharp.text.pdf.PdfReader(pdf.ToArray(), System.Text.Encoding.ASCII.GetBytes("pw" + emp));
                        Assert.Matches(@"\(Nett Wage\)Tj[\s\S]{0,120}\(3200\)Tj", System.Text.Encoding.ASCII.GetString(reader.GetPageContent(1)));
                    }
                }
            }
            finally
            {
                Run(Cleanup(emp));
                RestorePageDefaults(pageDefaults);
                foreach (string code in settings)
                    Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = '" + code + "'");
                foreach (System.Data.DataRow row in kept.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('" + row[0] + "', 'ePayroll', '" + row[1] + "')");
            }
        }

        /// <summary>
        /// The split PDF zip of two employees, only the first paid into a bank account (BANKTRX): the second's payslip holds
        /// no bank line of the first.
        /// </summary>
        [Fact]
        public void SplitPdfOfAnEmployeeWithNoBankLineHoldsNoOtherEmployeesBankLine()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            string[] emps = { "SGB" + id + "1", "SGB" + id + "2" };
            var kept = Read("SELECT [PARAM], [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('split_pdf', 'split_pdf_encrypt')");
            System.Data.DataTable pageDefaults = PageDefaults();
            try
            {
                Seed(emps[0]);
                Seed(emps[1]);
                Run("INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('" + emps[0] + "', '202601', 'E', '7171', '7778889990', 3200, 3200)",
                    "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('split_pdf', 'split_pdf_encrypt')",
                    "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('split_pdf', 'ePayroll', '1')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    byte[] zip = site.PostBackForFile(Page, site.Get(Page), new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emps[0] }, { "ddlToEmployee", emps[1] }, { "rdoCycle", "E" }, { "ddlSize", "A4" },
                        { "btnExportToPDFSLIP", "btnExportToPDFSLIP" },
                    });
                    using (var archive = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(zip)))
                    {
                        Func<string, string> text = emp =>
                        {
                            using (var pdf = new System.IO.MemoryStream())
                            {
                                archive.Entries.Single(e => e.FullName.StartsWith(emp + "_")).Open().CopyTo(pdf);
                                return WebSite.PdfText(pdf.ToArray());
                            }
                        };
                        Assert.Contains("(7778889990)Tj", text(emps[0]));
                        Assert.DoesNotContain("7778889990", text(emps[1]));
                    }
                }
            }
            finally
            {
                Run("DELETE FROM BANKTRX WHERE EMP_NO IN ('" + emps[0] + "', '" + emps[1] + "')");
                Run(Cleanup(emps[0]).Concat(Cleanup(emps[1])).ToArray());
                RestorePageDefaults(pageDefaults);
                Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('split_pdf', 'split_pdf_encrypt')");
                foreach (System.Data.DataRow row in kept.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('" + row[0] + "', 'ePayroll', '" + row[1] + "')");
            }
        }
    }
}
