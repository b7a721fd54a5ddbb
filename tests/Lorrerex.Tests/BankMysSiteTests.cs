using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The GIRO file page (Bank/Default) of a Malaysian payroll, which makes its file through 006's BankExportEngineMYS.</summary>
    public class BankMysSiteTests
    {
        /// <summary>
        /// Signed in to a Malaysian payroll profile of DEMO, the Public Bank format (PBB, db/91_bankmys.sql), the end-of-month cycle
        /// and a value date make the file: the header with the value date and the company, the line of the account paid
        /// by bank in the login period's cycle, and the footer's count and total in cents.
        /// </summary>
        [Fact]
        public void MalaysianGiroFileHoldsThePaidAccount()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "GM" + id;
            string[] user = SeedCountryUser(id, "MALAYSIA");
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM BANK_EXPORT_PARAMETER WHERE CODE = 'PBB'",
            };
            // the page records the value date as the bank export date of the DEFAULT profile: put it back after
            System.Data.DataTable exportDate = Read("SELECT BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'");
            try
            {
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('" + emp + "', 'Giro Mat " + emp + "', '900101145555', 'DEMO')",
                    "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('" + emp + "', 'PBB', '8000', '8001234567', 100)",
                    "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', 'PBB', '8001234567', 3456.70, 3456.70)");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", "U" + id));
                    string page = site.Get("Bank/Default.aspx");
                    Assert.Contains("value=\"PBB\"", page);
                    string file = site.PostBack("Bank/Default.aspx", page, new Dictionary<string, string>
                    {
                        { "ListBox1", "PBB" }, { "ddlComp", "DEMO" }, { "gbCycle", "1" }, { "textBox0", "PBB.txt" },
                        { "dateEdit1", "2026-01-28" }, { "cboSort", "Default" }, { "Button1", "Button1" },
                    });
                    string[] lines = Array.ConvertAll(file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries), l => l.TrimEnd());
                    Assert.True(lines.Length == 3 && lines[0].StartsWith("0120260128"), file.Length > 2000 ? file.Substring(0, 2000) : file);
                    Assert.Contains("DEMO COMPANY", lines[0]);
                    Assert.Equal("02" + "8001234567".PadRight(20) + ("GIRO MAT " + emp).PadRight(40) + "000000003456.70" + emp, lines[1]);
                    Assert.Equal("030000001000000000345670", lines[2]);
                }
            }
            finally
            {
                Run(cleanup);
                Run(user);
                Run(new Dictionary<string, object> { { "@D", exportDate.Rows.Count > 0 ? exportDate.Rows[0][0] : DBNull.Value } }, "UPDATE PAYPARA1 SET BANK_EXPORT_DATE = @D WHERE PROFILECODE = 'DEFAULT'");
            }
        }

        /// <summary>Seeds user "U" + id (password Start#2026, administrator group) of a payroll profile of DEMO in the given
        /// country, so that his sign-in gives a session of that country; gives the statements that remove him.</summary>
        internal static string[] SeedCountryUser(string id, string country)
        {
            string user = "U" + id, profile = "P" + id;
            string[] cleanup =
            {
                "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = '" + user + "'",
                "DELETE FROM USER_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = '" + profile + "'",
                "DELETE FROM GROUP_PROFILE WHERE PROFILE_ID = '" + profile + "'", "DELETE FROM COMPANIES_COUNTRIES WHERE PROFILECODE = '" + profile + "'",
                "DELETE FROM PAYPARA1 WHERE PROFILECODE = '" + profile + "'",
            };
            Run("INSERT INTO PAYPARA1 (PROFILECODE, PROFILEDESC, CURR_YEAR, [YEAR], COMPANY, DEFAULT_COMPANY, USE_COUNTRY) VALUES ('" + profile + "', 'Bank " + country + "', 2026, '2026', 'DEMO', 'DEMO', '" + country + "')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('DEMO', '" + country + "', '" + profile + "')",
                "INSERT INTO GROUP_PROFILE (PROFILE_ID, GROUP_ID) VALUES ('" + profile + "', 'ADMIN')",
                "INSERT INTO GROUP_PROFILE_DETAILS (ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, PROFILE_ID, GROUP_ID) SELECT ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, '" + profile + "', GROUP_ID FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = 'DEFAULT'",
                "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES ('" + user + "', 'Bank test', '" + MiscBAL.EncryptEpayroll("Start#2026", true) + "', '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES ('" + user + "', '" + profile + "', 'ADMIN', '1', '')",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES ('" + user + "', '" + profile + "', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
            return cleanup;
        }
    }
}
