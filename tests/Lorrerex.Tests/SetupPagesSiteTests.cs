using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Setup pages over HTTP on the started program (host/start.sh), signed in as ADMIN unless a test
    /// signs in a user of its own: pay code numbering, the e-document page's download and delete, a new
    /// role's left menu, the user setup section, the company statutory numbers and the employment tab.
    /// </summary>
    public class SetupPagesSiteTests
    {
        // Three pay codes added one after another on a table with none: each gets its FORMULACODE VAID, the
        // next number of three digits (VA000, VA001, VA002); the third add failed when VA000 was followed by VA1.
        [Fact]
        public void PayCodeSetupAddsCodesAfterTheFirstTwo()
        {
            string prefix = "Q" + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper();
            var p = new Dictionary<string, object> { { "@P", prefix + "%" } };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "PayrollCodeSetup/AllowDeducCodeSetup.aspx";
                    for (int i = 1; i <= 3; i++)
                    {
                        string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                        string saved = site.PostBack(path, page, new Dictionary<string, string>
                        {
                            { "txtAllowDeducCode", prefix + i }, { "txtAllowDeducDescription", "PAY CODE " + i }, { "btnSaveAndViewList", "btnSaveAndViewList" },
                        });
                        Assert.Contains("Record saved successfully.", saved);
                    }
                }
                DataTable codes = Read("SELECT VAID FROM FORMULACODE WHERE CODE LIKE @P ORDER BY CODE", p);
                Assert.Equal(3, codes.Rows.Count);
                int first = int.Parse(Regex.Match(codes.Rows[0][0].ToString().Trim(), "^VA(\\d{3})$").Groups[1].Value);
                Assert.Equal("VA" + (first + 1).ToString("000") + "|VA" + (first + 2).ToString("000"), codes.Rows[1][0].ToString().Trim() + "|" + codes.Rows[2][0].ToString().Trim());
                Assert.Equal(3, Convert.ToInt32(Read("SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE LIKE @P", p).Rows[0][0]));
            }
            finally
            {
                Run(p, "DELETE FROM ALLOWNCE WHERE ALLOW_CODE LIKE @P", "DELETE FROM FORMULACODE WHERE CODE LIKE @P", "DELETE FROM REPORTCODE_M WHERE PAYCODE LIKE @P");
            }
        }

        // The pay code page's Search with its box blank lists the year's codes again, its first page of ten by code (as
        // the page opens with them); it failed dividing the row count by a page size of 0.
        [Fact]
        public void PayCodeSetupSearchWithABlankBoxListsTheCodes()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn());
                const string path = "PayrollCodeSetup/AllowDeducCodeSetup.aspx";
                string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "txtSearchAllowance", "" }, { "btnSearch", "btnSearch" } });
                DataTable codes = Read("SELECT TOP 10 ALLOW_CODE FROM ALLOWNCE WHERE [YEAR] = '2026' ORDER BY ALLOW_CODE");
                Assert.Contains("Total " + codes.Rows.Count + " found.", page);
                Assert.Contains(">" + codes.Rows[0][0].ToString().Trim() + "<", page);
            }
        }

        // The e-document page (EDocument/N_eDocument): the employee's file ticked in the grid downloads as a zip,
        // and ticked for delete it is deleted (the grid's hidden file id is bound, the download button wired).
        [Fact]
        public void EDocumentPageDownloadsAndDeletesTheEmployeesFile()
        {
            string emp = "ND" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", emp }, { "@FILECONTENT", Encoding.ASCII.GetBytes("Hello") } };
            Run(p, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'EDOCUMENT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-01-01', '1', 'S', 'DEMO', 'DEMO')",
                "INSERT INTO EDOCUMENT (EMP_NO, FILENAME, FILEEXTENSION, FILESIZE, FILECONTENT, COMPANYCODE, UPLOAD_DATE) VALUES (@EMP, 'contract', '.txt', 5, @FILECONTENT, 'DEMO', '2026-01-05')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "EDocument/N_eDocument.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployeeID" }, { "ddlEmployeeID", emp } });
                    string row = Regex.Match(page, "name=\"(gvDocument\\$ctl\\d+\\$)chkDownload\"").Groups[1].Value;
                    Assert.NotEqual("", row);

                    byte[] zip = site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlEmployeeID", emp }, { row + "chkDownload", "on" }, { "btnDownload", "btnDownload" } });
                    Assert.Equal("PK", Encoding.ASCII.GetString(zip, 0, 2));
                    Assert.Contains("contract.txt", Encoding.ASCII.GetString(zip));

                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlEmployeeID", emp }, { row + "chkDelete", "on" }, { "btnDelete", "btnDelete" } });
                    Assert.Contains("Record deleted successfully.", page);
                }
                Assert.Equal(0, Convert.ToInt32(Read("SELECT COUNT(*) FROM EDOCUMENT WHERE EMP_NO = @EMP", p).Rows[0][0]));
            }
            finally
            {
                Run(p, "DELETE FROM EDOCUMENT WHERE EMP_NO = @EMP", "DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP");
            }
        }

        // The employment tab (PayrollSetup/N_EMSEmployment) after another tab of the session: the address tab
        // leaves its (empty) address in the session key the tabs share ("old_object"), and the employment tab's save of an
        // employee with no employment record took it as its own (InvalidCastException) and wrote nothing.
        [Fact]
        public void EmploymentTabSavesAfterTheAddressTab()
        {
            string emp = "NE" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper(), status = "S" + emp.Substring(2, 5);
            var p = new Dictionary<string, object> { { "@EMP", emp }, { "@S", status } };
            Run(p, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'EMPLOYMENT TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@S, 'EMPLOYMENT TEST STATUS', 'ESS', 'T')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string path = "PayrollSetup/N_EMSAddress.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ctl00$ddlEmployeeID" }, { "ctl00$ddlEmployeeID", emp } });
                    Assert.Contains("value=\"" + emp + "\"", page);

                    path = "PayrollSetup/N_EMSEmployment.aspx";
                    page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ctl00$ddlEmployeeID" }, { "ctl00$ddlEmployeeID", emp } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ctl00$ddlEmployeeID", emp }, { Name(page, "btnNew"), "btnNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ctl00$ddlEmployeeID", emp }, { Name(page, "ddlEmploymentStatus"), status }, { Name(page, "dtpEffectiveDate"), "01/02/2026" }, { Name(page, "btnSave"), "btnSave" },
                    });
                    Assert.Contains("Record saved successfully.", page);
                }
                Assert.Equal(status, Read("SELECT EMPLOYMENT_STATUS FROM EMPLOYMT WHERE EMP_NO = @EMP", p).Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(p, "DELETE FROM EMPLOYMT WHERE EMP_NO = @EMP", "DELETE FROM CODE WHERE CODE = @S AND CATEGORY = 'ESS'",
                    "DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP");
            }
        }

        // Rights for a new role from the menu setup page (UserProfileSetup/N_MenuSetup): the page shows the
        // sections as bands with no boxes and saves their own rights as 'F', and the left menu of a user of the
        // role listed only the nodes of rights 'T', so the user signed in to an empty menu. Now a section stands
        // where the user may view a page under it.
        [Fact]
        public void NewRolesUserSeesTheSectionsOfThePagesTicked()
        {
            string role = "NR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper(), user = "U" + role;
            var p = new Dictionary<string, object> { { "@G", role }, { "@U", user }, { "@PW", MiscBAL.EncryptEpayroll("Start#2026", true) } };
            Run(p, "INSERT INTO GROUP_PROFILE_MASTER (GROUP_ID, [DESCRIPTION]) VALUES (@G, 'NEW ROLE TEST')", "INSERT INTO GROUP_PROFILE (GROUP_ID, PROFILE_ID) VALUES (@G, 'DEFAULT')",
                "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) " +
                "VALUES (@U, 'New role test', @PW, '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES (@U, 'DEFAULT', @G, '1', '')",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, " +
                "DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES (@U, 'DEFAULT', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "UserProfileSetup/N_MenuSetup.aspx";
                    string page = site.Get(path);
                    string group = Name(page, "ddlGroup");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", group }, { group, role } });
                    // View on the menu setup and employee master pages, then save.
                    var fields = new Dictionary<string, string> { { group, role }, { Name(page, "btnSave"), "btnSave" } };
                    foreach (string word in new[] { "N_MenuSetup", "N_EMSDetails" })
                    {
                        string row = Regex.Match(page, "name=\"([^\"]*\\$)hdnId\"[^>]*>(?:<img[^>]*>)*<span[^>]*>" + word + "<").Groups[1].Value;
                        Assert.NotEqual("", row);
                        fields[row + "chkGridView"] = "on";
                    }
                    Assert.Contains("Record saved successfully.", site.PostBack(path, page, fields));
                }
                Assert.Equal("T|F", string.Join("|", Read("SELECT ALLOW_VIEW FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @G AND NODE_ID IN (200010, 1005010) ORDER BY NODE_ID", p)
                    .AsEnumerable().Select(r => r[0].ToString().Trim())));
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", user));
                    string menu = site.Get("SubMenu.aspx?IconNodeId=0");
                    Assert.Matches("href=\"/ePayroll/PayrollSetup/N_EMSDetails.aspx\"[^>]*>Employee<", menu);
                    Assert.Matches("href=\"/ePayroll/UserProfileSetup/N_MenuSetup.aspx\"[^>]*>User Setup<", menu);
                    Assert.DoesNotContain(">Company Setup<", menu);
                }
            }
            finally
            {
                Run(p, "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @U", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = @U", "DELETE FROM USER_PROFILE WHERE USERID = @U",
                    "DELETE FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @G", "DELETE FROM GROUP_PROFILE WHERE GROUP_ID = @G", "DELETE FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = @G");
            }
        }

        // The left menu's User Setup section opens the menu setup page: N_UserSetup came with no part, and the seeded
        // rights (db/78_setup_pages.sql) give no right on it, so the section's lookup falls to N_MenuSetup.
        [Fact]
        public void UserSetupSectionOpensTheMenuSetupPage()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn());
                string link = Regex.Match(site.Get("SubMenu.aspx?IconNodeId=0"), "href=\"/ePayroll/([^\"]+)\"[^>]*>User Setup<").Groups[1].Value;
                Assert.Equal("UserProfileSetup/N_MenuSetup.aspx", link);
                Assert.Contains("ddlGroup", site.Get(link));
            }
        }

        // A company added from the company setup page gets a statutory number row for each statutory code of its
        // country (the seeded STATUTORY_CODES), and its Statutory Requirement tab lists them under their descriptions.
        [Fact]
        public void StatutoryTabListsTheNumbersOfANewCompany()
        {
            string code = "SN" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string start = DateTime.Now.AddSeconds(-1).ToString("yyyyMMdd HH:mm:ss");
            var p = new Dictionary<string, object> { { "@C", code }, { "@START", start } };
            const string add = "CompanySetup/CompanyGeneral.aspx", path = "CompanySetup/Company_SatutaryReq.aspx", c = "ctl00$cpCompany$";
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string page = site.PostBack(add, site.Get(add), new Dictionary<string, string> { { c + "btnNew", "btnNew" } });
                    site.PostBack(add, page, new Dictionary<string, string>
                    {
                        { c + "txtCompanyCode", code }, { c + "txtCompanyName", "Company " + code }, { c + "txtCompRegistration", "R" + code },
                        { c + "txtAddress1", "1 Setup Road" }, { c + "txtPostalCode", "123456" }, { c + "btnSave", "btnSave" },
                    });
                    Assert.Equal("CPFACCNO|CPFINCOMETAX|CPFVOLACC|MSOACCNO", string.Join("|", Read("SELECT TRANSTYPE FROM STATUTORY WHERE COMPANYCODE = @C AND COUNTRY = 'SINGAPORE' ORDER BY TRANSTYPE", p)
                        .AsEnumerable().Select(r => r[0].ToString().Trim())));

                    page = site.Get(path);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", c + "ddlCompanyCode" }, { c + "ddlCountry", "SINGAPORE" }, { c + "ddlCompanyCode", code } });
                    Assert.Contains(">CPF Submission No<", page);
                    Assert.Matches("<input[^>]*title=\"CPFACCNO\"", page);
                    Assert.Contains(">MSO A/C No<", page);
                }
            }
            finally
            {
                Run(p, "DELETE FROM COMPANIES WHERE CompanyCode = @C", "DELETE FROM Addresses WHERE CompanyCode = @C", "DELETE FROM Companies_Countries WHERE CompanyCode = @C",
                    "DELETE FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = @C", "DELETE FROM Statutory WHERE CompanyCode = @C", "DELETE FROM CODE WHERE CODE = @C AND CATEGORY = 'COM'",
                    "DELETE FROM AUDITMAIN WHERE OP = 'INSERT' AND TABLENAME IN ('COMPANIES', 'ADDRESSES') AND USERID = 'ADMIN' AND TRANSTAMP >= @START");
            }
        }

        // Setup > Work Code Setup: a work code saved on the page (Add New, Save and Add Another) is listed by the page
        // afterwards with its value; the list failed ("Specified cast is not valid") on YRCODE's text ID and VALUE.
        [Fact]
        public void WorkCodeSetupListsASavedWorkCodeWithItsValue()
        {
            string code = "W" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            var p = new Dictionary<string, object> { { "@C", code } };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "PayrollCodeSetup/N_WorkCodeSetup.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "txtYear", "2026" }, { "txtCode", code }, { "txtDescription", "AA work code" }, { "txtValue", "2" }, { "btnSaveAndAddAnother", "btnSaveAndAddAnother" },
                    });
                    Assert.Contains("Record saved successfully.", page);
                    Assert.Matches("<td>" + code + "</td><td>AA work code</td><td>2</td>", GridRow(site.Get(path), code));
                }
            }
            finally
            {
                Run(p, "DELETE FROM YRCODE WHERE CODE = @C");
            }
        }

        // Setup > Work Code Setup: a row's delete button deletes that work code.
        [Fact]
        public void WorkCodeSetupDeletesAWorkCodeByItsRowsDeleteButton()
        {
            string code = "W" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            var p = new Dictionary<string, object> { { "@C", code } };
            Run(p, "INSERT INTO YRCODE (YRCODE, CODE, DESCR, [VALUE]) VALUES ('2026', @C, 'DELETE TEST', 3)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "PayrollCodeSetup/N_WorkCodeSetup.aspx";
                    string page = site.Get(path);
                    string button = Regex.Match(GridRow(page, code), "name=\"([^\"]+\\$imgDelete)\"").Groups[1].Value;
                    Assert.NotEqual("", button);
                    Assert.Contains("Record deleted successfully.", site.PostBack(path, page, new Dictionary<string, string> { { button, "imgDelete" } }));
                }
                Assert.Equal(0, Convert.ToInt32(Read("SELECT COUNT(*) FROM YRCODE WHERE CODE = @C", p).Rows[0][0]));
            }
            finally
            {
                Run(p, "DELETE FROM YRCODE WHERE CODE = @C");
            }
        }

        // Setup > Work Code Setup: a saved work code opened by its row's select link and saved from the edit view with a
        // new description keeps the new description.
        [Fact]
        public void WorkCodeSetupChangesAWorkCodesDescriptionThroughItsEditView()
        {
            string code = "W" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            var p = new Dictionary<string, object> { { "@C", code } };
            Run(p, "INSERT INTO YRCODE (YRCODE, CODE, DESCR, [VALUE]) VALUES ('2026', @C, 'OLD DESCRIPTION', 4)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "PayrollCodeSetup/N_WorkCodeSetup.aspx";
                    string page = site.Get(path);
                    string select = Regex.Match(GridRow(page, code), "__doPostBack\\(&#39;gvYrCode&#39;,&#39;(Select\\$\\d+)&#39;\\)").Groups[1].Value;
                    Assert.NotEqual("", select);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "gvYrCode" }, { "__EVENTARGUMENT", select } });
                    Assert.Contains("value=\"OLD DESCRIPTION\"", page);
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "txtYear", "2026" }, { "txtCode", code }, { "txtDescription", "NEW DESCRIPTION" }, { "txtValue", "4" }, { "btnSaveAndViewList", "btnSaveAndViewList" },
                    });
                    Assert.Contains("Record updated successfully.", page);
                }
                Assert.Equal("NEW DESCRIPTION", Read("SELECT DESCR FROM YRCODE WHERE CODE = @C", p).Rows[0][0].ToString());
            }
            finally
            {
                Run(p, "DELETE FROM YRCODE WHERE CODE = @C");
            }
        }

        // Setup > Foreign Levy (PayrollCodeSetup/N_ForeignLevyTables): a levy row's select button opens the row in the
        // entry fields with its values.
        [Fact]
        public void ForeignLevyOpensALevyRowByItsSelectButton()
        {
            string cls = "L" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            var p = new Dictionary<string, object> { { "@C", cls } };
            Run(p, "INSERT INTO FW_LEVY ([YEAR], CLASS, CATEGORY, [DESCRIPTION], DAILY_RATE, MAX_PER_MTH, PERIOD_PART) VALUES ('2026', @C, 'FWL', 'SELECT TEST', 10.5, 320, '1')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "PayrollCodeSetup/N_ForeignLevyTables.aspx";
                    string page = site.Get(path);
                    string button = Regex.Match(GridRow(page, cls), "name=\"([^\"]+\\$imgSelect)\"").Groups[1].Value;
                    Assert.NotEqual("", button);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { button, "imgSelect" } });
                    Assert.Contains("value=\"" + cls + "\" name=\"txtClass\"", page);
                    Assert.Contains("value=\"SELECT TEST\" name=\"txtDescription\"", page);
                    Assert.Contains("value=\"10.50\" name=\"txtDailyRate\"", page);
                    Assert.Contains("value=\"320.00\" name=\"txtMaxPerMonth\"", page);
                }
            }
            finally
            {
                Run(p, "DELETE FROM FW_LEVY WHERE CLASS = @C");
            }
        }

        // Setup > Foreign Levy: a class opened by its row's select button and saved from the edit view (Save) with a
        // new daily rate keeps the new rate.
        [Fact]
        public void ForeignLevyChangesAClassesDailyRateThroughItsEditView()
        {
            string cls = "L" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            var p = new Dictionary<string, object> { { "@C", cls } };
            Run(p, "INSERT INTO FW_LEVY ([YEAR], CLASS, CATEGORY, [DESCRIPTION], DAILY_RATE, MAX_PER_MTH, PERIOD_PART) VALUES ('2026', @C, 'FWL', 'RATE TEST', 10.5, 320, '1')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "PayrollCodeSetup/N_ForeignLevyTables.aspx";
                    string page = site.Get(path);
                    string button = Regex.Match(GridRow(page, cls), "name=\"([^\"]+\\$imgSelect)\"").Groups[1].Value;
                    page = site.PostBack(path, page, new Dictionary<string, string> { { button, "imgSelect" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "txtDescription", "RATE TEST" }, { "txtDailyRate", "12.25" }, { "txtMaxPerMonth", "320.00" }, { "txtPeriodPart", "1" }, { "btnSaveAndViewList", "btnSaveAndViewList" },
                    });
                    Assert.Contains("Record updated successfully.", page);
                }
                Assert.Equal(cls + "|12.25", string.Join("|", Read("SELECT CLASS, DAILY_RATE FROM FW_LEVY WHERE CLASS = @C", p).Rows[0].ItemArray.Select(v => v.ToString().Trim())));
            }
            finally
            {
                Run(p, "DELETE FROM FW_LEVY WHERE CLASS = @C");
            }
        }

        // Setup > Foreign Levy: Add New opens the entry view (its fields cleared for a new class); it failed with "The
        // ActiveViewIndex is not set to a valid View control" while mvMain had no views.
        [Fact]
        public void ForeignLevyAddNewOpensItsEntryView()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn());
                const string path = "PayrollCodeSetup/N_ForeignLevyTables.aspx";
                string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                Assert.Contains("<input type=\"text\" name=\"txtClass\"", page);
                Assert.Contains("value=\"0\" name=\"txtDailyRate\"", page);
                Assert.Contains("value=\"1\" name=\"txtPeriodPart\"", page);
            }
        }

        // Setup > Bank Master lists the three seeded Singapore banks (BANKMASTER's COUNTRY is the session's country name,
        // SINGAPORE, as the pages read it), and the employee bank tab's bank browse, N_BankMasterSetup.aspx?param=1, opens
        // and lists them too.
        [Fact]
        public void BankMasterListsTheSeededSingaporeBanks()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn());
                string page = site.PostBack("PayrollCodeSetup/BankMasterSetup.aspx", site.Get("PayrollCodeSetup/BankMasterSetup.aspx"), new Dictionary<string, string> { { "btnShowAll", "btnShowAll" } });
                string browse = site.Get("PayrollCodeSetup/N_BankMasterSetup.aspx?param=1");
                foreach (string bank in new[] { "<td>7171</td><td>001</td><td>DBS BANK LTD</td>", "<td>7339</td><td>501</td><td>OVERSEA-CHINESE BANKING CORPORATION</td>", "<td>7375</td><td>001</td><td>UNITED OVERSEAS BANK</td>" })
                {
                    Assert.Contains(bank, page);
                    Assert.Contains(bank, browse);
                }
            }
        }

        /// <summary>The grid row (tr) of a page that shows the cell text given.</summary>
        private static string GridRow(string html, string cell)
        {
            return Regex.Matches(html, "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value)
                .FirstOrDefault(r => r.Contains(">" + cell + "<")) ?? "";
        }

        /// <summary>The posted name of the control whose ID is id (inside a master page it is prefixed).</summary>
        private static string Name(string html, string id)
        {
            Match m = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            return m.Success ? m.Groups[1].Value : id;
        }
    }
}
