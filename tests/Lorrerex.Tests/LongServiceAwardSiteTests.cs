using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;
using static Lorrerex.Tests.WebSite;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The long service award run (019 Payroll/LongServiceAward) and its report (ReportFlex/GeneralFlexcelReport) over
    /// HTTP on the started program, signed in as ADMIN (login period 202601, cycle E).
    /// </summary>
    public class LongServiceAwardSiteTests
    {
        private static readonly string[] RemoveEmployee =
        {
            "DELETE FROM P_HTRX WHERE EMPCODE = 'LSASITE1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'LSASITE1'", "DELETE FROM BANKTRX WHERE EMP_NO = 'LSASITE1'",
            "DELETE FROM CPFMAX WHERE EMPCODE = 'LSASITE1'", "DELETE FROM CPFTRX WHERE EMPCODE = 'LSASITE1'", "DELETE FROM EMP_BNK WHERE EMP_NO = 'LSASITE1'",
            "DELETE FROM EMP_PROS WHERE EMP_NO = 'LSASITE1'", "DELETE FROM EMP_CLD WHERE EMP_NO = 'LSASITE1'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'LSASITE1'",
            "DELETE FROM TABLE_REF WHERE EMP_NO = 'LSASITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'LSASITE1'",
            "DELETE FROM LONGSERVICEAWARD WHERE LOS = 5 AND FACTOR = 0 AND AMOUNT = 555",
        };

        /// <summary>
        /// An employee hired on 1 February 2021 has five years of service in January 2026: the run (the progress bar's task,
        /// which the served Process button posts back to), posted with the page's own choices (by hired date and fixed amount, checked as it opens), pays him the
        /// five-year tier's 555 as allowance BONU through the engine, and the report the page then opens shows him with his
        /// service years and amount, on screen and in its PDF.
        /// </summary>
        [Fact]
        public void AwardRunPaysTheTierAndTheReportShowsIt()
        {
            Run(RemoveEmployee);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('LSASITE1', 'LONG SERVICE SITE TEST', '1981-05-10', '2021-02-01', 'LSASITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('LSASITE1', 'NEW', '2021-02-01', '2021-02-01', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('LSASITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('LSASITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('LSASITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO LONGSERVICEAWARD (LOS, FACTOR, AMOUNT) VALUES (5, 0, 555)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/LongServiceAward.aspx";
                    string html = site.Get(page);
                    Assert.Contains("value=\"555\"", html);

                    // The Process button as served runs RunProcess, the page's postback to its progress bar.
                    Assert.Matches("<input name=\"btnProcess\" id=\"btnProcess\" type=\"button\"[^>]*onclick=\"RunProcess\\(\\);\"", html);
                    string bar = Regex.Match(html, "function RunProcess\\(\\) \\{ __doPostBack\\('([^']+)',''\\); \\}").Groups[1].Value;
                    Assert.Equal("pbProcessStatus", bar);

                    // Posted as that click posts the form, with the choices checked as the page opens. The allowance code's
                    // picker came with no script: the code is posted as it would set it.
                    var fields = new Dictionary<string, string>
                    {
                        { "ddlPeriod1", "202601" }, { "ddlCycle", "E" }, { "txtAllowanceCode", "BONU" },
                        { "__EVENTTARGET", bar }, { "__EVENTARGUMENT", "" },
                    };
                    html = SetupSiteTests.Click(site, page, html, null, fields);
                    Assert.Contains("Employee Code[LSASITE1] - OK!", html);
                    DataTable pay = Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = 'LSASITE1' AND PERIOD = '202601' AND CYCLE = 'E' AND PAYCODE = 'BONU' AND TRANSTYPE = 'ALLOW'");
                    Assert.Equal(555d, Convert.ToDouble(pay.Rows[0]["AMT_EE"]));

                    Assert.Contains("GeneralFlexcelReport.aspx", SetupSiteTests.Click(site, page, html, "btnLoadAfterProcessed"));

                    string report = site.Get("ReportFlex/GeneralFlexcelReport.aspx?");
                    Assert.Contains("<td style=\"font-size:10pt;white-space:nowrap\">LSASITE1</td><td style=\"font-size:10pt;white-space:nowrap\">LONG SERVICE SITE TEST</td>", report);
                    Assert.Contains(">01/02/2021</td><td style=\"font-size:10pt;text-align:right;white-space:nowrap\">5</td><td style=\"font-size:10pt;text-align:right;white-space:nowrap\">555</td>", report);

                    string text = PdfText(site.PostBackForFile("ReportFlex/GeneralFlexcelReport.aspx", report, new Dictionary<string, string> { { "btnExportPDF", "btnExportPDF" } }));
                    Assert.Contains("LSASITE1", text);
                    Assert.Contains("555", text);
                }
            }
            finally
            {
                Run(RemoveEmployee);
            }
        }
    }
}
