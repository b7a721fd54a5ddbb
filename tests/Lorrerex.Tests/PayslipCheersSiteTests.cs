using System;
using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The customer payslip page (Reports/rptPayslip_Cheers) over HTTP, signed in as ADMIN.</summary>
    public class PayslipCheersSiteTests
    {
        private const string Page = "Reports/rptPayslip_Cheers.aspx";

        /// <summary>
        /// Export PDF for an employee paid in 202601 cycle E (basic $4,000, CPF 20%/17%): the PDF holds his basic wage and
        /// his nett wage of $3,200.
        /// </summary>
        [Fact]
        public void ExportPdfHoldsTheEmployeesNetPay()
        {
            string emp = "CHP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            System.Data.DataTable pageDefaults = PageDefaults();
            try
            {
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE) VALUES ('" + emp + "', 'CHEERS PAYSLIP TEST', '2020-01-06', 'STD', 'MONTHLY', 'DEMO')",
                    "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES ('" + emp + "', '202601', 'DEMO')",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 4000, 0)",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'CPFEMP', 'WAGES', -800, 680)");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get(Page);
                    Assert.Contains(emp, html);
                    string text = WebSite.PdfText(site.PostBackForFile(Page, html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "rdoCycle", "E" }, { "txtPayDate", "2026-01-31" },
                        { "btnExportToPDF", "btnExportToPDF" },
                    }));
                    Assert.Matches(@"\(BASIC\)Tj[\s\S]{0,120}\(4000\)Tj", text);
                    Assert.Matches(@"\(" + emp + @"\)Tj[\s\S]{0,120}\(Nett Wage\)Tj[\s\S]{0,120}\(3200\)Tj", text);
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                    "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'");
                RestorePageDefaults(pageDefaults);
            }
        }
    }
}
