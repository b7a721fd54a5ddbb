using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The licence head-count pages (Utility/HeadCount, LicenseHeadCount) over HTTP on the started program.</summary>
    public class LicenseHeadCountSiteTests
    {
        // No licence ships: the head-count page tells that its HEADCOUNT store is missing; signed in as SUPPORT (the only
        // user the pages offer the save to, added for the test), the licence page's save with a wrong password stops at
        // its missing licence company setting, and no HEADCOUNT store stands after.
        [Fact]
        public void LicenceSaveIsRefusedAndNoHeadCountStoreIsWritten()
        {
            var p = new Dictionary<string, object> { { "@USERID", "SUPPORT" }, { "@PW", MiscBAL.EncryptEpayroll("Support#2026", true) } };
            string[] cleanup =
            {
                "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @USERID", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = @USERID",
                "DELETE FROM USER_PROFILE WHERE USERID = @USERID",
            };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    Assert.Contains("Invalid object name \\u0027HEADCOUNT\\u0027", site.Get("Utility/HeadCount.aspx?HeadCount=H"));
                }
                Run(p, "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES (@USERID, 'Support Test', @PW, '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                    "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES (@USERID, 'DEFAULT', 'ADMIN', '1', '')",
                    "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES (@USERID, 'DEFAULT', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Support#2026", "SUPPORT"));
                    string page = "Utility/LicenseHeadCount.aspx?HeadCount=L";
                    Assert.Contains("License Count Company setting is missing", site.PostBack(page, site.Get(page), new Dictionary<string, string>
                    {
                        { "btnSave", "btnSave" }, { "txtHeadCount", "99999" }, { "txtAdminPassword", "wrong" },
                    }));
                }
                Assert.Equal(1, Read("SELECT 1 WHERE OBJECT_ID('HEADCOUNT') IS NULL").Rows.Count);
            }
            finally
            {
                Run(p, cleanup);
            }
        }
    }
}
