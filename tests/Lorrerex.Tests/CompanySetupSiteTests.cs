using System;
using System.Collections.Generic;
using System.Data;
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
    }
}
