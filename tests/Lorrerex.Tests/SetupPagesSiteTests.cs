using System;
using System.Collections.Generic;
using System.Data;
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
    }
}
