using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The outputs of the seeded Indonesian run (IDADMIN, company IDDEMO, ID00001 at Rp8,000,000 and ID00002 at
    /// Rp10,000,000, 202601/E) over HTTP signed in as IDADMIN: the class runs the payroll once (SeededRun) and removes what
    /// the run and the payslip write.
    /// </summary>
    public class IndonesiaOutputSiteTests : IClassFixture<IndonesiaOutputSiteTests.SeededRun>
    {
        public sealed class SeededRun : SeededPayRun
        {
            public SeededRun() : base("IDADMIN", "ID00001", "ID00002") { }
        }

        private const string TaxPage = "ReportFlex/Indonesia/IncomeTax.aspx";

        /// <summary>The workbook of an Income Tax (Indonesia) report (the page's value of ddlReportS), as its cells' text.</summary>
        private static string TaxReport(WebSite site, string report)
        {
            string page = site.PostBack(TaxPage, site.Get(TaxPage), new Dictionary<string, string> { { "__EVENTTARGET", "ddlReportS" }, { "ddlReportS", report } });
            return WebSite.WorkbookText(site.PostBackForFile(TaxPage, page, new Dictionary<string, string> { { "ddlReportS", report }, { "btnExportExcel", "btnExportExcel" } }));
        }

        /// <summary>
        /// The payslip (Reports/rptPayslip, Export PDF) of both employees: each one's BASIC WAGE line with his basic pay, which
        /// the run writes under his company of the period (EMPSERV), the company the payslip selects.
        /// </summary>
        [Fact]
        public void PayslipShowsEachEmployeesBasicWage()
        {
            System.Data.DataTable pageDefaults = PageDefaults("IDADMIN");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    const string path = "Reports/rptPayslip.aspx";
                    string pdf = WebSite.PdfText(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", "ID00001" }, { "ddlToEmployee", "ID00002" }, { "rblCycle", "E" }, { "rdoPaySlipType", "EMP_NO" },
                        { "rdoPayslipMsg", "Employee" }, { "ddlPayslipSize", "5.5" }, { "ddlMVCOpt", "MVC" }, { "txtExpiredDate", "31/01/2026" },
                        { "btnExportPDF", "btnExportPDF" },
                    }));
                    // Each cell of the PDF (its text, wrapped over lines) as one text, the cells joined by "|".
                    string cells = string.Join("|", Regex.Matches(pdf, @"BT([\s\S]*?)ET").Cast<Match>()
                        .Select(b => string.Concat(Regex.Matches(b.Groups[1].Value, @"\((.*?)\)Tj").Cast<Match>().Select(m => m.Groups[1].Value))));
                    Assert.Matches(@"\|ID00001\|BASICWAGE\|(?:[^|]*\|){0,8}8000000\|", cells);
                    Assert.Matches(@"\|ID00002\|BASICWAGE\|(?:[^|]*\|){0,8}10000000\|", cells);
                }
            }
            finally
            {
                Run(new Dictionary<string, object> { { "@A", "ID00001" }, { "@B", "ID00002" } }, "DELETE FROM PAYSLIP WHERE EMP_NO IN (@A, @B)", "DELETE FROM PAYSLIP_CYB WHERE EMP_NO IN (@A, @B)",
                    "DELETE FROM PAYSLIPDM_MVC WHERE EMP_NO IN (@A, @B)", "DELETE FROM PAYSLIP_PAYMENTMODE WHERE EMP_NO IN (@A, @B)", "DELETE FROM TMP_BANK_RPT WHERE EMP_NO IN (@A, @B)");
                RestorePageDefaults(pageDefaults, "IDADMIN");
            }
        }

        /// <summary>
        /// The pay history's preview by employee (PayHistoryReports, PDF): each employee of the run under his career record,
        /// with his basic pay of the period.
        /// </summary>
        [Fact]
        public void PayHistoryPreviewListsTheRun()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                const string path = "ReportFlex/PayHistoryIndex.aspx";
                byte[] pdf = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                {
                    { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbFullMonth", "on" }, { "ddlFromEmployee", "ID00001" },
                    { "ddlToEmployee", "ID00002" }, { "RadioBtnEmployee", "RadioBtnEmployee" }, { "btnPreview", "btnPreview" },
                });
                string cells = string.Join("|", Regex.Matches(WebSite.PdfText(pdf), "\\((.*?)\\)Tj").Cast<Match>().Select(m => m.Groups[1].Value));
                Assert.Contains("ID00001|BUDI SANTOSO|", cells);
                Assert.Contains("ID00002|BASIC SALARY|WAGES|10000000|", cells);
            }
        }

        /// <summary>
        /// Income Tax (Indonesia): SPT Masa (Form 1721), Form 1721-T, the list of PPh 21/26 slips and the SSP form each come
        /// out as a workbook of their template.
        /// </summary>
        [Fact]
        public void EachTaxReportReturnsItsFile()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                Assert.Contains("SPT MASA PAJAK PENGHASILAN PASAL 21/26", TaxReport(site, "0"));
                Assert.Contains("FORMULIR 1721-T", TaxReport(site, "5"));
                Assert.Contains("DAFTAR BUKTI PEMOTONGAN PPh PASAL 21/26", TaxReport(site, "8"));
                Assert.Contains("SURAT SETORAN PAJAK (SSP)\t\nNPWP\t", TaxReport(site, "9"));
            }
        }

        /// <summary>
        /// SPT Masa counts the employees of the run by their tenure of service (EMPLOYMT.TENURE_SERV): both, with their gross
        /// wage of the month (Rp18,000,000), on their tenure code's line.
        /// </summary>
        [Fact]
        public void SptMasaCountsTheSeededEmployees()
        {
            string tenure = Read("SELECT TENURE_SERV FROM EMPLOYMT WHERE EMP_NO = 'ID00001'").Rows[0][0].ToString().Trim();
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                Assert.Contains("\n" + tenure + "\t2\t18000000\t", TaxReport(site, "0"));
            }
        }

        /// <summary>
        /// Form 1721-A2 opened from the menu, after ID00002 leaves on 16/01/2026 (her last payment date): its employee list
        /// offers her, kept through the pay group's period row as the pay group setup writes it (week number 0), and Save
        /// files her amounts under the session's company, IDDEMO.
        /// </summary>
        [Fact]
        public void Form1721A2ListsTheLeaverAndSavesUnderTheCompany()
        {
            var p = new Dictionary<string, object> { { "@E", "ID00002" } };
            Run(p, "UPDATE EMPLOYEE SET TERMINATION_DATE = '2026-01-16', LAST_PAYMENT_DATE = '2026-01-16' WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    const string path = "ReportFlex/Indonesia/Form1721_A2.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"ID00002\"", page);
                    Assert.Contains("Save Successfully!", site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlEmployee", "ID00002" }, { "txtWife", "0" }, { "txtChild", "0" }, { "txtBenefit", "0" }, { "txtStruct", "0" },
                        { "txtRice", "0" }, { "txtCourse", "0" }, { "txtOthers", "0" }, { "btnSave", "btnSave" },
                    }));
                    Assert.Equal("IDDEMO", Read("SELECT COMPANY_CODE FROM INDO1721_A2 WHERE EMP_NO = @E", p).Rows[0][0].ToString().Trim());
                }
            }
            finally
            {
                Run(p, "UPDATE EMPLOYEE SET TERMINATION_DATE = NULL, LAST_PAYMENT_DATE = NULL WHERE EMP_NO = @E", "DELETE FROM INDO1721_A2 WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The BPJS contribution recap (Rekapitulasi_Rincian_Pembayaran_Iuran) of 202601, after the tax setup page saves
        /// IDDEMO's first setup: its JKK line shows the rate the page saved (0.24%, which the run charged as 19,200 and
        /// 24,000), not 0.
        /// </summary>
        [Fact]
        public void BpjsRecapShowsJkkAtTheSetupsRate()
        {
            var p = new Dictionary<string, object> { { "@C", "IDDEMO" }, { "@Y", "2026" }, { "@U", "IDADMIN" } };
            bool rates2024 = Read("SELECT ID FROM INDO_TAX_2024 WHERE [YEAR] = @Y", p).Rows.Count > 0;
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    const string setup = "PayrollCodeSetup/N_JstAndJamsostek.aspx";
                    string page = site.PostBack(setup, site.Get(setup), new Dictionary<string, string> { { "__EVENTTARGET", "ddlCompanyCode" }, { "ddlCompanyCode", "IDDEMO" } });
                    SetupSiteTests.Click(site, setup, page, "btnSave");
                    const string path = "ReportFlex/Indonesia/Rekapitulasi_Rincian_Pembayaran_Iuran.aspx";
                    string text = WebSite.WorkbookText(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "btnGenerateExcel", "btnGenerateExcel" } }));
                    Assert.Contains("\nJKK\t0.24\t", text);
                }
            }
            finally
            {
                Run(p, "DELETE FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y", "DELETE FROM AUDITMAIN WHERE USERID = @U");
                if (!rates2024)
                    Run(p, "DELETE FROM INDO_TAX_2024 WHERE [YEAR] = @Y");
            }
        }

        /// <summary>
        /// The PPh 21 slips (Bukti_Pemotongan_Pajak_Penghasilan_Pasal_21, Excel) of the run, ID00001's PPh 21 line stored
        /// negative as the run stores it (-186,300): an .xls workbook, as its name says, with the withholder's NPWP and
        /// the amount withheld, 186,300.
        /// </summary>
        [Fact]
        public void Pph21SlipPrintsTheTaxWithheld()
        {
            var p = new Dictionary<string, object> { { "@E", "ID00001" } };
            object inco = Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = '202601' AND PAYCODE = 'INCO'", p).Rows[0][0];
            Run(p, "UPDATE P_HTRX SET AMT_EE = -186300 WHERE EMPCODE = @E AND PERIOD = '202601' AND PAYCODE = 'INCO'");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    const string path = "ReportFlex/Indonesia/Bukti_Pemotongan_Pajak_Penghasilan_Pasal_21.aspx";
                    byte[] xls = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "btnGenerateExcel", "btnGenerateExcel" } });
                    Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, xls.Take(4).ToArray());
                    string text = WebSite.WorkbookText(xls);
                    Assert.Contains("NPWP\t01.234.567.8.901.000\t", text);
                    Assert.Matches("\tID00001\tBUDI SANTOSO\t[^\n]*\t186300(\t|\n)", text);
                }
            }
            finally
            {
                p.Add("@A", inco);
                Run(p, "UPDATE P_HTRX SET AMT_EE = @A WHERE EMPCODE = @E AND PERIOD = '202601' AND PAYCODE = 'INCO'");
            }
        }
    }
}
