using System;
using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The staff reimbursement payment advice (ReportFlex), over HTTP on the started program as ADMIN.</summary>
    public class ProjectCostingSiteTests
    {
        /// <summary>
        /// Staff_Reimbursement_Payment_Advice_Report's preview sends the PDF advice of the employee picked: the medical
        /// claim transferred to payroll in the login period and cycle, under his department, with its amount.
        /// </summary>
        [Fact]
        public void ReimbursementAdviceListsTheClaimPaidInThePeriod()
        {
            string emp = "SR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM MEDICAL WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Refund Tan " + emp + "', 'DEMO', '2020-01-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 'GEN')",
                "INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, MEDICAL_DATE, DATE_SERIALNUM, CLAIM_AMOUNT, CLAIM_APPROVED, EMPLOYER_AMOUNT, TRANSFER_TO_PAYROLL, PERIOD_TO_TRANSFER, CYCLE, REMARK) " +
                "VALUES ('" + emp + "', 'MED', '2026-01-12', 7, 86.4, 1, 86.4, 1, '202601', 'E', 'Clinic " + emp + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string path = "ReportFlex/Staff_Reimbursement_Payment_Advice_Report.aspx";
                    byte[] pdf = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "txtPaymentDate", "31/01/2026" }, { "btnPreview", "btnPreview" },
                    });
                    string text = WebSite.PdfText(pdf);
                    // the name cell wraps where the PDF's font metrics make it too narrow
                    Assert.Contains(emp, text);
                    Assert.Contains("Refund Tan", text);
                    Assert.Contains("General", text);
                    Assert.Contains("Clinic " + emp, text);
                    Assert.Contains("86.4", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
