using System;
using System.Collections.Generic;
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
            }
        }

        /// <summary>
        /// With the split PDF settings on (CFG_PARAM split_pdf, split_pdf_encrypt), Export PDF by employee zips one payslip
        /// PDF for the employee, locked with his own password (EMPLOYEE.E_PASS), which opens it.
        /// </summary>
        [Fact]
        public void SplitPdfZipsTheEmployeesPayslipLockedWithHisPassword()
        {
            string emp = "SGS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] settings = { "split_pdf", "split_pdf_encrypt" };
            var kept = Read("SELECT CODE, VALUE1 FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CODE IN ('split_pdf', 'split_pdf_encrypt')");
            try
            {
                Seed(emp);
                foreach (string code in settings)
                    Run("DELETE FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CODE = '" + code + "'", "INSERT INTO CFG_PARAM (CODE, MODULE, VALUE1) VALUES ('" + code + "', 'ePayroll', '1')");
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
                foreach (string code in settings)
                    Run("DELETE FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CODE = '" + code + "'");
                foreach (System.Data.DataRow row in kept.Rows)
                    Run("INSERT INTO CFG_PARAM (CODE, MODULE, VALUE1) VALUES ('" + row[0] + "', 'ePayroll', '" + row[1] + "')");
            }
        }
    }
}
