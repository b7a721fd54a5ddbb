using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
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
            try
            {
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
            finally
            {
                Open("DELETE FROM PAYPARA1 WHERE PROFILECODE = 'PWDP'").CloseConnection();
            }
        }

        /// <summary>The fields a browser posts with the page's form as it stands (inputs, checked boxes, selected options).</summary>
        private static Dictionary<string, string> Form(string html)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input\\b[^>]*>"))
            {
                Match name = Regex.Match(m.Value, "name=\"([^\"]+)\"");
                string type = Regex.Match(m.Value, "type=\"(\\w+)\"").Groups[1].Value.ToLower();
                if (!name.Success || type == "submit" || type == "button" || type == "image" || type == "file" || ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked")))
                    continue;
                Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                form[name.Groups[1].Value] = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : "";
            }
            foreach (Match m in Regex.Matches(html, "(?s)<select\\b[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>"))
                foreach (Match o in Regex.Matches(m.Groups[2].Value, "<option\\b([^>]*)value=\"([^\"]*)\""))
                    if (o.Groups[1].Value.Contains("selected") || !form.ContainsKey(m.Groups[1].Value))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(o.Groups[2].Value);
            return form;
        }

        /// <summary>Posts the career page's form (its controls inside the master's cpEMS) with the fields changed, clicking the button if one is named.</summary>
        private static string PostCareer(WebSite site, string html, string button, Dictionary<string, string> fields)
        {
            var form = Form(html);
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key.StartsWith("__") ? f.Key : "ctl00$cpEMS$" + f.Key] = f.Value;
            if (button != null)
                form["ctl00$cpEMS$" + button] = button;
            return site.PostBack("PayrollSetup/N_Career.aspx", html, form);
        }

        [Fact]
        public void EmployeeCareerPageAddsAProgressionRecordAndMovesTheEmployee()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "CR" + id, code = "PR" + id, dept = "DP" + id;
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP, DEPARTMENT_CODE) " +
                "VALUES ('" + emp + "', 'CAREER TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-01-01', '1', 'S', 'DEMO', 'DEMO', 'STD', 'GEN')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + code + "', 'CAREER TEST INCREMENT', 'PRO', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dept + "', 'CAREER TEST DEPARTMENT', 'DEP', 1)",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PROGRESSION_DATE, PAY_EFFECTIVE_DATE, OLD_SALARY, INCREMENT_AMT, NEW_SALARY, DEPARTMENT, COMPANYCODE) " +
                "VALUES ('" + emp + "', 'FJOIN', '2020-01-01', '2020-01-01', 0, 0, 4000, 'GEN', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("PayrollSetup/N_Career.aspx");
                    page = PostCareer(site, page, null, new Dictionary<string, string> { { "ddlEmployeeID", emp }, { "__EVENTTARGET", "ctl00$cpEMS$ddlEmployeeID" } });
                    page = PostCareer(site, page, "btnNew", new Dictionary<string, string>());
                    // New shows the newest record (its salary carried over) for the new one.
                    Assert.Contains("value=\"4000.00\"", page);
                    page = PostCareer(site, page, "btnSave", new Dictionary<string, string>
                    {
                        { "ddlProgressionCode", code }, { "ddlDepartment", dept }, { "ddlCompany", "DEMO" },
                        { "dtpIncreEffDate", "01/03/2026" }, { "dtpIncrePaidDate", "01/03/2026" }, { "txtIncrement", "500" }, { "txtNewSalary", "4500" },
                    });
                    Assert.Contains("SAVE SUCCESSFUL.", page);
                }
                var saved = Read("SELECT NEW_SALARY, OLD_SALARY, DEPARTMENT, PAY_GROUP FROM EMP_PROS WHERE EMP_NO = '" + emp + "' AND CODE = '" + code + "'");
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal(new object[] { 4500.0, 4000.0, dept, "STD" }, new object[] { Convert.ToDouble(saved.Rows[0][0]), Convert.ToDouble(saved.Rows[0][1]), saved.Rows[0][2].ToString().Trim(), saved.Rows[0][3].ToString().Trim() });
                // The new record carries the latest pay date, so the employee moves to its department.
                Assert.Equal(dept, Read("SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run("DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'",
                    "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE IN ('" + code + "', '" + dept + "')");
            }
        }

        [Fact]
        public void EmployeeCareerPageNextButtonShowsTheNextEmployee()
        {
            string emp = "CN" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP, DEPARTMENT_CODE) " +
                "VALUES ('" + emp + "', 'CAREER NEXT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-01-01', '1', 'S', 'DEMO', 'DEMO', 'STD', 'GEN')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("PayrollSetup/N_Career.aspx");
                    string list = Regex.Match(page, "(?s)<select[^>]*ddlEmployeeID\"[^>]*>(.*?)</select>").Groups[1].Value;
                    var ids = new List<string>();
                    foreach (Match o in Regex.Matches(list, "value=\"([^\"]*)\""))
                        ids.Add(o.Groups[1].Value);
                    Assert.Contains(emp, ids);
                    Assert.True(ids.Count >= 2, "one employee in the list");
                    // From the first of the list, Next shows the second.
                    page = PostCareer(site, page, null, new Dictionary<string, string> { { "ddlEmployeeID", ids[0] }, { "__EVENTTARGET", "ctl00$cpEMS$ddlEmployeeID" } });
                    page = PostCareer(site, page, "btnNext", new Dictionary<string, string>());
                    string chosen = Regex.Match(Regex.Match(page, "(?s)<select[^>]*ddlEmployeeID\"[^>]*>(.*?)</select>").Groups[1].Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
                    Assert.Equal(ids[1], chosen);
                }
            }
            finally
            {
                Run("DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'");
            }
        }

        [Fact]
        public void OlderEDocumentPageDownloadsAndDeletesTheEmployeesFile()
        {
            string emp = "ED" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var db = Open("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES ('" + emp + "', 'EDOCUMENT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-01-01', '1', 'S', 'DEMO', 'DEMO', 'STD')");
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EDOCUMENT (EMP_NO, FILENAME, FILEEXTENSION, FILESIZE, FILECONTENT, COMPANYCODE, UPLOAD_DATE) " +
                    "VALUES (@EMP_NO, 'contract.txt', '.txt', 5, @FILECONTENT, 'DEMO', '2026-01-05')", false,
                    new Dictionary<string, object> { { "@EMP_NO", emp }, { "@FILECONTENT", System.Text.Encoding.ASCII.GetBytes("Hello") } }), db.ErrMsg);
                db.CloseConnection();
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "EDocument/eDocument.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployeeID" }, { "ddlEmployeeID", emp } });
                    Assert.Contains("contract.txt", page);
                    string link = Regex.Match(page, "gvNewFiles\\$ctl\\d+\\$lnkDownload").Value;
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string> { { "__EVENTTARGET", link } });
                    Assert.Equal("Hello", System.Text.Encoding.ASCII.GetString(file));

                    string delete = link.Replace("lnkDownload", "imgDelete");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { delete + ".x", "3" }, { delete + ".y", "3" } });
                    Assert.Contains("Record deleted successfully.", page);
                }
                Assert.Equal(0, Convert.ToInt32(Read("SELECT COUNT(*) FROM EDOCUMENT WHERE EMP_NO = '" + emp + "'").Rows[0][0]));
            }
            finally
            {
                Run("DELETE FROM EDOCUMENT WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'");
            }
        }
    }
}
