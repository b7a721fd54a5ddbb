using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payslips' FlexCel layout (E_SETUP0 PayslipVersion flexcel: Reports/Payslip/PayslipModal and its templates
    /// payslip.xls, payslip4.0.xls, payslip5.5.xls) over HTTP, signed in as ADMIN, on RPS00001's pay of 202601 cycle E
    /// (db/43_reports.sql: basic $3,200, transport $150, CPF $670/$578.20, so his nett wage is $2,680); the Malaysian
    /// templates (payslipMY.xls, payslip5.5MY.xls, MalaysiaA4V2/payslipMYV2.xls) signed in to a Malaysian profile.
    /// </summary>
    public class PayslipFlexSiteTests
    {
        /// <summary>Exports the page's payslip PDF with the FlexCel layout switched on, then restores the setting.</summary>
        private static string FlexPdf(string page, Dictionary<string, string> fields, string emp = "RPS00001", string user = "ADMIN", string password = "Admin#2026")
        {
            var kept = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'PayslipVersion'");
            // The page keeps the user's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            var pageDefaults = PageDefaults(user);
            try
            {
                Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'PayslipVersion'",
                    "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('PayslipVersion', 'ePayroll', 'flexcel')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn(password, user));
                    string html = site.Get(page);
                    fields["ddlFromEmployee"] = emp;
                    fields["ddlToEmployee"] = emp;
                    fields["rdoCycle"] = "E";
                    fields["btnExportToPDF"] = "btnExportToPDF";
                    return WebSite.PdfText(site.PostBackForFile(page, html, fields));
                }
            }
            finally
            {
                Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'PayslipVersion'");
                foreach (System.Data.DataRow row in kept.Rows)
                    Run(new Dictionary<string, object> { { "@V", row[0] } }, "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('PayslipVersion', 'ePayroll', @V)");
                RestorePageDefaults(pageDefaults, user);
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

        /// <summary>
        /// The Malaysian payslip page's FlexCel payslip of the given size, signed in to a Malaysian payroll profile, for an
        /// employee paid in 202601 cycle E (basic RM4,000, EPF RM440/RM520): the PDF holds his name, basic wage, EPF and nett wage.
        /// </summary>
        private static void MalaysianPayslipHoldsThePayLinesAndNetPay(string size)
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "MYF" + id;
            string[] user = SeedCountryUser(id, "MALAYSIA");
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            try
            {
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE) VALUES ('" + emp + "', 'MY FLEX " + id + "', '2020-01-06', 'STD', 'MONTHLY', 'DEMO')",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 4000, 0)",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'EPF_EMP', 'WAGES', -440, 520)");
                string text = FlexPdf("Reports/rptPayslip_MY.aspx", new Dictionary<string, string> { { "ddlSize", size }, { "hdPayDate", "2026-01-31" } }, emp, "U" + id, "Start#2026");
                Assert.Matches(@"\(MY FLEX " + id + @"\)Tj", text);
                Assert.Matches(@"\(BASIC WAGE\)Tj[\s\S]{0,120}\(4000\)Tj", text);
                Assert.Matches(@"\(Employee EPF\)Tj[\s\S]{0,120}\(440\)Tj", text);
                Assert.Matches(@"\(Nett Wage\)Tj[\s\S]{0,120}\(3560\)Tj", text);
            }
            finally
            {
                Run(cleanup);
                Run(user);
            }
        }

        /// <summary>The Malaysian A4 FlexCel payslip (payslipMY.xls, where the company logo is placed).</summary>
        [Fact]
        public void MalaysianA4PayslipHoldsThePayLinesAndNetPay()
        {
            MalaysianPayslipHoldsThePayLinesAndNetPay("A4");
        }

        /// <summary>The Malaysian 5.5-inch FlexCel payslip (payslip5.5MY.xls, no logo).</summary>
        [Fact]
        public void MalaysianFivePointFiveInchPayslipHoldsThePayLinesAndNetPay()
        {
            MalaysianPayslipHoldsThePayLinesAndNetPay("5.5");
        }

        /// <summary>The Malaysian A4_V2 FlexCel payslip (PayslipMalaysiaV2: MalaysiaA4V2/payslipMYV2.xls, its own row mapping).</summary>
        [Fact]
        public void MalaysianA4V2PayslipHoldsThePayLinesAndNetPay()
        {
            MalaysianPayslipHoldsThePayLinesAndNetPay("A4_V2");
        }

        /// <summary>Seeds user "U" + id (password Start#2026, administrator group) of a payroll profile of DEMO in the given
        /// country, so that his sign-in gives a session of that country; gives the statements that remove him.</summary>
        private static string[] SeedCountryUser(string id, string country)
        {
            string user = "U" + id, profile = "P" + id;
            string[] cleanup =
            {
                "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = '" + user + "'",
                "DELETE FROM USER_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = '" + profile + "'",
                "DELETE FROM GROUP_PROFILE WHERE PROFILE_ID = '" + profile + "'", "DELETE FROM COMPANIES_COUNTRIES WHERE PROFILECODE = '" + profile + "'",
                "DELETE FROM PAYPARA1 WHERE PROFILECODE = '" + profile + "'",
            };
            Run("INSERT INTO PAYPARA1 (PROFILECODE, PROFILEDESC, CURR_YEAR, [YEAR], COMPANY, DEFAULT_COMPANY, USE_COUNTRY) VALUES ('" + profile + "', 'Payslip " + country + "', 2026, '2026', 'DEMO', 'DEMO', '" + country + "')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('DEMO', '" + country + "', '" + profile + "')",
                "INSERT INTO GROUP_PROFILE (PROFILE_ID, GROUP_ID) VALUES ('" + profile + "', 'ADMIN')",
                "INSERT INTO GROUP_PROFILE_DETAILS (ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, PROFILE_ID, GROUP_ID) SELECT ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, '" + profile + "', GROUP_ID FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = 'DEFAULT'",
                "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES ('" + user + "', 'Payslip test', '" + MiscBAL.EncryptEpayroll("Start#2026", true) + "', '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES ('" + user + "', '" + profile + "', 'ADMIN', '1', '')",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES ('" + user + "', '" + profile + "', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
            return cleanup;
        }
    }
}
