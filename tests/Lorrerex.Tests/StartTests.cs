using System;
using System.Collections.Generic;
using System.Net.Http;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The program's start over HTTP, as a browser goes through it: the sign-in of the ePayroll web
    /// application and its home page. Needs the host running (host/start.sh: the SQL Server stand-in,
    /// the services, the site on http://127.0.0.1:8080/ePayroll/).
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void SignInReachesTheHomePage()
        {
            using (var site = new WebSite())
            {
                string index = site.SignIn();
                Assert.Contains("SubMenu.aspx", index);
                Assert.Contains("ePayrollMain.aspx", index);

                // The left menu: the sections of the user's rights in the database, each opening a page.
                string menu = site.Get("SubMenu.aspx?IconNodeId=0");
                Assert.Contains("Payroll Setup", menu);
                Assert.Contains("PayrollSetup/N_E_Payroll.aspx", menu);

                // The home page greets the user; with no licence (no HEADCOUNT) it shows the licence message.
                string home = site.Get("IconMenu/Index.aspx");
                Assert.Matches("Good (Morning|Afternoon|Evening) ADMIN", home);
                Assert.Contains("HEADCOUNT table is missing", home);
            }
        }

        // Logout.aspx (where the password change and the subscription check send the user, also as /ePayroll/Logout/Page)
        // lands on the sign-in and ends the session: the password change page then sends to its timeout page (the
        // path it names), which says the session has ended.
        [Fact]
        public void LogoutEndsTheSessionAndLandsOnTheSignIn()
        {
            using (var site = new WebSite())
            {
                foreach (string logout in new[] { "Logout.aspx", "Logout/Page" })
                {
                    site.SignIn();
                    Assert.Contains("txtPassword", site.Get(logout));
                    HttpResponseMessage page = site.Send(new HttpRequestMessage(HttpMethod.Get, WebSite.EPayroll + "Utility/ChangePassword.aspx"));
                    Assert.Equal("/ePayroll/timeout.html", page.RequestMessage.RequestUri.AbsolutePath);
                    Assert.Contains("Your session has ended", page.Content.ReadAsStringAsync().Result);
                }
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (var site = new WebSite())
            {
                string page = site.SignIn("not-the-password");
                Assert.Contains("Invalid User/Password.", page);
                Assert.DoesNotContain("SubMenu.aspx", page);
            }
        }

        [Fact]
        public void UserWhoseAccessAllowsEmsApprovalIsTheApprovalAdminOfTheApprovalPage()
        {
            // A pending change of an employee whose department's approver is another user: only the
            // approval admin sees the employee on the approval page.
            string empNo = "AP" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Approval Test', @EMP, 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO AUDITAPPROVER (DEPARTMENT_CODE, COMPANY_CODE, APPROVER1) VALUES (@EMP, 'DEMO', 'SOMEONE')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO AUDITHEADER (EMP_NO, IS_APPROVED, UPDATE_BY) VALUES (@EMP, '0', 'SOMEONE')", false, p), db.ErrMsg);
                foreach (bool admin in new[] { false, true })
                {
                    Assert.True(db.ExecuteNonQuery("UPDATE USER_ACCESS_PROFILE SET IS_EMS_APPROVAL = @A WHERE USERID = 'ADMIN'", false,
                        new Dictionary<string, object> { { "@A", admin ? "Y" : "N" } }), db.ErrMsg);
                    using (var site = new WebSite())
                    {
                        site.SignIn();
                        string page = site.Get("PayrollSetup/ApprovalDetail.aspx?Page=0");
                        Assert.Equal(admin, page.Contains("value=\"" + empNo + "\""));
                    }
                }
            }
            finally
            {
                db.ExecuteNonQuery("UPDATE USER_ACCESS_PROFILE SET IS_EMS_APPROVAL = NULL WHERE USERID = 'ADMIN'", false);
                db.ExecuteNonQuery("DELETE FROM AUDITHEADER WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM AUDITAPPROVER WHERE DEPARTMENT_CODE = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }
    }
}
