using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Jobs whose selection list is bound to a table by the markup's DataTextField/DataValueField (the list showed
    /// "System.Data.DataRowView" and the job filtered on it), driven over HTTP on the started program as ADMIN.
    /// </summary>
    public class ListBindingSiteTests
    {
        /// <summary>The page's form as a browser posts it (inputs, checked boxes, each list's selected option), with the fields (by control ID) over it.</summary>
        private static Dictionary<string, string> Form(string html, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input\\b[^>]*>"))
            {
                string type = Regex.Match(m.Value, "type=\"(\\w+)\"").Groups[1].Value.ToLower();
                Match name = Regex.Match(m.Value, "name=\"([^\"]+)\""), value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                if (!name.Success || type == "submit" || type == "button" || type == "image" || type == "file" || ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked")))
                    continue;
                form[name.Groups[1].Value] = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : type == "checkbox" || type == "radio" ? "on" : "";
            }
            foreach (Match m in Regex.Matches(html, "(?s)<select\\b[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>"))
                foreach (Match o in Regex.Matches(m.Groups[2].Value, "<option\\b([^>]*)value=\"([^\"]*)\""))
                    if (o.Groups[1].Value.Contains("selected") || !form.ContainsKey(m.Groups[1].Value))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(o.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
            {
                Match name = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(f.Key) + ")\"");
                form[name.Success ? name.Groups[1].Value : f.Key] = f.Value;
            }
            return form;
        }

        /// <summary>Posts the page's form back with the fields (by control ID) changed.</summary>
        private static string Post(WebSite site, string path, string html, IDictionary<string, string> fields)
        {
            return site.PostBack(path, html, Form(html, fields));
        }

        [Fact]
        public void CompanyStatutorySavesTheNumberUnderTheChosenCountry()
        {
            // A statutory number of DEMO under Singapore; the save updates the rows of the country the list names.
            string code = "LB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@CODE", code } };
            Run(p, "INSERT INTO STATUTORY_CODES (CODE, COUNTRY, CODEDESC) VALUES (@CODE, 'SINGAPORE', 'LIST BINDING TEST')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', @CODE, 'OLD', 'SINGAPORE')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CompanySetup/Company_SatutaryReq.aspx";
                    string page = site.Get(path);
                    string box = Regex.Match(Regex.Match(page, "<input[^>]*title=\"" + code + "\"[^>]*>").Value, "name=\"([^\"]+)\"").Groups[1].Value;
                    Assert.NotEqual("", box);
                    Post(site, path, page, new Dictionary<string, string> { { box, "NEW" + code }, { "btnSave", "btnSave" } });
                }
                Assert.Equal("NEW" + code, Read("SELECT TRANSVALUE FROM STATUTORY WHERE TRANSTYPE = @CODE", p).Rows[0][0].ToString());
            }
            finally
            {
                Run(p, "DELETE FROM AUDITMAIN WHERE TABLENAME = 'STATUTORY' AND FIELDNAME = 'TransValue [' + @CODE + ']'",
                    "DELETE FROM STATUTORY WHERE TRANSTYPE = @CODE", "DELETE FROM STATUTORY_CODES WHERE CODE = @CODE");
            }
        }

        [Fact]
        public void EmployeeMiscTabSavesTheServicePointAllowanceChosen()
        {
            // The list offers the year's allowances by code; the save keeps the chosen code as the employee's service code.
            string empNo = "LB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            Run(p, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) " +
                "VALUES (@EMP, 'LIST BINDING TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSMisc.aspx";
                    string page = site.Get(path);
                    page = Post(site, path, page, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    string saved = Post(site, path, page, new Dictionary<string, string> { { "ddlAllowCode", "TRANSPRT" }, { "btnSave", "btnSave" } });
                    Assert.Contains("Record saved successfully.", saved);
                }
                Assert.Equal("TRANSPRT", Read("SELECT SERVICE_CODE FROM EMPLOYEE WHERE EMP_NO = @EMP", p).Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(p, "DELETE FROM EMPMISC WHERE EMP_NO = @EMP", "DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP");
            }
        }
    }
}
