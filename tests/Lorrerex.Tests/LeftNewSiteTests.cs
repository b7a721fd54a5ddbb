using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The eSolution portal's left menu frame (Lorrerex/eSolution/LeftNew) over HTTP on the started program, signed in as ADMIN.</summary>
    public class LeftNewSiteTests
    {
        // With no module chosen the frame holds the ePayroll menu: the sections of the ADMIN group's rights in the
        // menu tables, each opening its page in the main frame.
        [Fact]
        public void LeftNewShowsTheEPayrollMenuOfTheAdminsRights()
        {
            string section = Read("SELECT G.WORD FROM GROUP_PROFILE_DETAILS G JOIN GROUP_USER_PROFILE U ON U.GROUP_ID = G.GROUP_ID AND U.PROFILE_ID = G.PROFILE_ID " +
                "WHERE U.USERID = 'ADMIN' AND G.NODE_ID = 3005020 AND G.ALLOW_VIEW = 'T'").Rows[0][0].ToString().Trim();
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string html = site.Get("Lorrerex/eSolution/LeftNew.aspx");
                Assert.Contains(section, html);
                Assert.Contains("PayrollSetup/N_E_Payroll.aspx", html);
            }
        }

        /// <summary>
        /// Master User Setup (MasterUserProfileSetup/MasterUserSetup): its Add Role button calls the page's script,
        /// which posts the role boxes to the page's SaveRole; the reload then lists the new role in the role list.
        /// </summary>
        [Fact]
        public void MasterUserSetupAddsARoleThroughItsAddRole()
        {
            string role = "AR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@G", role } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MasterUserProfileSetup/MasterUserSetup.aspx";
                    string page = site.Get(path);
                    Assert.Matches("btnAddRole\"[^>]*onclick=\"AddRole\\(\\)\"", page);
                    Assert.Contains("PostRole(\"SaveRole\"", page);
                    var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + path + "/SaveRole")
                    {
                        Content = new System.Net.Http.StringContent("{\"param\":{\"CODE\":\"" + role + "\",\"CODE_DESC\":\"ADD ROLE TEST\",\"ID\":\"T\",\"PROFILE\":\"DEFAULT\"}}",
                            System.Text.Encoding.UTF8, "application/json"),
                    };
                    string answer = site.Send(request).Content.ReadAsStringAsync().Result;
                    Assert.Contains("\"s\"", answer);
                    Assert.Contains("value=\"" + role + "\"", SetupSiteTests.Click(site, path, page, "btnReloadRole"));
                }
            }
            finally
            {
                Run(p, "DELETE FROM GROUP_PROFILE WHERE GROUP_ID = @G", "DELETE FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = @G");
            }
        }

        /// <summary>
        /// User Profile Setup (UserProfileSetup/UserProfileSetup) saves a role's page rights only, without its sections'
        /// own rows: the role's user still signs in to the section of the page ticked (Employee, N_EMSDetails).
        /// </summary>
        [Fact]
        public void UserProfileSetupSaveKeepsTheRolesSections()
        {
            string role = "UP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper(), user = "U" + role;
            var p = new Dictionary<string, object> { { "@G", role }, { "@U", user }, { "@PW", Lorrerex.eSolution.ePayroll.BAL.MiscBAL.EncryptEpayroll("Start#2026", true) } };
            Run(p, "INSERT INTO GROUP_PROFILE_MASTER (GROUP_ID, [DESCRIPTION]) VALUES (@G, 'PROFILE SETUP TEST')", "INSERT INTO GROUP_PROFILE (GROUP_ID, PROFILE_ID) VALUES (@G, 'DEFAULT')",
                "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) " +
                "VALUES (@U, 'Profile setup test', @PW, '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES (@U, 'DEFAULT', @G, '1', '')",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, " +
                "DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES (@U, 'DEFAULT', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "UserProfileSetup/UserProfileSetup.aspx";
                    string page = SetupSiteTests.Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlGroup", role }, { "__EVENTTARGET", "ctl00$cphUserSetup$ddlGroup" } });
                    // the row's own View box follows its caption and its tabs' boxes (gvTabMenu)
                    string view = Regex.Match(page.Substring(page.IndexOf(">N_EMSDetails<")), "name=\"([^\"]*GrdViewChild\\$ctl\\d+\\$chkView)\"").Groups[1].Value;
                    Assert.NotEqual("", view);
                    string saved = SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "ddlGroup", role }, { view, "on" } });
                    Assert.Contains("Record saved successfully.", saved);
                }
                Assert.Equal(0, Read("SELECT NODE_ID FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @G AND NODE_ID = 1005010", p).Rows.Count);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", user));
                    Assert.Matches("href=\"/ePayroll/PayrollSetup/N_EMSDetails.aspx\"[^>]*>Employee<", site.Get("SubMenu.aspx?IconNodeId=0"));
                }
            }
            finally
            {
                Run(p, "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @U", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = @U", "DELETE FROM USER_PROFILE WHERE USERID = @U",
                    "DELETE FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @G", "DELETE FROM GROUP_PROFILE WHERE GROUP_ID = @G", "DELETE FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = @G");
            }
        }

        /// <summary>
        /// Master User Setup (MasterUserProfileSetup/MasterUserSetup): a click on a user's row opens the user, and a Save
        /// of a changed name stores it (USER_PROFILE) with its audit rows (AUDITMAIN, UserBAL.AuditUpdateUser).
        /// </summary>
        [Fact]
        public void MasterUserSetupOpensAUserRowAndStoresItsChange()
        {
            string user = "MU" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@U", user }, { "@T", DateTime.Now.AddMinutes(-1) } };
            Run(p, "INSERT INTO USER_PROFILE (USERID, USER_NAME, PW_EXPIRY_DATE, PW_EFF_DATE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) " +
                "VALUES (@U, 'MASTER USER OLD', '20991231', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES (@U, 'DEFAULT', 'ADMIN', '1', 1)",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, WAGE_QUERY, ACCESS_QUERY, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, " +
                "IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN) VALUES (@U, 'DEFAULT', '', 'N', 'N', 'N', 'F', 'Y', 'N', 'F', 'N', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MasterUserProfileSetup/MasterUserSetup.aspx";
                    string page = site.Get(path);
                    // the rows post Select$<row> to the grid; the user's row is the one whose cells hold its id
                    MatchCollection rows = Regex.Matches(page, "(?s)<tr[^>]*>\\s*<td[^>]*onclick=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;,&#39;(Select\\$\\d+)&#39;\\)\"[^>]*>(.*?)</tr>");
                    Match row = null;
                    foreach (Match m in rows) if (m.Groups[3].Value.Contains(">" + user + "<")) row = m;
                    Assert.NotNull(row);
                    page = SetupSiteTests.Click(site, path, page, null, new Dictionary<string, string> { { "__EVENTTARGET", row.Groups[1].Value }, { "__EVENTARGUMENT", row.Groups[2].Value } });
                    Assert.Matches("value=\"MASTER USER OLD\" name=\"[^\"]*txtUserName\"", page);
                    string saved = SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtUserName", "MASTER USER NEW" } });
                    Assert.Contains(">Record saved successfully.</span>", saved);
                }
                Assert.Equal("MASTER USER NEW", Read("SELECT USER_NAME FROM USER_PROFILE WHERE USERID = @U", p).Rows[0][0].ToString().Trim());
                // the audit's last row, after its rows of the changed fields (ISLOCK's among them)
                Assert.Equal(1, Read("SELECT FIELDNAME FROM AUDITMAIN WHERE TRANSTAMP >= @T AND FIELDNAME = '--Audit User Setup End--' AND NEW_VALUE = @U", p).Rows.Count);
            }
            finally
            {
                Run(p, "DELETE FROM AUDITMAIN WHERE TRANSTAMP >= @T AND (OP_DESC = 'Update User Setup' OR OP_DESC LIKE 'UPDATE RECORD FROM %USER_PROFILE TABLE.')",
                    "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @U", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = @U", "DELETE FROM USER_PROFILE WHERE USERID = @U");
            }
        }
    }
}
