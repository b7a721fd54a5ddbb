using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.CompanySetup;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The web application's (019) setup pages, their save handlers run in-process on the SQL Server
    /// stand-in (stubs/SqlServer/run.sh, db/*.sql loaded) with the controls the markup would hold.
    /// </summary>
    public class SetupPageTests
    {

        private static DbConnect Open(params string[] sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
            return db;
        }

        private static void Set(object page, string field, object value)
        {
            page.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(page, value);
        }

        /// <summary>The password policy page with its controls, saving for profile PWDP.</summary>
        private static void SavePasswordPolicy(string minChars, params int[] kinds)
        {
            // The page is made before the request context: Page's constructor reads the web configuration, which a hand-made context lacks.
            var page = new PwdSetting();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/CompanySetup/PwdSetting.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            try
            {
                var profile = new DropDownList();
                profile.Items.Add("PWDP");
                var items = new CheckBoxList();
                foreach (string kind in new[] { "U", "L", "N", "S" })
                    items.Items.Add(kind);
                foreach (int k in kinds)
                    items.Items[k].Selected = true;
                Set(page, "ddlProfileCode", profile);
                Set(page, "chkComplexItems", items);
                Set(page, "chkIsComplexPwd", new CheckBox { Checked = true });
                Set(page, "txtNoOfTries", new TextBox { Text = "3" });
                Set(page, "txtMinPwChar", new TextBox { Text = minChars });
                Set(page, "txtReUsePwdCycle", new TextBox { Text = "4" });
                Set(page, "lblSuccessMsg", new Label());
                Set(page, "sPeriod", "202601");
                Set(page, "sCycle", "1");
                Set(page, "epayrollUserID", "ADMIN");
                page.GetType().GetMethod("btnSave_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty });
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void PasswordPolicySaveWritesTheProfilesComplexityRulesAndRefusesTooShortAMinimum()
        {
            var db = Open("DELETE FROM PAYPARA1 WHERE PROFILECODE = 'PWDP'",
                "INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD) VALUES ('PWDP', '6', 'F')");
            db.CloseConnection();

            SavePasswordPolicy("5", 0);
            db = Open();
            var refused = new System.Data.DataTable();
            Assert.True(db.FillTable("SELECT MIN_PW_CHAR FROM PAYPARA1 WHERE PROFILECODE = 'PWDP'", false, ref refused), db.ErrMsg);
            db.CloseConnection();
            Assert.Equal("6", refused.Rows[0][0]);
            SavePasswordPolicy("8", 0, 2);

            db = Open();
            var rows = new System.Data.DataTable();
            Assert.True(db.FillTable("SELECT ERROR_LOCK_COUNT, MIN_PW_CHAR, REUSE_PW_CYCLE, IS_COMPLEX_PWD, HAS_UPPERCASE, HAS_LOWERCASE, HAS_NUMBERS, HAS_SYMBOLS FROM PAYPARA1 WHERE PROFILECODE = 'PWDP'", false, ref rows), db.ErrMsg);
            db.CloseConnection();
            Assert.Equal(new object[] { 3, "8", "4", "T", "T", "F", "T", "F" }, rows.Rows[0].ItemArray);
        }
    }
}
