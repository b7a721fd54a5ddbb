using System;
using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The Malaysian payslip page (Reports/rptPayslip_MY) over HTTP, signed in as ADMIN.</summary>
    public class PayslipMySiteTests
    {
        /// <summary>
        /// Export PDF for one employee paid in 202601 cycle E as the Malaysian pay run keeps it (basic RM4,000, EPF
        /// 11%/13%): the PDF holds his basic wage, the employer's EPF share and his nett wage (PAYSLIP_EMPLOYEE, _MID, _YTD).
        /// </summary>
        [Fact]
        public void ExportPdfHoldsTheEmployeesPay()
        {
            string emp = "MYP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            System.Data.DataTable pageDefaults = PageDefaults();
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE) VALUES ('" + emp + "', 'MY PAYSLIP TEST', '2020-01-06', 'STD', 'MONTHLY', 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 4000, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'EPF_EMP', 'WAGES', -440, 520)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get("Reports/rptPayslip_MY.aspx");
                    Assert.Contains(emp, html);
                    string text = WebSite.PdfText(site.PostBackForFile("Reports/rptPayslip_MY.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "rdoCycle", "E" }, { "ddlSize", "A4" },
                        { "hdPayDate", "2026-01-31" }, { "btnExportToPDF", "btnExportToPDF" },
                    }));
                    // The plain layout prints each table's rows cell by cell: the basic wage line, then the year-to-date block.
                    Assert.Matches(@"\(BASIC\)Tj[\s\S]{0,120}\(4000\)Tj", text);
                    Assert.Matches(@"\(" + emp + @"\)Tj[\s\S]{0,120}\(Employer EPF\)Tj[\s\S]{0,120}\(520\)Tj", text);
                    Assert.Matches(@"\(" + emp + @"\)Tj[\s\S]{0,120}\(Nett Wage\)Tj[\s\S]{0,120}\(3560\)Tj", text);
                }
            }
            finally
            {
                Run(cleanup);
                RestorePageDefaults(pageDefaults);
            }
        }
    }
}
