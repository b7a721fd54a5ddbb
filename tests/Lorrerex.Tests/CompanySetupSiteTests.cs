using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The company setup page (CompanySetup/CompanyGeneral, class WebForm2) over HTTP on the started program
    /// (host/start.sh), signed in as ADMIN.
    /// </summary>
    public class CompanySetupSiteTests
    {
        // New, then Save: the company, its 'C' address, its DEFAULT profile country row and 12 period locks are saved.
        [Fact]
        public void CompanyGeneralAddsACompanyWithItsAddressAndCountry()
        {
            string code = "CS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string start = DateTime.Now.AddSeconds(-1).ToString("yyyyMMdd HH:mm:ss");
            const string path = "CompanySetup/CompanyGeneral.aspx", p = "ctl00$cpCompany$";
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { p + "btnNew", "btnNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { p + "txtCompanyCode", code }, { p + "txtCompanyName", "Company " + code }, { p + "txtCompRegistration", "R" + code },
                        { p + "txtAddress1", "1 Setup Road" }, { p + "txtPostalCode", "123456" }, { p + "btnSave", "btnSave" },
                    });
                    Assert.DoesNotContain("Object reference", page);
                }
                DataTable company = Read("SELECT c.CompanyName, c.RegistrationNumber, a.Address1, a.Postal, a.Country, cc.PROFILECODE FROM COMPANIES c"
                    + " JOIN Addresses a ON a.CompanyCode = c.CompanyCode AND a.ADDRESSTYPE = 'C' JOIN Companies_Countries cc ON cc.CompanyCode = c.CompanyCode WHERE c.CompanyCode = '" + code + "'");
                Assert.Equal(1, company.Rows.Count);
                Assert.Equal("Company " + code + "|R" + code + "|1 Setup Road|123456|SINGAPORE|DEFAULT", string.Join("|", company.Rows[0].ItemArray));
                Assert.Equal("12", Read("SELECT COUNT(*) FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = '" + code + "'").Rows[0][0].ToString());
            }
            finally
            {
                Run("DELETE FROM COMPANIES WHERE CompanyCode = '" + code + "'", "DELETE FROM Addresses WHERE CompanyCode = '" + code + "'",
                    "DELETE FROM Companies_Countries WHERE CompanyCode = '" + code + "'", "DELETE FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = '" + code + "'",
                    "DELETE FROM Statutory WHERE CompanyCode = '" + code + "'", "DELETE FROM CODE WHERE CODE = '" + code + "' AND CATEGORY = 'COM'",
                    "DELETE FROM AUDITMAIN WHERE OP = 'INSERT' AND TABLENAME IN ('COMPANIES', 'ADDRESSES') AND USERID = 'ADMIN' AND TRANSTAMP >= '" + start + "'");
            }
        }

        // The statutory tab (Company_SatutaryReq): a CPF number typed after picking another company in the drop-down is
        // stored for that company (its boxes took a new generated ID at each post, and the Save found the number empty).
        [Fact]
        public void StatutoryNumberIsSavedForTheCompanyPicked()
        {
            string code = "SQ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@C", code }, { "@START", DateTime.Now.AddSeconds(-1).ToString("yyyyMMdd HH:mm:ss") } };
            const string path = "CompanySetup/Company_SatutaryReq.aspx", c = "ctl00$cpCompany$";
            Run(p, "INSERT INTO COMPANIES (CompanyCode, CompanyName, PROFILECODE) VALUES (@C, 'Company ' + @C, 'DEFAULT')",
                "INSERT INTO Companies_Countries (CompanyCode, Country, PROFILECODE) VALUES (@C, 'SINGAPORE', 'DEFAULT')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) SELECT @C, CODE, '0', COUNTRY FROM STATUTORY_CODES WHERE COUNTRY = 'SINGAPORE'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get(path);
                    Assert.Contains("selected=\"selected\" value=\"DEMO\"", page);
                    var pick = new Dictionary<string, string> { { c + "ddlCountry", "SINGAPORE" }, { c + "ddlCompanyCode", code } };
                    page = site.PostBack(path, page, new Dictionary<string, string>(pick) { { "__EVENTTARGET", c + "ddlCompanyCode" } });
                    string box = Regex.Match(Regex.Match(page, "<input[^>]*title=\"CPFACCNO\"[^>]*>").Value, "name=\"([^\"]+)\"").Groups[1].Value;
                    page = site.PostBack(path, page, new Dictionary<string, string>(pick) { { box, "T12345678901234" }, { c + "btnSave", "btnSave" } });
                    Assert.DoesNotContain("must be 15 character", page);
                }
                Assert.Equal("T12345678901234", Read("SELECT TRANSVALUE FROM STATUTORY WHERE COMPANYCODE = @C AND TRANSTYPE = 'CPFACCNO'", p).Rows[0][0].ToString());
            }
            finally
            {
                Run(p, "DELETE FROM COMPANIES WHERE CompanyCode = @C", "DELETE FROM Companies_Countries WHERE CompanyCode = @C", "DELETE FROM STATUTORY WHERE CompanyCode = @C",
                    "DELETE FROM AUDITMAIN WHERE TABLENAME = 'Statutory' AND USERID = 'ADMIN' AND TRANSTAMP >= @START");
            }
        }

        // Company Misc Parameter: a Save keeps the profile's stored OT ceiling basis (FIX RATE, 3), which its list offers.
        [Fact]
        public void CompanyMiscParameterSaveKeepsTheStoredOTCeilingBasis()
        {
            string profile = "MB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@P", profile } };
            Run(p, "INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD, OT_CEILING_BASIC) VALUES (@P, '6', 'F', '3')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_CompanyMiscParameter.aspx";
                    string page = SetupSiteTests.Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlProfileCode", profile }, { "__EVENTTARGET", "ctl00$cpCompany$ddlProfileCode" } });
                    Assert.Contains("<option selected=\"selected\" value=\"3\">FIX RATE</option>", page);
                    Assert.Contains("Record updated successfully.", SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtHoursWorkPerYr", "2288" } }));
                    Assert.Equal("3", Read("SELECT OT_CEILING_BASIC FROM PAYPARA1 WHERE PROFILECODE = @P", p).Rows[0][0].ToString().Trim());
                }
            }
            finally
            {
                Run(p, "DELETE FROM PAYPARA1 WHERE PROFILECODE = @P");
            }
        }

        // Password Setting: with another profile kept from an earlier tab, the profile chosen in the list is the one saved.
        [Fact]
        public void PasswordSettingSavesTheChosenProfilesRule()
        {
            string kept = "PK" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper(), chosen = "PC" + kept.Substring(2);
            var p = new Dictionary<string, object> { { "@K", kept }, { "@C", chosen } };
            Run(p, "INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD) VALUES (@K, '6', 'F'), (@C, '6', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string prorate = "CompanySetup/N_ProrateAllowanceSetup.aspx", path = "CompanySetup/N_PwdSetting.aspx", list = "ctl00$cpCompany$ddlProfileCode";
                    SetupSiteTests.Click(site, prorate, site.Get(prorate), null, new Dictionary<string, string> { { "ddlProfileCode", kept }, { "__EVENTTARGET", list } });
                    string page = SetupSiteTests.Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlProfileCode", chosen }, { "__EVENTTARGET", list } });
                    Assert.Contains("<option selected=\"selected\" value=\"" + chosen + "\"", page);
                    page = SetupSiteTests.Click(site, path, page, null, new Dictionary<string, string> { { "chkIsReUsePwCycle", "on" }, { "__EVENTTARGET", "ctl00$cpCompany$chkIsReUsePwCycle" } });
                    Assert.Contains("Record saved successfully.", SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtReUsePwdCycle", "5" } }));
                    DataTable rows = Read("SELECT PROFILECODE, REUSE_PW_CYCLE FROM PAYPARA1 WHERE PROFILECODE IN (@K, @C) ORDER BY PROFILECODE", p);
                    Assert.Equal(chosen + " 5|" + kept + " ", string.Join("|", rows.Rows.Cast<DataRow>().Select(r => r[0] + " " + Convert.ToString(r[1]).Trim())));
                }
            }
            finally
            {
                Run(p, "DELETE FROM PAYPARA1 WHERE PROFILECODE IN (@K, @C)");
            }
        }

        // OT Ceiling: Add New (as served: it clears hfID and shows Save) then Save adds a FIX RATE row.
        [Fact]
        public void OTCeilingAddsARowThroughAddNewAndSave()
        {
            var p = new Dictionary<string, object> { { "@LAST", Read("SELECT ISNULL(MAX(ID), 0) FROM OTCEILING").Rows[0][0] } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_OTCeiling.aspx";
                    string page = site.Get(path);
                    Assert.Contains("onclick=\"return AddNew();\"", page);
                    Assert.Contains("function AddNew() { document.getElementById('ctl00_cpCompany_hfID').value = ''; document.getElementById('ctl00_cpCompany_btnSave').style.display = '';", page);
                    string saved = SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "hfID", "" }, { "ddlCode", "NONE" }, { "ddlOTCeiling", "3" }, { "txtFixRate", "1.5" }, { "txtCeilingMax", "100" } });
                    Assert.Contains("Record saved successfully.", saved);
                    Assert.Equal("NONE 3 1.5", string.Join(" ", Read("SELECT CODE, OT_CEILING_BASIC, FIXRATE FROM OTCEILING WHERE ID > @LAST", p).Rows[0].ItemArray.Select(v => Convert.ToString(v).Trim())));
                }
            }
            finally
            {
                Run(p, "DELETE FROM OTCEILING WHERE ID > @LAST");
            }
        }

        // Companies Setup > Bank opens (DEMO, Singapore), and the employer bank page's Delete removes its company row.
        [Fact]
        public void CompaniesSetupBankOpensAndEmployerBankDeleteRemovesItsRow()
        {
            string code = "EB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@C", code } };
            Run(p, "INSERT INTO COMPANY_EMPLOYER_BANK (ER_BANK_CODE, BANK_ID, BANK_BRANCH, ACCOUNT_NO, COUNTRY, COMPANYCODE) VALUES (@C, '7171', '001', '1234567890', 'SINGAPORE', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    Assert.Contains("gvEmployerBank", site.Get("CompanySetup/Company_Bank.aspx"));
                    const string path = "CompanySetup/N_CompanyEmployerBankSetup.aspx";
                    string page = site.Get(path);
                    MatchCollection rows = Regex.Matches(page, "value=\"([^\"]*)\"[^>]*\\$txtEmployerBankCode\"");
                    int row = rows.Cast<Match>().ToList().FindIndex(m => m.Groups[1].Value == code);
                    Assert.True(row >= 0, page);
                    Assert.Contains("Record deleted successfully", SetupSiteTests.Click(site, path, page, "btnDelete", new Dictionary<string, string> { { "hfID", row.ToString() } }));
                    Assert.Equal(0, Read("SELECT * FROM COMPANY_EMPLOYER_BANK WHERE ER_BANK_CODE = @C", p).Rows.Count);
                }
            }
            finally
            {
                Run(p, "DELETE FROM COMPANY_EMPLOYER_BANK WHERE ER_BANK_CODE = @C");
            }
        }

        // Prorate Setup: the dialog's Add (as served, its script posts the dialog to the page's web method SaveData)
        // adds the allowance as a prorated one of the profile.
        [Fact]
        public void ProrateSetupAddsARowThroughItsDialog()
        {
            string profile = "PD" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@P", profile } };
            object prorate = Read("SELECT IS_PRORATE FROM ALLOWNCE WHERE ALLOW_CODE = 'TRANSPRT' AND [YEAR] = '2026'").Rows[0][0];
            Run(p, "INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD) VALUES (@P, '6', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_ProrateAllowanceSetup.aspx";
                    string page = site.Get(path);
                    Assert.Contains("onclick=\"return AddNewRecord();\"", page);
                    Assert.Contains("x.open('POST', 'N_ProrateAllowanceSetup.aspx/SaveData', false);", page);
                    var param = new List<string> { "\"ID\":\"\"", "\"CODE\":\"TRANSPRT\"", "\"NPL\":\"T\"", "\"ABS\":\"F\"", "\"ANN\":\"F\"", "\"SIC\":\"F\"", "\"NSP\":\"F\"",
                        "\"FMLR\":\"04\"", "\"ABSENT\":\"F\"", "\"GRP\":\"F\"", "\"FIXOT\":\"F\"", "\"PROFILECODE\":\"" + profile + "\"", "\"DEDUCT_CODE\":\"\"", "\"CrossRate\":\"\"" };
                    for (int i = 1; i <= 15; i++)
                        param.Add("\"OTH" + i + "\":\"\"");
                    var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + path + "/SaveData")
                    {
                        Content = new System.Net.Http.StringContent("{\"param\":{" + string.Join(",", param) + "}}", System.Text.Encoding.UTF8, "application/json")
                    };
                    Assert.Contains("Save Successful.", site.Send(request).Content.ReadAsStringAsync().Result);
                    Assert.Equal("TRANSPRT T", string.Join(" ", Read("SELECT PRORATE_CODE, IS_NPL FROM PPARA_PR WHERE PROFILECODE = @P", p).Rows[0].ItemArray.Select(v => Convert.ToString(v).Trim())));
                }
            }
            finally
            {
                Run(p, "DELETE FROM PPARA_PR WHERE PROFILECODE = @P", "DELETE FROM PAYPARA1 WHERE PROFILECODE = @P");
                Run(new Dictionary<string, object> { { "@V", prorate } }, "UPDATE ALLOWNCE SET IS_PRORATE = @V WHERE ALLOW_CODE = 'TRANSPRT' AND [YEAR] = '2026'");
            }
        }

        // Password Setting: a ticked minimum length holding text that is not a number shows the rule's message, and nothing is saved.
        [Fact]
        public void PasswordSettingRefusesANonNumericMinimumLength()
        {
            string profile = "PN" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@P", profile } };
            Run(p, "INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD) VALUES (@P, '6', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/N_PwdSetting.aspx", list = "ctl00$cpCompany$ddlProfileCode";
                    string page = SetupSiteTests.Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlProfileCode", profile }, { "__EVENTTARGET", list } });
                    page = SetupSiteTests.Click(site, path, page, null, new Dictionary<string, string> { { "chkIsMinPwChar", "on" }, { "__EVENTTARGET", "ctl00$cpCompany$chkIsMinPwChar" } });
                    Assert.Contains("Minimum Password Characters betwee Min 6 to Max 16", SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "txtMinPwChar", "abc" } }));
                    Assert.Equal("6", Convert.ToString(Read("SELECT MIN_PW_CHAR FROM PAYPARA1 WHERE PROFILECODE = @P", p).Rows[0][0]).Trim());
                }
            }
            finally
            {
                Run(p, "DELETE FROM PAYPARA1 WHERE PROFILECODE = @P");
            }
        }

        // Company Misc Parameter: opened with a profile kept from an earlier tab, the page shows that profile's own hours.
        [Fact]
        public void CompanyMiscParameterOpensTheKeptProfilesValues()
        {
            string profile = "MK" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@P", profile } };
            Run(p, "INSERT INTO PAYPARA1 (PROFILECODE, MIN_PW_CHAR, IS_COMPLEX_PWD, HRS_WRK_PERYR) VALUES (@P, '6', 'F', 2291)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string prorate = "CompanySetup/N_ProrateAllowanceSetup.aspx";
                    SetupSiteTests.Click(site, prorate, site.Get(prorate), null, new Dictionary<string, string> { { "ddlProfileCode", profile }, { "__EVENTTARGET", "ctl00$cpCompany$ddlProfileCode" } });
                    string page = site.Get("CompanySetup/N_CompanyMiscParameter.aspx");
                    Assert.Contains("<option selected=\"selected\" value=\"" + profile + "\"", page);
                    Match hours = Regex.Match(page, "<input[^>]*txtHoursWorkPerYr[^>]*>");
                    Assert.True(hours.Success, page);
                    Assert.Matches("value=\"2291(\\.0*)?\"", hours.Value);
                }
            }
            finally
            {
                Run(p, "DELETE FROM PAYPARA1 WHERE PROFILECODE = @P");
            }
        }
    }
}
