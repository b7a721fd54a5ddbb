using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The employee master in use (N_EMSDetails) changes an employee's number, signed in as ADMIN.</summary>
    public class EmployeeNumberSiteTests
    {
        [Fact]
        public void EmployeeMasterChangesTheEmployeeNumber()
        {
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string oldNo = "EO" + suffix, newNo = "EP" + suffix;
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, PAY_GROUP) " +
                "VALUES ('" + oldNo + "', 'EMS NEW NUMBER', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'STD')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES ('" + oldNo + "', '202001', 'AC')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_EMSDetails.aspx";
                    string page = site.Get(path);
                    // The change dialog posts the shown and the new number with its OK button.
                    string changed = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { Name(page, "input_oldempno"), oldNo }, { Name(page, "input_newempno"), newNo }, { Name(page, "btnChangeOk"), "btnChangeOk" },
                    });
                    Assert.Contains("alert('Success')", changed);
                    Assert.Equal("EMS NEW NUMBER", Convert.ToString(Read("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = '" + newNo + "'").Rows[0][0]).Trim());
                    Assert.Equal("AC", Convert.ToString(Read("SELECT EMP_STATUS FROM EMPSERV WHERE EMP_NO = '" + newNo + "'").Rows[0][0]).Trim());
                    Assert.Equal(0, Read("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO = '" + oldNo + "' UNION ALL SELECT EMP_NO FROM EMPSERV WHERE EMP_NO = '" + oldNo + "'").Rows.Count);
                }
            }
            finally
            {
                foreach (string no in new[] { oldNo, newNo })
                    Run("DELETE FROM EMPSERV WHERE EMP_NO = '" + no + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + no + "'");
            }
        }

        /// <summary>The posted name of the master page's control whose ID is id.</summary>
        private static string Name(string html, string id)
        {
            Match m = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            return m.Success ? m.Groups[1].Value : id;
        }
    }
}
