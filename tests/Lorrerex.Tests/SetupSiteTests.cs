using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The setup and employee master pages over HTTP on the started program (host/start.sh), signed in as
    /// ADMIN: each job's main action posted from its page, as a browser posts it.
    /// </summary>
    public class SetupSiteTests
    {

        /// <summary>The fields a browser posts with the page's form as it stands (inputs, checked boxes, selected options).</summary>
        internal static Dictionary<string, string> Form(string html)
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
                MatchCollection options = Regex.Matches(m.Groups[2].Value, "<option\\b([^>]*)value=\"([^\"]*)\"");
                foreach (Match o in options)
                    if (o.Groups[1].Value.Contains("selected") || !form.ContainsKey(m.Groups[1].Value))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(o.Groups[2].Value);
            }
            foreach (Match m in Regex.Matches(html, "(?s)<textarea\\b[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>"))
                form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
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
            // Encoded here: the pages' view state can be longer than FormUrlEncodedContent takes under Mono.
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

        /// <summary>Opens the page with the profile DEFAULT chosen in its profile list (other tests add profiles).</summary>
        private static string DefaultProfile(WebSite site, string path)
        {
            string page = site.Get(path);
            return Click(site, path, page, null, new Dictionary<string, string> { { "ddlProfileCode", "DEFAULT" }, { "__EVENTTARGET", NameOf(page, "ddlProfileCode") } });
        }

        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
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
        public void EmployeeMasterChangesAndDeletesAnEmployee()
        {
            // The employee is written here: adding one from the page is refused while no head-count licence is
            // installed (the check stays in force). The page's save reads the NRIC in its S1234567D form.
            string empNo = Unique("T");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'SETUP TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSDetails.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + empNo + "\"", page);

                    // Choose the employee in the master page's list, change the name and save.
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("value=\"SETUP TEST\"", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtFullName", "SETUP TEST CHANGED" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("SETUP TEST CHANGED", Convert.ToString(Scalar("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());

                    // Delete it (the master page's confirmed delete).
                    string deleted = Click(site, path, saved, "btnConfirmSubmit");
                    Assert.Contains("deleted successfully", deleted);
                    Assert.Null(Scalar("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO = @EMP", p));
                }
            }
            finally
            {
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void EDocumentUploadsAFileOfTheEmployee()
        {
            string empNo = Unique("D");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@EMP, 'DOCUMENT TEST', @EMP, '2020-02-01', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "EDocument/N_eDocument.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + empNo + "\"", page);

                    // The upload posts the form as a browser does with a file chosen (multipart).
                    var form = Form(page);
                    form[NameOf(page, "ddlEmployeeID")] = empNo;
                    form[NameOf(page, "btnUpdate")] = "btnUpdate";
                    var content = new System.Net.Http.MultipartFormDataContent();
                    foreach (KeyValuePair<string, string> f in form)
                        content.Add(new System.Net.Http.StringContent(f.Value), f.Key);
                    content.Add(new System.Net.Http.ByteArrayContent(System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj<<>>endobj\ntrailer<<>>\n%%EOF\n")), "fileUpload", "payslip_note.pdf");
                    var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + path) { Content = content };
                    string uploaded = site.Send(request).Content.ReadAsStringAsync().Result;

                    Assert.Contains("Upload successful.", uploaded);
                    Assert.Contains("payslip_note", uploaded);
                    Assert.Equal(".pdf", Convert.ToString(Scalar("SELECT FILEEXTENSION FROM EDOCUMENT WHERE EMP_NO = @EMP AND FILENAME = 'payslip_note'", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EDOCUMENT WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void AllowanceCodeSetupAddsACode()
        {
            string code = Unique("Z").Substring(0, 6);
            var p = new Dictionary<string, object> { { "@CODE", code } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollCodeSetup/AllowDeducCodeSetup.aspx";
                    string page = Click(site, path, site.Get(path), "btnAddNew");
                    string saved = Click(site, path, page, "btnSaveAndViewList", new Dictionary<string, string> { { "txtAllowDeducCode", code }, { "txtAllowDeducDescription", "SETUP ALLOWANCE" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("SETUP ALLOWANCE", Convert.ToString(Scalar("SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = @CODE", p)).Trim());
                    Assert.Equal("SETUP ALLOWANCE", Convert.ToString(Scalar("SELECT DESCRIPTION FROM FORMULACODE WHERE CODE = @CODE", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @CODE", p);
                Execute("DELETE FROM FORMULACODE WHERE CODE = @CODE", p);
                Execute("DELETE FROM REPORTCODE_M WHERE PAYCODE = @CODE", p);
            }
        }

        [Fact]
        public void RestDayCeilingSavesTheProfilesCeiling()
        {
            string max = new Random().Next(2000, 9000).ToString();
            // The profile DEFAULT's settings the page saves, put back as they were afterwards.
            System.Data.DataTable kept = Read("SELECT * FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_RDCeiling.aspx";
                    string saved = Click(site, path, DefaultProfile(site, path), "btnRestDayCeiling", new Dictionary<string, string> { { "txtRDCellingMin", "10" }, { "txtRDCellingMax", max } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal(decimal.Parse(max), Convert.ToDecimal(Scalar("SELECT RD_CEILING_MAX FROM PAYPARA1 WHERE PROFILECODE = @P", new Dictionary<string, object> { { "@P", "DEFAULT" } })));
                }
            }
            finally
            {
                var restore = new Dictionary<string, object>();
                foreach (System.Data.DataColumn c in kept.Columns)
                    restore["@" + c.ColumnName] = kept.Rows[0][c];
                Run(restore, "UPDATE PAYPARA1 SET " + string.Join(", ", new List<string>(restore.Keys).ConvertAll(k => "[" + k.Substring(1) + "] = " + k)) + " WHERE PROFILECODE = 'DEFAULT'");
            }
        }

        [Fact]
        public void SystemSettingSavesThePayslipMessage()
        {
            string message = Unique("MSG");
            // The profile DEFAULT's settings the page saves, put back as they were afterwards.
            System.Data.DataTable kept = Read("SELECT * FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_SystemSetting.aspx";
                    string page = DefaultProfile(site, path);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtPaySlipMessage2", message }, { "txtRetentionPeriod", "" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Contains(message, DefaultProfile(site, path));
                    Assert.Equal(message, Convert.ToString(Scalar("SELECT PAY_MESSAGE2 FROM PAYPARA1 WHERE PROFILECODE = @P", new Dictionary<string, object> { { "@P", "DEFAULT" } })));
                }
            }
            finally
            {
                var restore = new Dictionary<string, object>();
                foreach (System.Data.DataColumn c in kept.Columns)
                    restore["@" + c.ColumnName] = kept.Rows[0][c];
                Run(restore, "UPDATE PAYPARA1 SET " + string.Join(", ", new List<string>(restore.Keys).ConvertAll(k => "[" + k.Substring(1) + "] = " + k)) + " WHERE PROFILECODE = 'DEFAULT'");
            }
        }
        [Fact]
        public void MenuSetupSavesTheRolesRights()
        {
            // A role of its own, in the DEFAULT profile the page lists roles of.
            string role = Unique("MR");
            var p = new Dictionary<string, object> { { "@G", role } };
            Execute("INSERT INTO GROUP_PROFILE_MASTER (GROUP_ID, [DESCRIPTION]) VALUES (@G, 'MENU TEST')", p);
            Execute("INSERT INTO GROUP_PROFILE (GROUP_ID, PROFILE_ID) VALUES (@G, 'DEFAULT')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "UserProfileSetup/N_MenuSetup.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlGroup", role }, { "__EVENTTARGET", NameOf(page, "ddlGroup") } });

                    // Tick View on the grid's first two rows (the user setup section's pages) and save.
                    MatchCollection views = Regex.Matches(page, "name=\"([^\"]*\\$chkGridView)\"");
                    Assert.True(views.Count > 2, page);
                    var form = new Dictionary<string, string> { { views[0].Groups[1].Value, "on" }, { views[1].Groups[1].Value, "on" } };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("T", Convert.ToString(Scalar("SELECT ALLOW_VIEW FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @G AND NODE_ID = 100012", p)).Trim());
                    Assert.Equal("F", Convert.ToString(Scalar("SELECT ALLOW_ADD FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @G AND NODE_ID = 100012", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @G", p);
                Execute("DELETE FROM GROUP_PROFILE WHERE GROUP_ID = @G", p);
                Execute("DELETE FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = @G", p);
            }
        }
        [Fact]
        public void EmployeeMiscTabSavesTheVoluntaryFund()
        {
            string empNo = Unique("M");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'MISC TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSMisc.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtVoluntaryFund", "VOLUNTARY " + empNo } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("VOLUNTARY " + empNo, Convert.ToString(Scalar("SELECT VOLNTRY_DESC FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMPMISC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void EmployeeFreeFieldTabSavesAFreeFieldValue()
        {
            // The employee and its misc record are written here (adding an employee from the page is refused
            // while no head-count licence is installed); the tab's captions come from db/40_setup.sql's FREEFIELD rows.
            string empNo = Unique("F");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'FREE FIELD TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            Execute("INSERT INTO EMPMISC (EMP_NO) VALUES (@EMP)", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSFreeField.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtFFDescValue1", "FREE " + empNo } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("FREE " + empNo, Convert.ToString(Scalar("SELECT CHAR1 FROM EMPMISC WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMPMISC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void EmployeeBankTabAddsABankRecord()
        {
            // The employee and the bank master row the tab checks the bank ID and branch against are written here.
            string empNo = Unique("K");
            string bankId = Unique("");
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@BANK", bankId } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'BANK TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            Execute("INSERT INTO BANKMASTER (BANK_ID, BANK_BRANCH, BANKNAME) VALUES (@BANK, '001', 'EMS BANK TEST')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSBank.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    page = Click(site, path, page, "btnNew");
                    string saved = Click(site, path, page, "btnAddNewRecord", new Dictionary<string, string> { { "txtBank", bankId }, { "txtBranch", "001" }, { "txtAccount", "998877" } });
                    Assert.Equal("998877", Convert.ToString(Scalar("SELECT BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = @EMP AND BANK_ID = @BANK", p)).Trim());
                    Assert.Contains("998877", saved);
                    // The tab reopened and its grid saved with the row made default: the row has no reference number, and the
                    // grid's empty cell (&nbsp;) is not stored as the employee's one.
                    page = Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("Record saved successfully.", Click(site, path, page, "btnSave", new Dictionary<string, string> { { "chkGvIsDefault", "on" } }));
                    Assert.Equal("", Convert.ToString(Scalar("SELECT REFERENCE_NO FROM EMPLOYEE WHERE EMP_NO = @EMP", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM EMP_BNK WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM BANKMASTER WHERE BANK_ID = @BANK", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void EmployerBankSetupAddsTheCompanysBankAccount()
        {
            string code = Unique("B");
            var p = new Dictionary<string, object> { { "@CODE", code } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_CompanyEmployerBankSetup.aspx";
                    string page = Click(site, path, site.Get(path), "btnNew");

                    // The new row is the grid's last one.
                    MatchCollection rows = Regex.Matches(page, "name=\"([^\"]*\\$)txtEmployerBankCode\"");
                    Assert.True(rows.Count > 0, page);
                    string row = rows[rows.Count - 1].Groups[1].Value;
                    var form = new Dictionary<string, string>
                    {
                        { row + "txtEmployerBankCode", code }, { row + "txtBankID", "7171" }, { row + "txtBankBranch", "001" },
                        { row + "txtAccountNo", "1234567890" }, { row + "txtBankName", "SETUP BANK" },
                    };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Contains("value=\"" + code + "\"", saved);
                    Assert.Equal("1234567890", Convert.ToString(Scalar("SELECT ACCOUNT_NO FROM COMPANY_EMPLOYER_BANK WHERE ER_BANK_CODE = @CODE AND COMPANYCODE = 'DEMO'", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM COMPANY_EMPLOYER_BANK WHERE ER_BANK_CODE = @CODE", p);
            }
        }
        [Fact]
        public void PasswordSettingSavesTheProfilesReuseCycle()
        {
            // A profile of its own: the password policy of DEFAULT is the one every sign-in reads.
            string profile = Unique("PW");
            var p = new Dictionary<string, object> { { "@P", profile } };
            Execute("INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD) VALUES (@P, '6', 'F')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    // The global setting tabs share the chosen profile (session "profileCode"), and this page
                    // opens on it: the profile is chosen on the prorate tab, whose list keeps a choice.
                    const string prorate = "CompanySetup/N_ProrateAllowanceSetup.aspx";
                    string tab = site.Get(prorate);
                    Click(site, prorate, tab, null, new Dictionary<string, string> { { "ddlProfileCode", profile }, { "__EVENTTARGET", NameOf(tab, "ddlProfileCode") } });
                    const string path = "CompanySetup/N_PwdSetting.aspx";
                    string page = site.Get(path);
                    Assert.Contains("<option selected=\"selected\" value=\"" + profile + "\"", page);
                    // Ticking the re-use check box posts back and opens its field.
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "chkIsReUsePwCycle", "on" }, { "__EVENTTARGET", NameOf(page, "chkIsReUsePwCycle") } });
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtReUsePwdCycle", "5" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("5", Convert.ToString(Scalar("SELECT REUSE_PW_CYCLE FROM PAYPARA1 WHERE PROFILECODE = @P", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            }
        }
        [Fact]
        public void OTCeilingSavesTheProfilesCeiling()
        {
            string profile = Unique("OT");
            var p = new Dictionary<string, object> { { "@P", profile } };
            Execute("INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD) VALUES (@P, '6', 'F')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_OTCeiling.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlProfileCode", profile }, { "__EVENTTARGET", NameOf(page, "ddlProfileCode") } });
                    string saved = Click(site, path, page, "btnOTCeiling", new Dictionary<string, string> { { "txtOTCellingMin", "12" }, { "txtOTCellingMax", "4321" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal(4321m, Convert.ToDecimal(Scalar("SELECT OT_CEILING_MAX FROM PAYPARA1 WHERE PROFILECODE = @P", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            }
        }
        [Fact]
        public void ProrateSetupSavesTheProfilesFixedNoPayLeave()
        {
            string profile = Unique("PR");
            var p = new Dictionary<string, object> { { "@P", profile } };
            Execute("INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD, IS_FIX_NPL) VALUES (@P, '6', 'F', 'F')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_ProrateAllowanceSetup.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlProfileCode", profile }, { "__EVENTTARGET", NameOf(page, "ddlProfileCode") } });
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "chkNPLAbsent", "on" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("T", Convert.ToString(Scalar("SELECT IS_FIX_NPL FROM PAYPARA1 WHERE PROFILECODE = @P", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            }
        }
        [Fact]
        public void MasterUserSetupAddsAUser()
        {
            string user = Unique("U");
            var p = new Dictionary<string, object> { { "@U", user } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MasterUserProfileSetup/MasterUserSetup.aspx";
                    string page = Click(site, path, site.Get(path), "btnNew");
                    var form = new Dictionary<string, string>
                    {
                        { "txtUserId", user }, { "txtUserName", "MASTER USER TEST" }, { "txtPassword", "Abc#12345" }, { "txtConfirmPassword", "Abc#12345" },
                        { "txtExpiryDate", "31/12/2030" }, { "txtRenewCount", "90" }, { "ddlGroup", "ADMIN" },
                    };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("MASTER USER TEST", Convert.ToString(Scalar("SELECT USER_NAME FROM USER_PROFILE WHERE USERID = @U", p)).Trim());
                    Assert.Equal("ADMIN", Convert.ToString(Scalar("SELECT GROUP_ID FROM GROUP_USER_PROFILE WHERE USERID = @U AND PROFILE_ID = 'DEFAULT'", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @U", p);
                Execute("DELETE FROM GROUP_USER_PROFILE WHERE USERID = @U", p);
                Execute("DELETE FROM USER_PROFILE WHERE USERID = @U", p);
            }
        }
        [Fact]
        public void UserAccessTransferChangesTheUsersSupervisor()
        {
            // Two users one level below ADMIN (parent 0, level 1), the ones ADMIN's transfer page lists.
            string user = Unique("TA"), supervisor = Unique("TB");
            var p = new Dictionary<string, object> { { "@A", user }, { "@B", supervisor } };
            foreach (string u in new[] { "@A", "@B" })
            {
                Execute("INSERT INTO USER_PROFILE (USERID, USER_NAME, ISLOCK) VALUES (" + u + ", 'TRANSFER TEST', 'F')", p);
                Execute("INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, PARENT_ID, HIERARCHY) VALUES (" + u + ", 'DEFAULT', 'ADMIN', '1', 0, 1)", p);
            }
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "UserProfileSetup/N_UserAccessTransfer.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlFromUser", user }, { "__EVENTTARGET", NameOf(page, "ddlFromUser") } });
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlSupervisor", supervisor }, { "__EVENTTARGET", NameOf(page, "ddlSupervisor") } });
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "rdoChangeType", "C" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal(supervisor, Convert.ToString(Scalar("SELECT SUPERVISOR FROM USER_PROFILE WHERE USERID = @A", p)).Trim());
                    Assert.Equal(2, Convert.ToInt32(Scalar("SELECT HIERARCHY FROM GROUP_USER_PROFILE WHERE USERID = @A", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM USER_ACCESS_PROFILE WHERE USERID IN (@A, @B)", p);
                Execute("DELETE FROM GROUP_USER_PROFILE WHERE USERID IN (@A, @B)", p);
                Execute("DELETE FROM USER_PROFILE WHERE USERID IN (@A, @B)", p);
            }
        }
        [Fact]
        public void RoleMappingChangesTheUsersRole()
        {
            string user = Unique("RM"), role = Unique("RG");
            var p = new Dictionary<string, object> { { "@U", user }, { "@G", role } };
            Execute("INSERT INTO USER_PROFILE (USERID, USER_NAME, ISLOCK) VALUES (@U, 'ROLE MAPPING TEST', 'F')", p);
            Execute("INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, PARENT_ID, HIERARCHY) VALUES (@U, 'DEFAULT', 'ADMIN', '1', 0, 1)", p);
            Execute("INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO) VALUES (@U, 'DEFAULT', '')", p);
            Execute("INSERT INTO GROUP_PROFILE_MASTER (GROUP_ID, [DESCRIPTION]) VALUES (@G, 'ROLE MAPPING TEST')", p);
            Execute("INSERT INTO GROUP_PROFILE (GROUP_ID, PROFILE_ID) VALUES (@G, 'DEFAULT')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "UserProfileSetup/UserProfileSetup3.aspx";
                    string page = site.Get(path);
                    // The user's row: its role box follows the user id cell.
                    Match row = Regex.Match(page, "(?s)<td>" + user + "</td>.*?name=\"([^\"]*\\$txtGroupID)\"");
                    Assert.True(row.Success, page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { row.Groups[1].Value, role } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal(role, Convert.ToString(Scalar("SELECT GROUP_ID FROM GROUP_USER_PROFILE WHERE USERID = @U", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @U", p);
                Execute("DELETE FROM GROUP_USER_PROFILE WHERE USERID = @U", p);
                Execute("DELETE FROM USER_PROFILE WHERE USERID = @U", p);
                Execute("DELETE FROM GROUP_PROFILE WHERE GROUP_ID = @G", p);
                Execute("DELETE FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = @G", p);
            }
        }
        [Fact]
        public void EmployeeAddressTabSavesTheResidentialAddress()
        {
            string empNo = Unique("A");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'ADDRESS TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSAddress.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    // The residential address as free lines (unformatted, U) rather than block and street.
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "rdoLocalAddress", "U" }, { "__EVENTTARGET", NameOf(page, "rdoLocalAddress") } });
                    var form = new Dictionary<string, string> { { "ddlAddressSelector", "1" }, { "rdoLocalAddress", "U" }, { "txtOtherAddress1", "18 SETUP STREET" }, { "txtOtherPostalCode", "654321" } };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Contains("18 SETUP STREET", saved);
                    Assert.Equal("654321", Convert.ToString(Scalar("SELECT POSTAL FROM ADDRESSES WHERE EMP_NO = @EMP AND ADDRESS1 = '18 SETUP STREET'", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM ADDRESSES WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }
        [Fact]
        public void EmployeeAddressTabSavesAChangedStreetAndKeepsTheEmployeesEmail()
        {
            // An employee with his e-mail and a stored home address (type 1, block and street), as the seed's RPS00001.
            string empNo = Unique("A");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, EMAIL_AC_NO, POSTAL_CODE) " +
                "VALUES (@EMP, 'ADDRESS CHANGE TEST', '1990-01-15', 'M', 'SING', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'change@demo.example', '654321')", p);
            Execute("INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY, EMAIL) VALUES (@EMP, '1', 'T', '21', 'EXAMPLE CRESCENT', '654321', 'SINGAPORE', 'change@demo.example')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSAddress.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("value=\"EXAMPLE CRESCENT\"", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtSgStreetName", "CHANGED CRESCENT" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("CHANGED CRESCENT", Convert.ToString(Scalar("SELECT STREETNAME FROM ADDRESSES WHERE EMP_NO = @EMP AND ADDRESSTYPE = '1'", p)).Trim());
                    Assert.Equal("change@demo.example", Convert.ToString(Scalar("SELECT EMAIL_AC_NO FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                    Assert.Equal("654321", Convert.ToString(Scalar("SELECT POSTAL_CODE FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM AUDITMAIN WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM ADDRESSES WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }
        [Fact]
        public void EmployeeEmploymentTabAddsAnEmploymentRecord()
        {
            string empNo = Unique("E"), status = Unique("S").Substring(0, 6);
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@S", status } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'EMPLOYMENT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            // An employment status code of its own (CODE category ESS, active), which the tab lists.
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@S, 'EMPLOYMENT TEST STATUS', 'ESS', 'T')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSEmployment.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    page = Click(site, path, page, "btnNew");
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "ddlEmploymentStatus", status }, { "dtpEffectiveDate", "01/02/2026" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal(status, Convert.ToString(Scalar("SELECT EMPLOYMENT_STATUS FROM EMPLOYMT WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMPLOYMT WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM CODE WHERE CODE = @S AND CATEGORY = 'ESS'", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }
        [Fact]
        public void EmployeeLeaveBenefitTabSavesTheBenefitScheme()
        {
            string empNo = Unique("L");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'LEAVE BENEFIT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSLeaveBenefit.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    // With Benefit chosen in the tab's Leave/Benefit list, its save writes the employee's first benefit record.
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "rdoListLeaveBenefit", "B" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM LEV_BEF_SCHEME WHERE EMP_NO = @EMP AND TYPE = 'B'", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM LEV_BEF_SCHEME WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void CompanyMiscParameterSavesTheProfilesHoursAndRestDayFactor()
        {
            // A profile of its own with one Singapore rest-day row, which the page's rest-day grid lists and saves.
            string profile = Unique("MP");
            var p = new Dictionary<string, object> { { "@P", profile } };
            Execute("INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD) VALUES (@P, '6', 'F')", p);
            Execute("INSERT INTO PPARA_RD (PROFILECODE, RD_STATUS, RESTDAY_TYPE, RESTDAY_DESC, RD_DESC, RESTDAY_FUND, RESTDAY_TAX, FACTOR, RESTDAY_SALARY_TYPE, RESTDAY_RATE_TYPE) " +
                "VALUES (@P, 1, 'R', 'REST DAY', 'REST DAY', 'O', 'Y', 1.5, 'B', 'C')", p);
            // The save writes the grid's rows by ID, which on a fresh database the new row shares with DEFAULT's: put back as read.
            System.Data.DataTable restDay = Read("SELECT * FROM PPARA_RD WHERE PROFILECODE = 'DEFAULT'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_CompanyMiscParameter.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlProfileCode", profile }, { "__EVENTTARGET", NameOf(page, "ddlProfileCode") } });
                    Match factor = Regex.Match(page, "name=\"([^\"]*gvRestDayNew[^\"]*\\$txtFactor)\"");
                    Assert.True(factor.Success, page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtHoursWorkPerYr", "2290" }, { factor.Groups[1].Value, "2" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("2290", Convert.ToString(Scalar("SELECT HRS_WRK_PERYR FROM PAYPARA1 WHERE PROFILECODE = @P", p)).Trim());
                    Assert.Equal(2d, Convert.ToDouble(Scalar("SELECT FACTOR FROM PPARA_RD WHERE PROFILECODE = @P", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM PPARA_RD WHERE PROFILECODE = @P", p);
                Execute("DELETE FROM PAYPARA1 WHERE PROFILECODE = @P", p);
                foreach (System.Data.DataRow row in restDay.Rows)
                {
                    var restore = new Dictionary<string, object>();
                    foreach (System.Data.DataColumn c in restDay.Columns)
                        restore["@" + c.ColumnName] = row[c];
                    restore.Remove("@ID");
                    Run(restore, "UPDATE PPARA_RD SET " + string.Join(", ", new List<string>(restore.Keys).ConvertAll(k => "[" + k.Substring(1) + "] = " + k)) + " WHERE PROFILECODE = 'DEFAULT' AND ID = " + row["ID"]);
                }
            }
        }

        [Fact]
        public void StatutoryRequirementSavesTheIncomeTaxNumber()
        {
            // The employee, with its CPF class (the save refuses a blank one) and misc record (the tab's load joins EMPMISC).
            string empNo = Unique("R");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, FUND_LEVY) " +
                "VALUES (@EMP, 'STATUTORY TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'CLASS1')", p);
            Execute("INSERT INTO EMPMISC (EMP_NO) VALUES (@EMP)", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_PayrollStatutoryReq.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("value=\"CLASS1\"", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtSRIncomeTaxFinNo", "FIN" + empNo } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("FIN" + empNo, Convert.ToString(Scalar("SELECT INCOME_TAX_AC_NO FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMPMISC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void PayItemAllowanceAddsTheEmployeesAllowance()
        {
            // The employee, in a category of its own (the pay item grid lists an employee's allowances with its category).
            string empNo = Unique("W"), category = Unique("C").Substring(0, 6);
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@CAT", category } };
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@CAT, 'PAY ITEM TEST', 'CAT', 'T')", p);
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, CATEGORY_CODE) " +
                "VALUES (@EMP, 'PAY ITEM TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', @CAT)", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_PayRollAllowDeduc.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    page = Click(site, path, page, "btnNew");
                    var form = new Dictionary<string, string>
                    {
                        { "txtEmpAlloCode", "BASIC" }, { "txtAlloEmpAmount", "150" }, { "txtRecurring", "1" },
                        { "dtpAlloEffDate", "01/01/2026" }, { "dtpAlloPaymentDate", "01/01/2026" },
                    };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Matches("BASIC</td><td>Basic Salary</td>", saved);
                    Assert.Equal(150d, Convert.ToDouble(Scalar("SELECT AMT FROM EMP_ALW WHERE EMP_NO = @EMP AND ALLOW_CODE = 'BASIC'", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM EMP_ALW WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM CODE WHERE CODE = @CAT AND CATEGORY = 'CAT'", p);
            }
        }

        [Fact]
        public void EmployeeCalendarTabChangesThePayGroup()
        {
            // The employee in the standard pay group STD, and a pay group of its own for the year to move to.
            string empNo = Unique("G"), group = Unique("PG").Substring(0, 6);
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@PG", group } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'CALENDAR TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO PAYGROUPMASTER (PAYGROUP, [YEAR], STARTDATE, ENDDATE, DAYWORKPERWEEK, HOURWORKPERYEAR, ALTERNATEWEEKSAME, ADVANCEDSETTING, WEEKSETTING, WORKINGHOURS, TOTALWEEK, TOTALDAY, PAYGROUPDESC) " +
                "VALUES (@PG, 2026, '2026-01-01', '2026-12-31', 5, 2288, 'T', 'F', '1', '8', 1, 7, 'CALENDAR TEST')", p);
            Execute("INSERT INTO PAYGROUPDETAILS (PAYGROUP, [YEAR], WEEKNUMBER, DAY1, DAY2, DAY3, DAY4, DAY5, DAY6, DAY7) VALUES (@PG, 2026, 1, 'F', 'F', 'F', 'F', 'F', 'O', 'O')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    // The employee is chosen on the misc tab; the calendar tab opens on the tabs' chosen employee.
                    const string misc = "PayrollSetup/N_EMSMisc.aspx";
                    string tab = site.Get(misc);
                    Click(site, misc, tab, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    const string path = "PayrollSetup/N_EMSCalendar.aspx";
                    string page = site.Get(path);
                    Assert.Contains("<option selected=\"selected\" value=\"STD\">", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "ddlEmpPayGroup", group }, { "is_change_pg", "T" } });
                    Assert.Contains("Calendar setting changed successful.", saved);
                    Assert.Equal(group, Convert.ToString(Scalar("SELECT PAY_GROUP FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMP_CLD WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPMISC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM PAYGROUPDETAILS WHERE PAYGROUP = @PG", p);
                Execute("DELETE FROM PAYGROUPMASTER WHERE PAYGROUP = @PG", p);
            }
        }

        [Fact]
        public void ThriftAndLoanSavesTheEmployeesLoan()
        {
            string empNo = Unique("L");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'THRIFT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_ThriftAndLoan.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    var form = new Dictionary<string, string>
                    {
                        { "ddlDeductionCode", "BASIC" }, { "txtLoanAmount", "1000" }, { "txtInterestAmount", "50" },
                        { "txtDepositeAmount", "0" }, { "txtSubscriptionAmount", "20" }, { "txtTotalAmount", "1070" },
                    };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Contains("value=\"1,000.00\"", saved);
                    Assert.Equal(1000m, Convert.ToDecimal(Scalar("SELECT LOAN FROM THRIFTLOAN WHERE EMP_NO = @EMP AND CODE = 'BASIC'", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM THRIFTLOAN WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void StopPaymentSavesTheEmployeesExclusion()
        {
            string empNo = Unique("S");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'STOP PAY TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_StopPayment.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    // Dates that read the same day-first or month-first.
                    var form = new Dictionary<string, string> { { "ddlStopPayment", "E" }, { "dtpStopPayEffDate", "01/01/2026" }, { "dtpStopPayEndDate", "12/12/2026" } };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("E", Convert.ToString(Scalar("SELECT STOP_IND FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                    Assert.Equal(new DateTime(2026, 12, 12), Convert.ToDateTime(Scalar("SELECT STOP_ENDDATE FROM EMPLOYEE WHERE EMP_NO = @EMP", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void EPayrollTabShowsTheCareerSalaryAndSavesThePayslipMessage()
        {
            // The employee in the standard pay group STD, with a salary change of his career before the login period.
            string empNo = Unique("E");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'EPAYROLL TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO EMP_PROS (CAREERID, EMP_NO, PAY_EFFECTIVE_DATE, OLD_SALARY, INCREMENT_AMT, NEW_SALARY) VALUES (1, @EMP, '2025-06-01', 2800, 200, 3000)", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_E_Payroll.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("value=\"2,800.00\" name=\"" + NameOf(page, "txtBasicSalary") + "\"", page);
                    Assert.Contains("value=\"3,000.00\" name=\"" + NameOf(page, "txtNewSalary") + "\"", page);

                    var form = new Dictionary<string, string>
                    {
                        { "txtPayslipMsg1", "EPAYROLL MESSAGE" }, { "txtRemark1", "EPAYROLL REMARK" }, { "txtHrWorkYr", "2288" }, { "txtDayWorkWk", "5" },
                    };
                    string saved = Click(site, path, page, "btnSave", form);
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("EPAYROLL MESSAGE", Convert.ToString(Scalar("SELECT MESSAGE1 FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                    Assert.Equal("EPAYROLL REMARK", Convert.ToString(Scalar("SELECT REMARK1 FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMP_PROS WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void TimesDocumentPublishesTheEmployeesUploadedDocument()
        {
            string empNo = Unique("M");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@EMP, 'TIMES DOCUMENT TEST', @EMP, '2020-02-01', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "EDocument/N_TimesDocument.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + empNo + "\"", page);

                    // The upload posts the form as a browser does with a file chosen (multipart).
                    var form = Form(page);
                    form[NameOf(page, "ddlEmployeeID")] = empNo;
                    form[NameOf(page, "btnUpdate")] = "btnUpdate";
                    var content = new System.Net.Http.MultipartFormDataContent();
                    foreach (KeyValuePair<string, string> f in form)
                        content.Add(new System.Net.Http.StringContent(f.Value), f.Key);
                    content.Add(new System.Net.Http.ByteArrayContent(System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj<<>>endobj\ntrailer<<>>\n%%EOF\n")), "fuLoadData", "times_note.pdf");
                    var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + path) { Content = content };
                    string uploaded = site.Send(request).Content.ReadAsStringAsync().Result;
                    Assert.Contains("Upload successful.", uploaded);
                    Assert.Contains("times_note", uploaded);

                    // Publishing the document to Times (its row's box ticked, then save) zips it and files it in CFG_DOC.
                    string saved = Click(site, path, uploaded, "btnSave", new Dictionary<string, string> { { "chkIsPublishToTimes", "on" } });
                    Assert.Contains("Save successful.", saved);
                    Assert.Matches("chkIsPublishToTimes\" checked=\"checked\"", saved);
                    Assert.StartsWith("DOC_" + empNo + "_", Convert.ToString(Scalar("SELECT [FILE] FROM CFG_DOC WHERE EMP_NO = @EMP", p)).Trim());
                    Assert.Equal(Convert.ToString(Scalar("SELECT ID FROM CFG_DOC WHERE EMP_NO = @EMP", p)),
                        Convert.ToString(Scalar("SELECT FK_CFG_DOC FROM EDOCUMENT WHERE EMP_NO = @EMP AND FILENAME = 'times_note'", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM CFG_DOC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EDOCUMENT WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
                // The published zip, written beside the site's uploads.
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (dir != null && !System.IO.Directory.Exists(System.IO.Path.Combine(dir, "019_LorrerexeSolutionePayroll")))
                    dir = System.IO.Path.GetDirectoryName(dir);
                string uploads = dir == null ? null : System.IO.Path.Combine(dir, "019_LorrerexeSolutionePayroll", "src", "Document", "Upload", "DEMO", "Emp");
                if (uploads != null && System.IO.Directory.Exists(uploads))
                    foreach (string zip in System.IO.Directory.GetFiles(uploads, "DOC_" + empNo + "_*.zip"))
                        System.IO.File.Delete(zip);
            }
        }

        [Fact]
        public void HeadCountReportCountsTheDepartmentsNewHire()
        {
            // A department of its own, with an employee hired into it in the login period.
            string empNo = Unique("H"), dept = Unique("D").Substring(0, 6);
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@DEP", dept } };
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@DEP, 'HEAD COUNT TEST', 'DEP', 1)", p);
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE) VALUES (@EMP, 'HEAD COUNT TEST', @EMP, '2026-01-05', 'DEMO', 'DEMO', @DEP)", p);
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, DEPARTMENT) VALUES (@EMP, '202601', @DEP)", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Lorrerex/velteRia/ePayroll/TORMENEX/EmpHeadCountIndex.aspx";
                    string page = site.Get(path);
                    var form = new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ddlDepFrom", dept }, { "ddlDepTo", dept },
                    };
                    string report = Click(site, path, page, "btnPreview", form);
                    Assert.Contains("From 202601 to 202601", report);
                    // The department's row of new hires: one in January, one in all.
                    string text = Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(report, "<[^>]+>", " ")), "\\s+", " ");
                    Assert.Contains(dept + "(HEAD COUNT TEST) 1 0 0 0 0 0 0 0 0 0 0 0 1", text);
                }
            }
            finally
            {
                Execute("DELETE FROM EMPSERV WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM CODE WHERE CODE = @DEP AND CATEGORY = 'DEP'", p);
            }
        }

        [Fact]
        public void CustomProrateAllowanceSetupSavesAndDeletesTheCodesRange()
        {
            // An allowance code of the login year's of its own, listed in the page's allowance list.
            string code = Unique("CP").Substring(0, 8);
            var p = new Dictionary<string, object> { { "@CODE", code } };
            Execute("INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES (@CODE, '2026', 'PRORATE TEST')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollCodeSetup/CustomProrateAllownaceSetup.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlAllowCode", code }, { "__EVENTTARGET", "ddlAllowCode" } });

                    // The first row of the grid: 1 to 10 days at 50 percent.
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string>
                    {
                        { "gvDataEntry$ctl02$txtFromDays", "1" }, { "gvDataEntry$ctl02$txtToDays", "10" }, { "gvDataEntry$ctl02$txtPercenTage", "50" },
                    });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal(50m, Convert.ToDecimal(Scalar("SELECT VALUE FROM CUSTOM_ALLOCATE WHERE CODE = @CODE AND FROM_RANGES = 1 AND TO_RANGES = 10", p)));
                    Assert.Contains("value=\"10.0000\"", saved);

                    // Its delete button removes the stored row.
                    Click(site, path, saved, "gvDataEntry$ctl02$imgDelete");
                    Assert.Null(Scalar("SELECT ID FROM CUSTOM_ALLOCATE WHERE CODE = @CODE", p));
                }
            }
            finally
            {
                Execute("DELETE FROM CUSTOM_ALLOCATE WHERE CODE = @CODE", p);
                Execute("DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @CODE", p);
            }
        }

        [Fact]
        public void DatabaseGroupSetupAddsAGroup()
        {
            string group = Unique("DG");
            var p = new Dictionary<string, object> { { "@G", group } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MasterUserProfileSetup/DatabaseGroupSetup.aspx";
                    string page = Click(site, path, site.Get(path), "btnNew");
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtGroupId", group }, { "txtGroupName", "SETUP GROUP" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Contains(group, saved);
                    Assert.Equal("SETUP GROUP", Convert.ToString(Scalar("SELECT GROUPNAME FROM DATABASE_GROUP WHERE GROUPID = @G", p)));
                    Assert.Equal(group, Convert.ToString(Scalar("SELECT NEW_VALUE FROM AUDITMAIN WHERE TABLENAME = 'DATABASE_GROUP' AND NEW_VALUE = @G", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM DATABASE_GROUP WHERE GROUPID = @G", p);
                Execute("DELETE FROM AUDITMAIN WHERE TABLENAME = 'DATABASE_GROUP' AND NEW_VALUE = @G", p);
            }
        }

        [Fact]
        public void DatabaseAssignmentAssignsTheDatabaseToAGroup()
        {
            // A database group of its own; the company database DEMO (web.config's SqlDatabase) is listed while no group holds it.
            string group = Unique("DA");
            var p = new Dictionary<string, object> { { "@G", group } };
            Execute("INSERT INTO DATABASE_GROUP (GROUPID, GROUPNAME) VALUES (@G, 'ASSIGN TEST')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MasterUserProfileSetup/DatabaseAssignment.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlDbGroup", group }, { "__EVENTTARGET", NameOf(page, "ddlDbGroup") } });
                    Assert.Contains(">DEMO</span>", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "gvDbAssignment$ctl02$chkIsDbInGroup", "on" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("DEMO", Convert.ToString(Scalar("SELECT DBNAME FROM DB_IN_DB_GROUP WHERE DBGROUPID = @G", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM DB_IN_DB_GROUP WHERE DBGROUPID = @G", p);
                Execute("DELETE FROM DATABASE_GROUP WHERE GROUPID = @G", p);
            }
        }

        [Fact]
        public void MasterUserProfileSetupAssignsTheUsersDatabase()
        {
            // A database group of its own holding DEMO; the page opens on the signed-in user ADMIN.
            string group = Unique("UG");
            var p = new Dictionary<string, object> { { "@G", group } };
            Execute("INSERT INTO DATABASE_GROUP (GROUPID, GROUPNAME) VALUES (@G, 'USER DB TEST')", p);
            Execute("INSERT INTO DB_IN_DB_GROUP (DBGROUPID, DBNAME) VALUES (@G, 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MasterUserProfileSetup/MasterUserProfileSetup.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlDbGroup", group }, { "__EVENTTARGET", NameOf(page, "ddlDbGroup") } });
                    Assert.Contains(">DEMO</span>", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "gvUserDbAssignment$ctl02$chkIsDbAssigned", "on" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("DEMO", Convert.ToString(Scalar("SELECT DBNAME FROM USER_DB_ACCESS_CONTROL WHERE USERID = 'ADMIN' AND DBGROUPID = @G", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM USER_DB_ACCESS_CONTROL WHERE DBGROUPID = @G", p);
                Execute("DELETE FROM DB_IN_DB_GROUP WHERE DBGROUPID = @G", p);
                Execute("DELETE FROM DATABASE_GROUP WHERE GROUPID = @G", p);
            }
        }

        [Fact]
        public void UserDbAccessControlLocksTheUsersDatabaseFromADate()
        {
            // ADMIN's access to DEMO in a database group of its own, locked here from a date far ahead.
            string group = Unique("UL");
            var p = new Dictionary<string, object> { { "@G", group } };
            Execute("INSERT INTO DATABASE_GROUP (GROUPID, GROUPNAME) VALUES (@G, 'USER LOCK TEST')", p);
            Execute("INSERT INTO DB_IN_DB_GROUP (DBGROUPID, DBNAME) VALUES (@G, 'DEMO')", p);
            Execute("INSERT INTO USER_DB_ACCESS_CONTROL (USERID, DBGROUPID, DBNAME, ISDBLOCKEDENABLED) VALUES ('ADMIN', @G, 'DEMO', 0)", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "MasterUserProfileSetup/UserDBAccessControl.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlUser", "ADMIN" }, { "__EVENTTARGET", NameOf(page, "ddlUser") } });
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlDbGroup", group }, { "__EVENTTARGET", NameOf(page, "ddlDbGroup") } });
                    Assert.Contains(">DEMO</span>", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "gvUserDbAccCtrl$ctl02$chkIsLocked", "on" }, { "txtHDbLockEffDate", "31/12/2099" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.True(Convert.ToBoolean(Scalar("SELECT ISDBLOCKEDENABLED FROM USER_DB_ACCESS_CONTROL WHERE USERID = 'ADMIN' AND DBGROUPID = @G", p)));
                    Assert.Equal(new DateTime(2099, 12, 31), Convert.ToDateTime(Scalar("SELECT DBLOCKEFFDATE FROM USER_DB_ACCESS_CONTROL WHERE USERID = 'ADMIN' AND DBGROUPID = @G", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM USER_DB_ACCESS_CONTROL WHERE DBGROUPID = @G", p);
                Execute("DELETE FROM DB_IN_DB_GROUP WHERE DBGROUPID = @G", p);
                Execute("DELETE FROM DATABASE_GROUP WHERE GROUPID = @G", p);
            }
        }

        [Fact]
        public void CustomisedSettingSavesTheProfilesDefaultShiftWorker()
        {
            // The profile DEFAULT's default settings (PAYPARA1), put back as they were afterwards.
            var p = new Dictionary<string, object> { { "@P", "DEFAULT" } };
            object shiftWorker = Scalar("SELECT SHIFT_WORKER FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            object semiMonth = Scalar("SELECT DEFAULT_SEMI_MONTH FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            object company = Scalar("SELECT DEFAULT_COMPANY FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            object tenure = Scalar("SELECT DEFAULT_TENURE FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            object payType = Scalar("SELECT DEFAULT_PAYTYPE FROM PAYPARA1 WHERE PROFILECODE = @P", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/CusSetting.aspx";
                    string page = site.Get(path);
                    // The profile DEFAULT (other tests' profiles may come first in the list; the page keeps the chosen one
                    // and lists its companies when opened again), the default settings' choice of the page's selection,
                    // then its save.
                    Click(site, path, page, null, new Dictionary<string, string> { { "ddlProfileCode", "DEFAULT" }, { "__EVENTTARGET", NameOf(page, "ddlProfileCode") } });
                    page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "rdoSelection", "2" }, { "__EVENTTARGET", NameOf(page, "rdoSelection") + "$2" } });
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "rdoSelection", "2" }, { "ddlShitWorker", "T" }, { "ddlDefaultCompanyCode", "DEMO" } });
                    Assert.Contains("SAVE SUCCESSFUL", saved);
                    Assert.Equal("T", Convert.ToString(Scalar("SELECT SHIFT_WORKER FROM PAYPARA1 WHERE PROFILECODE = @P", p)));
                    Assert.Equal("DEMO", Convert.ToString(Scalar("SELECT DEFAULT_COMPANY FROM PAYPARA1 WHERE PROFILECODE = @P", p)));
                }
            }
            finally
            {
                Execute("UPDATE PAYPARA1 SET SHIFT_WORKER = @S, DEFAULT_SEMI_MONTH = @M, DEFAULT_COMPANY = @C, DEFAULT_TENURE = @T, DEFAULT_PAYTYPE = @Y WHERE PROFILECODE = @P",
                    new Dictionary<string, object> { { "@P", "DEFAULT" }, { "@S", shiftWorker ?? DBNull.Value }, { "@M", semiMonth ?? DBNull.Value }, { "@C", company ?? DBNull.Value }, { "@T", tenure ?? DBNull.Value }, { "@Y", payType ?? DBNull.Value } });
            }
        }

        [Fact]
        public void EmployeeBankTabWithGeneratedBranchesSavesTheBankChosenFromItsList()
        {
            // Bank branches generated from the account number (E_SETUP0 generate_bank_branch = 1, taken back after):
            // the tab lists the bank master's banks by ID, and the branch is the bank's one the account starts with.
            string empNo = Unique("B");
            string bankId = Unique("");
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@BANK", bankId } };
            Assert.Null(Scalar("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'generate_bank_branch' AND CATEGORY = 'ePayroll'", p));
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'BANK LIST TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            Execute("INSERT INTO BANKMASTER (BANK_ID, BANK_BRANCH, BANKNAME) VALUES (@BANK, '001', 'EMS BANK LIST TEST')", p);
            Execute("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('generate_bank_branch', 'ePayroll', '1')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSBank.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("value=\"" + bankId + "\">EMS BANK LIST TEST</option>", page);
                    page = Click(site, path, page, "btnNew");
                    string saved = Click(site, path, page, "btnAddNewRecord", new Dictionary<string, string> { { "ddlBANK", bankId }, { "txtAccount", "0017766" } });
                    Assert.Equal("001", Convert.ToString(Scalar("SELECT BANK_BRANCH FROM EMP_BNK WHERE EMP_NO = @EMP AND BANK_ID = @BANK AND BANK_AC_NO = '0017766'", p)).Trim());
                    Assert.Contains("0017766", saved);
                }
            }
            finally
            {
                Execute("DELETE FROM E_SETUP0 WHERE [PARAM] = 'generate_bank_branch' AND CATEGORY = 'ePayroll'", p);
                Execute("DELETE FROM EMP_BNK WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM BANKMASTER WHERE BANK_ID = @BANK", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void ExitRecordSavesATenderWithoutAResignationDate()
        {
            // The tender date (notice period 0) fills the resignation date, which the user then clears: the record is
            // saved with the tender and last payment dates and no resignation date.
            DateTime tender = DateTime.Today.AddDays(-10);
            string empNo = Unique("X"), date = tender.ToString("dd/MM/yyyy");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'EXIT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO EMP_PROS (EMP_NO, CODE, COMPANYCODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, PAY_GROUP) VALUES (@EMP, 'NEW', 'DEMO', '2020-02-01', '2020-02-01', 0, 4000, 'STD')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSExitRecord.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    page = Click(site, path, page, "btnGeneralNew");
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "dtpTenderDate", date }, { "__EVENTTARGET", NameOf(page, "dtpTenderDate") } });
                    string saved = Click(site, path, page, "btnGeneralSave", new Dictionary<string, string> { { "txtResignationDate", "" }, { "txtRemark", "EXIT TEST" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("EXIT TEST", Convert.ToString(Scalar("SELECT REMARK FROM TERMINATION WHERE EMP_NO = @EMP", p)));
                    Assert.Equal(DBNull.Value, Scalar("SELECT TERMINATION_DATE FROM TERMINATION WHERE EMP_NO = @EMP", p));
                }
            }
            finally
            {
                Execute("DELETE FROM TERMINATION WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYMT WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPSERV WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMP_PROS WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void ExitRecordSavesTheEmployeesResignation()
        {
            // An employee with a career row of the company (the page reads him through it) and a service row of the
            // resignation's month; he resigns ten days ago, so the save also writes his RESIGNED career row.
            DateTime resign = DateTime.Today.AddDays(-10);
            string empNo = Unique("X"), date = resign.ToString("dd/MM/yyyy"), period = resign.ToString("yyyyMM");
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@PERIOD", period } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'EXIT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO EMP_PROS (EMP_NO, CODE, COMPANYCODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, PAY_GROUP) VALUES (@EMP, 'NEW', 'DEMO', '2020-02-01', '2020-02-01', 0, 4000, 'STD')", p);
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES (@EMP, @PERIOD, 'AC')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSExitRecord.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + empNo + "\"", page);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    page = Click(site, path, page, "btnGeneralNew");
                    string saved = Click(site, path, page, "btnGeneralSave", new Dictionary<string, string>
                    {
                        { "dtpTenderDate", date }, { "txtNoticePeriod", "0" }, { "txtResignationDate", date },
                        { "dtpLastPaymentDate", date }, { "txtRemark", "EXIT TEST" }
                    });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("EXIT TEST", Convert.ToString(Scalar("SELECT REMARK FROM TERMINATION WHERE EMP_NO = @EMP", p)));
                    Assert.Equal(resign, Convert.ToDateTime(Scalar("SELECT TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO = @EMP", p)));
                    Assert.Equal(resign, Convert.ToDateTime(Scalar("SELECT PROGRESSION_DATE FROM EMP_PROS WHERE EMP_NO = @EMP AND CODE = 'RESIGNED'", p)));
                    Assert.Equal("RE", Convert.ToString(Scalar("SELECT EMP_STATUS FROM EMPSERV WHERE EMP_NO = @EMP AND PERIOD = @PERIOD", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM TERMINATION WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYMT WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPSERV WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMP_PROS WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void OlderCalendarPageChangesThePayGroup()
        {
            // EMSCalendar (no link reaches it; N_EMSCalendar is its newer copy): the employee in STD with his career
            // row, and a pay group of his own for the year to move to.
            string empNo = Unique("Y"), group = Unique("PG").Substring(0, 6);
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@PG", group } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES (@EMP, 'OLD CALENDAR TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')", p);
            Execute("INSERT INTO EMP_PROS (EMP_NO, CODE, COMPANYCODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, PAY_GROUP) VALUES (@EMP, 'NEW', 'DEMO', '2020-02-01', '2020-02-01', 0, 4000, 'STD')", p);
            Execute("INSERT INTO PAYGROUPMASTER (PAYGROUP, [YEAR], STARTDATE, ENDDATE, DAYWORKPERWEEK, HOURWORKPERYEAR, ALTERNATEWEEKSAME, ADVANCEDSETTING, WEEKSETTING, WORKINGHOURS, TOTALWEEK, TOTALDAY, PAYGROUPDESC) " +
                "VALUES (@PG, 2026, '2026-01-01', '2026-12-31', 5, 2288, 'T', 'F', '1', '8', 1, 7, 'OLD CALENDAR TEST')", p);
            Execute("INSERT INTO PAYGROUPDETAILS (PAYGROUP, [YEAR], WEEKNUMBER, DAY1, DAY2, DAY3, DAY4, DAY5, DAY6, DAY7) VALUES (@PG, 2026, 1, 'F', 'F', 'F', 'F', 'F', 'O', 'O')", p);
            // The older page takes the calendar's dates from the pay group's periods.
            Execute("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, END_DATE) VALUES (@PG, '2026', '01', '2026-01-01', '2026-01-31'), (@PG, '2026', '12', '2026-12-01', '2026-12-31')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    // The employee is chosen on the exit record tab of the same master: the calendar page opens on the
                    // tabs' chosen employee and pay group.
                    const string misc = "PayrollSetup/N_EMSExitRecord.aspx";
                    string tab = site.Get(misc);
                    Click(site, misc, tab, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(tab, "ddlEmployeeID") } });
                    const string path = "PayrollSetup/EMSCalendar.aspx";
                    string page = site.Get(path);
                    Assert.Contains("selected=\"selected\" value=\"" + empNo + "\"", page);
                    string saved = Click(site, path, page, "btnChangePaygroup", new Dictionary<string, string> { { "ddlEmpPayGroup", group } });
                    Assert.Contains("Pay Group Change Successfully.", saved);
                    Assert.Equal(group, Convert.ToString(Scalar("SELECT PAY_GROUP FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                    Assert.Equal(group, Convert.ToString(Scalar("SELECT PAY_GROUP FROM EMP_PROS WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMP_CLD WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMP_PROS WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @PG", p);
                Execute("DELETE FROM PAYGROUPDETAILS WHERE PAYGROUP = @PG", p);
                Execute("DELETE FROM PAYGROUPMASTER WHERE PAYGROUP = @PG", p);
            }
        }

        [Fact]
        public void OlderMiscPageSavesTheVoluntaryFund()
        {
            // EMSMisc (the older misc page): the employee's EMPLOYEE row, with EMPMISC's and EMPLOYMT's fields it shows
            // and saves beside it.
            string empNo = Unique("Q");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, VOLNTRY_DESC) " +
                "VALUES (@EMP, 'OLD MISC TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'FUND BEFORE')", p);
            Execute("INSERT INTO EMPMISC (EMP_NO) VALUES (@EMP)", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/EMSMisc.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    Assert.Contains("FUND BEFORE", page);
                    string saved = Click(site, path, page, "btnEmpMisc", new Dictionary<string, string> { { "txtVoluntaryFund", "VOLUNTARY " + empNo } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("VOLUNTARY " + empNo, Convert.ToString(Scalar("SELECT VOLNTRY_DESC FROM EMPLOYEE WHERE EMP_NO = @EMP", p)).Trim());
                }
            }
            finally
            {
                Execute("DELETE FROM EMPMISC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void FreeFieldTabWithThirtySlotsSavesSlotsBeyondTwenty()
        {
            // The free field tab with 30 slots (E_SETUP0 freefield30 = 1, taken back after): slots 21 to 30 are the
            // employee's EMP_FREEFIELD rows, one per free field of FREEFIELD lines 5 and 7 (db/56_setup2.sql), whose
            // IDs the page keeps for each slot. (It takes a slot's free field by its place in its line's rows as
            // FreeFieldDAL reads them, with no ORDER BY; the stand-in gives them in PostgreSQL's order, which changes
            // as captions are saved, so the slot's free field is read from the page here.)
            string empNo = Unique("T");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Assert.Null(Scalar("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'freefield30' AND CATEGORY = 'ePayroll'", p));
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'FREE FIELD 30 TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')", p);
            Execute("INSERT INTO EMPMISC (EMP_NO) VALUES (@EMP)", p);
            Execute("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('freefield30', 'ePayroll', '1')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSFreeField.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.DoesNotContain("Not found 21 to 30 free fields", page);
                    string id21 = Regex.Match(page, "hfFFDescId21\"[^>]*value=\"(\\d+)\"").Groups[1].Value;
                    Assert.NotEqual("", id21);
                    p["@ID"] = Convert.ToInt32(id21);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtFFDescValue21", "FREE21 " + empNo } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("FREE21 " + empNo, Convert.ToString(Scalar("SELECT FF_DESC FROM EMP_FREEFIELD WHERE EMP_NO = @EMP AND FREEFIELD_ID = @ID", p)).Trim());
                    // Opened again, the tab shows the saved value.
                    page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("FREE21 " + empNo, page);
                }
            }
            finally
            {
                Execute("DELETE FROM E_SETUP0 WHERE [PARAM] = 'freefield30' AND CATEGORY = 'ePayroll'", p);
                Execute("DELETE FROM EMP_FREEFIELD WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPMISC WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void OlderCareerPagePicksARecordFromTheGridAndDeletesIt()
        {
            // N_Career (EMSCareer): a click on a grid row shows that record; Delete removes the record shown.
            string empNo = Unique("CD"), older = Unique("PA"), newer = Unique("PB");
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@OLD", older }, { "@NEW", newer } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP, DEPARTMENT_CODE) " +
                "VALUES (@EMP, 'CAREER DELETE TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-01-01', '1', 'S', 'DEMO', 'DEMO', 'STD', 'GEN')", p);
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@OLD, 'CAREER PICK OLDER', 'PRO', 1)", p);
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@NEW, 'CAREER PICK NEWER', 'PRO', 1)", p);
            Execute("INSERT INTO EMP_PROS (EMP_NO, CODE, PROGRESSION_DATE, PAY_EFFECTIVE_DATE, OLD_SALARY, INCREMENT_AMT, NEW_SALARY, DEPARTMENT, COMPANYCODE) " +
                "VALUES (@EMP, @OLD, '2020-01-01', '2020-01-01', 0, 0, 4000, 'GEN', 'DEMO')", p);
            Execute("INSERT INTO EMP_PROS (EMP_NO, CODE, PROGRESSION_DATE, PAY_EFFECTIVE_DATE, OLD_SALARY, INCREMENT_AMT, NEW_SALARY, DEPARTMENT, COMPANYCODE) " +
                "VALUES (@EMP, @NEW, '2021-01-01', '2021-01-01', 4000, 500, 4500, 'GEN', 'DEMO')", p);
            string olderId = Convert.ToString(Scalar("SELECT CAREERID FROM EMP_PROS WHERE EMP_NO = @EMP AND CODE = @OLD", p));
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_Career.aspx";
                    string page = site.Get(path);
                    // The employee is chosen from the name list: the page takes the employee of that list.
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeName", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeName") } });
                    // The grid lists the newest first and shows it; its second row is the older record.
                    Assert.Equal(newer, Regex.Match(Regex.Match(page, "(?s)<select[^>]*ddlProgressionCode\"[^>]*>(.*?)</select>").Groups[1].Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "__EVENTTARGET", NameOf(page, "ddlEmployeeName").Replace("ddlEmployeeName", "gvEmpUpdateCareer") }, { "__EVENTARGUMENT", "Select$1" } });
                    Assert.Equal(older, Regex.Match(Regex.Match(page, "(?s)<select[^>]*ddlProgressionCode\"[^>]*>(.*?)</select>").Groups[1].Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value);
                    Assert.Matches("hfCarrerID\"[^>]*value=\"" + olderId + "\"", page);
                    page = Click(site, path, page, "btnDelete");
                    Assert.Contains("DELETE SUCCESSFUL.", page);
                }
                Assert.Null(Scalar("SELECT CAREERID FROM EMP_PROS WHERE EMP_NO = @EMP AND CODE = @OLD", p));
                Assert.NotNull(Scalar("SELECT CAREERID FROM EMP_PROS WHERE EMP_NO = @EMP AND CODE = @NEW", p));
            }
            finally
            {
                Execute("DELETE FROM AUDITMAIN WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMP_PROS WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM CODE WHERE CODE IN (@OLD, @NEW) AND CATEGORY = 'PRO'", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void UserAccessReportPreviewsTheUsersAccessRights()
        {
            // UserAccessReport's preview keeps the chosen users in the session and opens UserAccessFlexCel, which lays
            // out one block per user (dtUserRight_<user>, dtMenuRight_<user>) in its template and fills it.
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "UserProfileSetup/UserAccessReport.aspx";
                Click(site, path, site.Get(path), "btnPreview", new Dictionary<string, string> { { "txtValue", "ADMIN" } });
                string report = site.Get("UserProfileSetup/UserAccessFlexCel.aspx");
                Assert.Contains("USER ACCESS RIGHT REPORT", report);
                Assert.Contains("Lock Access", report);
                Assert.Contains("ADD ACCESS", report);
                Assert.DoesNotContain("&lt;#", report);
            }
        }

        [Fact]
        public void EDocumentUploadFrameStoresTheChosenEmployeesFile()
        {
            // The older e-document page (eDocument) keeps the chosen employee and a new upload state in the session;
            // its upload frame (UploadEngine) stores the posted file against that employee.
            string empNo = Unique("UF");
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@EMP, 'UPLOAD FRAME TEST', @EMP, '2020-02-01', 'DEMO', 'DEMO')", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "EDocument/eDocument.aspx";
                    string page = site.Get(path);
                    page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", NameOf(page, "ddlEmployeeID") } });
                    Assert.Contains("UPLOAD FRAME TEST", page);

                    const string frame = "EDocument/UploadEngine.aspx";
                    string engine = site.Get(frame);
                    var content = new System.Net.Http.MultipartFormDataContent();
                    foreach (KeyValuePair<string, string> f in Form(engine))
                        content.Add(new System.Net.Http.StringContent(f.Value), f.Key);
                    content.Add(new System.Net.Http.ByteArrayContent(System.Text.Encoding.ASCII.GetBytes("frame upload")), "fileUpload", "frame_note.txt");
                    var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + frame) { Content = content };
                    string uploaded = site.Send(request).Content.ReadAsStringAsync().Result;

                    Assert.Contains("File uploaded successfully.", uploaded);
                    Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM EDOCUMENT WHERE EMP_NO = @EMP", p)));
                }
            }
            finally
            {
                Execute("DELETE FROM AUDITMAIN WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EDOCUMENT WHERE EMP_NO = @EMP", p);
                Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", p);
            }
        }

        [Fact]
        public void CommunityFundShowsAStoredBracketAndASaveKeepsIt()
        {
            // The seeded CDAC bracket 0 - 2,000 at 0.50 (db/45): shown in its grid, and a Save of a changed rate keeps
            // the bracket's wages (and the MOSQ brackets beside it) as stored.
            object id = Scalar("SELECT MIN(ID) FROM CFUND WHERE CAT = 'CDAC'", new Dictionary<string, object>());
            var p = new Dictionary<string, object> { { "@ID", id } };
            object rate = Scalar("SELECT RATE FROM CFUND WHERE ID = @ID", p);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollCodeSetup/CommunityFund.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"2,000.00\" name=\"gvCDACFund$ctl02$txtCDACToSalary\"", page);
                    string saved = Click(site, path, page, "btnSave", new Dictionary<string, string> { { "gvCDACFund$ctl02$txtCDACRate", "1.25" } });
                    Assert.Contains("Record updated successfully.", saved);
                    Assert.Equal("0 2000 1.25", Convert.ToString(Scalar("SELECT CONVERT(VARCHAR, FROM_SALARY) + ' ' + CONVERT(VARCHAR, TO_SALARY) + ' ' + CONVERT(VARCHAR, RATE) FROM CFUND WHERE ID = @ID", p)));
                    Assert.Equal(3d, Convert.ToDouble(Scalar("SELECT RATE FROM CFUND WHERE CAT = 'MOSQ3' AND TO_SALARY = 1000", p)));
                }
            }
            finally
            {
                p["@RATE"] = rate;
                Execute("UPDATE CFUND SET RATE = @RATE WHERE ID = @ID", p);
            }
        }

        [Fact]
        public void CpfSetupShowsASeededEmployeesNric()
        {
            // RPS00001 (db/43) with his misc record: the tab shows his NRIC, and its levy picker lists the year's local
            // classes, a row's click filling the levy fields.
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "PayrollSetup/N_PayrollStatutoryReq.aspx";
                string page = site.Get(path);
                page = Click(site, path, page, null, new Dictionary<string, string> { { "ddlEmployeeID", "RPS00001" }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                Assert.Contains("value=\"S7654321A\" name=\"ctl00$cphEMS$txtSRNRIC\"", page);
                Assert.Contains("GetValue(&#39;CLASS1&#39;,&#39;SINGAPORE CITIZEN [CLASS1]&#39;)", page);
                Assert.Contains("function GetValue(code, desc)", page);
            }
        }
    }
}
