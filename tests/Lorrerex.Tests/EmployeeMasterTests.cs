using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The older employee master pages of PayrollSetup (EMSDetails and its pieces) over HTTP on the started
    /// program (host/start.sh), signed in as ADMIN: each job's main action posted from its page, as a browser posts it.
    /// </summary>
    public class EmployeeMasterTests
    {
        /// <summary>The fields a browser posts with the page's form as it stands (inputs, checked boxes, selected options).</summary>
        private static Dictionary<string, string> Form(string html)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input\\b[^>]*>"))
            {
                string tag = m.Value;
                Match name = Regex.Match(tag, "name=\"([^\"]+)\"");
                if (!name.Success)
                    continue;
                string type = Regex.Match(tag, "type=\"(\\w+)\"").Groups[1].Value.ToLower();
                Match value = Regex.Match(tag, "value=\"([^\"]*)\"");
                string v = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : "";
                if (type == "submit" || type == "button" || type == "image" || type == "reset" || type == "file")
                    continue;
                if ((type == "checkbox" || type == "radio") && !tag.Contains("checked"))
                    continue;
                form[name.Groups[1].Value] = (type == "checkbox" || type == "radio") && v == "" ? "on" : v;
            }
            foreach (Match m in Regex.Matches(html, "(?s)<select\\b[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>"))
            {
                foreach (Match o in Regex.Matches(m.Groups[2].Value, "<option\\b([^>]*)value=\"([^\"]*)\""))
                    if (o.Groups[1].Value.Contains("selected") || !form.ContainsKey(m.Groups[1].Value))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(o.Groups[2].Value);
            }
            return form;
        }

        /// <summary>The posted name of the control whose ID is id (inside a master page it is prefixed).</summary>
        private static string NameOf(string html, string id)
        {
            Match m = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            return m.Success ? m.Groups[1].Value : id;
        }

        /// <summary>Posts the page's form with the fields (by control ID) changed, clicking the button (by ID) if one is named.</summary>
        internal static string Click(WebSite site, string path, string html, string button, IDictionary<string, string> fields = null)
        {
            var form = Form(html);
            if (fields != null)
                foreach (KeyValuePair<string, string> f in fields)
                    form[NameOf(html, f.Key)] = f.Value;
            if (button != null)
                form[NameOf(html, button)] = button;
            var body = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, string> f in form)
                body.Append(body.Length > 0 ? "&" : "").Append(System.Net.WebUtility.UrlEncode(f.Key)).Append('=').Append(System.Net.WebUtility.UrlEncode(f.Value));
            var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + path)
            {
                Content = new System.Net.Http.StringContent(body.ToString(), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
            };
            System.Net.Http.HttpResponseMessage response = site.Send(request);
            string page = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, (int)response.StatusCode + " " + path + "\n" + page);
            return page;
        }

        private static object Scalar(string sql, Dictionary<string, object> p)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                var dt = new System.Data.DataTable();
                db.FillTable(sql, null, dt, p);
                return dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
            }
            finally
            {
                db.CloseConnection();
            }
        }

        private static void Execute(string sql, Dictionary<string, object> p)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Assert.True(db.ExecuteNonQuery(sql, false, p), db.ErrMsg);
            }
            finally
            {
                db.CloseConnection();
            }
        }

        [Fact]
        public void OlderEmployeeMasterChangesAndDeletesAnEmployee()
        {
            // The employee is written here: the page's add is refused while no head-count licence is installed
            // (the check stays in force), which the first click shows.
            string empNo = "EM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'EMS OLD TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, AGE) VALUES (@EMP, '202601', 'DEMO', '36')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/EMSDetails.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + empNo + "\"", page);

                    string refused = Click(site, path, page, "btnDetailNew");
                    Assert.Contains("maximum headcount", refused);

                    // Choose the employee in the list, change the name and save.
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "ddlEmployeeName", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    Assert.Contains("value=\"EMS OLD TEST\"", page);
                    string saved = Click(site, path, page, "btnDetailSave", new Dictionary<string, string> { { "txtFullName", "EMS OLD CHANGED" }, { "dtpDateofBirth", "15/06/1980" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("EMS OLD CHANGED", Convert.ToString(Scalar("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                    // a changed birth date gives the period's service record the age in months / 12: (2026*12+1) - (1980*12+6) + 1 = 548
                    Assert.Equal(548 / 12.0, Convert.ToDouble(Scalar("SELECT AGE FROM EMPSERV WHERE EMP_NO = @EMP AND PERIOD = '202601'", p)), 6);

                    // Delete it.
                    string deleted = Click(site, path, saved, "btnDetailDelete");
                    Assert.Contains("Record deleted successfully.", deleted);
                    Assert.Null(Scalar("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO = @EMP", p));
                }
            }
            finally
            {
                Execute("DELETE FROM EMPSERV WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }
        [Fact]
        public void EmployeeMasterAddsAnEmployeeWithHisBankRows()
        {
            // The add stays behind the head-count check: the code's own setting (E_SETUP0 skip_head_count, read at
            // sign-in) lets this test's session past it, and goes again afterwards.
            string empNo = "EA" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'skip_head_count', '1')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSDetails.aspx";
                    string page = Click(site, path, site.Get(path), "btnNew");
                    Click(site, path, page, "btnSave", new Dictionary<string, string>
                    {
                        { "txtEmployeeID", empNo }, { "txtFullName", "EMS ADD TEST" }, { "dtpDateofBirth", "15/01/1990" }, { "dtpHiredDateDetail", "02/01/2026" },
                    });
                }
                Assert.Equal("EMS ADD TEST", Convert.ToString(Scalar("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                // the add's default bank rows: cheque, the default at 100%, and cash
                System.Data.DataTable bank = Read("SELECT BANK_ID, PERCENT_, IS_DEFAULT FROM EMP_BNK WHERE EMP_NO = @EMP ORDER BY TRANSACTIONID", p);
                Assert.Equal(new[] { "CHEQ 100 T", "CASH 0 N" }, bank.Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString().Trim() + " " + Convert.ToDouble(r[1]) + " " + r[2].ToString().Trim()));
            }
            finally
            {
                Execute("DELETE FROM E_SETUP0 WHERE [PARAM] = 'skip_head_count'", p);
                DeleteAdded(p);
            }
        }

        /// <summary>The rows an add writes for the employee @EMP (his audit rows with them).</summary>
        private static void DeleteAdded(Dictionary<string, object> p)
        {
            Execute("DELETE FROM COSTCTR WHERE EMPCODE = @EMP", p);
            foreach (string table in new[] { "EMP_BNK", "EMPSERV", "EMP_CLD", "AUDITMAIN", "EMPLOYEEPAYGROUPDETAILS", "EMPLOYMT", "EMPMISC", "EMP_PROS", "EMPLOYEE" })
                Execute("DELETE FROM " + table + " WHERE EMP_NO = @EMP", p);
        }

        /// <summary>
        /// The employee master's bank tab (N_EMSBank) lists the bank row of the employee shown with its key (TRANSACTIONID):
        /// as MYADMIN, one of the seeded MY00001 and MY00002 (db/87_my_id_start.sql).
        /// </summary>
        [Fact]
        public void BankTabListsTheEmployeesBankRow()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                string page = site.Get("PayrollSetup/N_EMSBank.aspx");
                string emp = Regex.Match(page, "<option selected=\"selected\" value=\"(MY0000[12])\"").Groups[1].Value;
                System.Data.DataRow bank = Read("SELECT BANK_AC_NO, TRANSACTIONID FROM EMP_BNK WHERE EMP_NO = @EMP", new Dictionary<string, object> { { "@EMP", emp } }).Rows[0];
                Assert.Contains("<td>" + bank[0].ToString().Trim() + "</td>", page);
                Assert.Contains("<td>" + bank[1] + "</td>", page);
            }
        }

        [Fact]
        public void TestCopyOfTheEmployeeMasterSavesAChange()
        {
            string empNo = "EN" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'EMS COPY TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/Test_N_EMSDetails.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + empNo + "\"", page);

                    // Choose the employee in the master page's list, change the name and save (the master's save).
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    Assert.Contains("value=\"EMS COPY TEST\"", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtFullName", "EMS COPY CHANGED" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("EMS COPY CHANGED", Convert.ToString(Scalar("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMPSERV WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }
        /// <summary>
        /// Misc tab (N_EMSMisc) of the seeded RPS00001: the Corp ID stored in EMPLOYEE.CORPID is shown in its box on
        /// picking the employee (the tab's load joins his EMPLOYMT row, db/43).
        /// </summary>
        [Fact]
        public void MiscTabShowsTheStoredCorpId()
        {
            var p = new Dictionary<string, object> { { "@EMP", "RPS00001" } };
            object old = Scalar("SELECT CORPID FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            Execute("UPDATE EMPLOYEE SET CORPID = 'SW17' WHERE EMP_NO = @EMP", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSMisc.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", "RPS00001" }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    Assert.Matches("value=\"SW17\" name=\"[^\"]*txtCropID\"", page);
                }
            }
            finally
            {
                p["@OLD"] = old ?? DBNull.Value;
                Execute("UPDATE EMPLOYEE SET CORPID = @OLD WHERE EMP_NO = @EMP", p);
            }
        }

        /// <summary>
        /// The home page's Employee icon (IconMenu/IconMenu_Employee) links the employee page that ADMIN's rights allow
        /// (GetEMS_UrlByAccessRight), and that link opens the employee master.
        /// </summary>
        [Fact]
        public void EmployeeIconLeadsToAnEmployeePage()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string href = Regex.Match(site.Get("IconMenu/IconMenu_Employee.aspx"), "<a href=\"/ePayroll/([^\"]+)\">Employee Master</a>").Groups[1].Value;
                Assert.StartsWith("PayrollSetup/N_EMS", href);
                Assert.Contains("ddlEmployeeID", site.Get(href));
            }
        }

        /// <summary>
        /// Leave Benefit tab (N_EMSLeaveBenefit): the tab opens on Leave, and its New then Save stores a leave record (LEV_BEF_SCHEME
        /// type L) with the seeded leave scheme chosen.
        /// </summary>
        [Fact]
        public void LeaveBenefitTabSavesALeaveRecord()
        {
            string empNo = "LB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'LEAVE RECORD TEST', '1990-01-15', 'M', 'SING', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSLeaveBenefit.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    page = Click(site, path, page, "btnNew");
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "ddlLeaveScheme", "STDLV" }, { "dtpAnnualLeaveEffective", "01/02/2020" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("STDLV", Convert.ToString(Scalar("SELECT LEAVE_SCHEME FROM LEV_BEF_SCHEME WHERE EMP_NO = @EMP AND TYPE = 'L'", p)).Trim());
                    Assert.Null(Scalar("SELECT ID FROM LEV_BEF_SCHEME WHERE EMP_NO = @EMP AND TYPE = 'B'", p));
                }
            }
            finally
            {
                Execute("DELETE FROM LEV_BEF_SCHEME WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYMT WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPMISC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        /// <summary>
        /// Calendar tab (N_EMSCalendar): changing the employee's pay group from STD to 5.0DAYS and saving moves him to that
        /// pay group.
        /// </summary>
        [Fact]
        public void CalendarTabMovesAnEmployeeToAnotherPayGroup()
        {
            string empNo = "CP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'PAY GROUP MOVE TEST', '1990-01-15', 'M', 'SING', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, PAY_GROUP) VALUES (@EMP, 'NEW', '2020-02-01', '2020-02-01', 0, 3000, 'STD')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSCalendar.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "ddlEmpPayGroup", "5.0DAYS" }, { "is_change_pg", "T" } });
                    Assert.Contains("Calendar setting changed successful.", saved);
                    Assert.Equal("5.0DAYS", Convert.ToString(Scalar("SELECT PAY_GROUP FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                foreach (string table in new[] { "EMP_CLD", "EMPLOYEEPAYGROUPDETAILS", "EMP_PROS" })
                    Execute("DELETE FROM " + table + " WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void OlderEmployeeMasterChangesTheEmployeeNumber()
        {
            // The change of number (SearchAReplaceLoopTable) renumbers the employee's rows in every table with EMP_NO.
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string empNo = "EC" + suffix, newNo = "ED" + suffix;
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@NEW", newNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'EMS NUMBER TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES (@EMP, '202001', 'AC')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/EMSDetails.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + empNo + "\"", page);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "ddlEmployeeName", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    Assert.Contains("value=\"EMS NUMBER TEST\"", page);
                    string changed = Click(site, path, page, "btnChangeOk", new Dictionary<string, string> { { "txtNewEmployeeNo", newNo } });
                    Assert.Contains("Employee ID Successfully Changed.", changed);
                    Assert.Equal("EMS NUMBER TEST", Convert.ToString(Scalar("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @NEW", p)).Trim());
                    Assert.Equal("AC", Convert.ToString(Scalar("SELECT EMP_STATUS FROM EMPSERV WHERE EMP_NO = @NEW", p)).Trim());
                    Assert.Null(Scalar("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO = @EMP", p));
                }
            }
            finally
            {
                foreach (string no in new[] { "@EMP", "@NEW" })
                {
                    Execute("DELETE FROM EMPSERV WHERE EMP_NO = " + no, p);
                    Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = " + no, p);
                }
            }
        }
    }
}
