using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payslips' FlexCel layout (CFG_PARAM PayslipVersion flexcel: Reports/Payslip/PayslipModal and its templates
    /// payslip.xls, payslip4.0.xls, payslip5.5.xls) over HTTP, signed in as ADMIN, on RPS00001's pay of 202601 cycle E
    /// (db/43_reports.sql: basic $3,200, transport $150, CPF $670/$578.20, so his nett wage is $2,680).
    /// </summary>
    public class PayslipFlexSiteTests
    {
        /// <summary>Exports the page's payslip PDF with the FlexCel layout switched on, then restores the setting.</summary>
        private static string FlexPdf(string page, Dictionary<string, string> fields)
        {
            var kept = Read("SELECT VALUE1 FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CODE = 'PayslipVersion'");
            try
            {
                Run("DELETE FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CODE = 'PayslipVersion'",
                    "INSERT INTO CFG_PARAM (CODE, MODULE, VALUE1) VALUES ('PayslipVersion', 'ePayroll', 'flexcel')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get(page);
                    fields["ddlFromEmployee"] = "RPS00001";
                    fields["ddlToEmployee"] = "RPS00001";
                    fields["rdoCycle"] = "E";
                    fields["btnExportToPDF"] = "btnExportToPDF";
                    return WebSite.PdfText(site.PostBackForFile(page, html, fields));
                }
            }
            finally
            {
                Run("DELETE FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CODE = 'PayslipVersion'");
                foreach (System.Data.DataRow row in kept.Rows)
                    Run(new Dictionary<string, object> { { "@V", row[0] } }, "INSERT INTO CFG_PARAM (CODE, MODULE, VALUE1) VALUES ('PayslipVersion', 'ePayroll', @V)");
            }
        }

        private static void AssertPayLines(string text)
        {
            Assert.Matches(@"\(TAY PEI SHAN\)Tj", text);
            Assert.Matches(@"\(BASIC WAGE\)Tj[\s\S]{0,120}\(3200\)Tj", text);
            Assert.Matches(@"\(Employee CPF\)Tj[\s\S]{0,120}\(670\)Tj", text);
            Assert.Matches(@"\(Nett Wage\)Tj[\s\S]{0,120}\(2680\)Tj", text);
        }

        /// <summary>The Singapore payslip page's A4 FlexCel payslip (payslip.xls, where the company logo is placed).</summary>
        [Fact]
        public void SingaporeA4PayslipHoldsThePayLinesAndNetPay()
        {
            AssertPayLines(FlexPdf("Reports/rptPayslip_SG.aspx", new Dictionary<string, string> { { "ddlSize", "A4" } }));
        }

        /// <summary>The Singapore payslip page's 4-inch FlexCel payslip (payslip4.0.xls, no logo).</summary>
        [Fact]
        public void SingaporeFourInchPayslipHoldsThePayLinesAndNetPay()
        {
            AssertPayLines(FlexPdf("Reports/rptPayslip_SG.aspx", new Dictionary<string, string> { { "ddlSize", "4.0" } }));
        }

        /// <summary>The customer payslip page's FlexCel payslip (PayslipCHEERS: the Singapore 5.5-inch payslip5.5.xls).</summary>
        [Fact]
        public void CheersPayslipHoldsThePayLinesAndNetPay()
        {
            AssertPayLines(FlexPdf("Reports/rptPayslip_Cheers.aspx", new Dictionary<string, string> { { "txtPayDate", "2026-01-31" } }));
        }
    }
}
