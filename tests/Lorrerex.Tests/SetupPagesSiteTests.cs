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

        /// <summary>The posted name of the control whose ID is id (inside a master page it is prefixed).</summary>
        private static string Name(string html, string id)
        {
            Match m = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            return m.Success ? m.Groups[1].Value : id;
        }
    }
}
