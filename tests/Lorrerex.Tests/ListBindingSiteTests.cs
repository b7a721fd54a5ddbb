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
        /// <summary>The page's form as a browser posts it (inputs and the selected option of each list), with the given fields over it.</summary>
        private static Dictionary<string, string> Form(string html, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input\\b[^>]*type=\"(?:text|hidden)\"[^>]*>"))
            {
                Match name = Regex.Match(m.Value, "name=\"([^\"]+)\""), value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                if (name.Success)
                    form[name.Groups[1].Value] = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : "";
            }
            foreach (Match m in Regex.Matches(html, "(?s)<select\\b[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>"))
                foreach (Match o in Regex.Matches(m.Groups[2].Value, "<option\\b([^>]*)value=\"([^\"]*)\""))
                    if (o.Groups[1].Value.Contains("selected") || !form.ContainsKey(m.Groups[1].Value))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(o.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key] = f.Value;
            return form;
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
                    site.PostBack(path, page, Form(page, new Dictionary<string, string> { { box, "NEW" + code }, { "ctl00$cpCompany$btnSave", "btnSave" } }));
                }
                Assert.Equal("NEW" + code, Read("SELECT TRANSVALUE FROM STATUTORY WHERE TRANSTYPE = @CODE", p).Rows[0][0].ToString());
            }
            finally
            {
                Run(p, "DELETE FROM AUDITMAIN WHERE TABLENAME = 'STATUTORY' AND FIELDNAME = 'TransValue [' + @CODE + ']'",
                    "DELETE FROM STATUTORY WHERE TRANSTYPE = @CODE", "DELETE FROM STATUTORY_CODES WHERE CODE = @CODE");
            }
        }
    }
}
