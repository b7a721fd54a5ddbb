using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The utility jobs of the ePayroll site (019 Utility) over HTTP, signed in as a user of the
    /// administrator group. Needs the host running (host/start.sh).
    /// </summary>
    public class UtilitySiteTests
    {
        private static DbConnect Open()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            return db;
        }

        [Fact]
        public void TerminateInactiveStaffTerminatesTheTickedEmployee()
        {
            // An employee of its own without pay: listed as inactive, ticked alone and terminated.
            string empNo = "TI" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, DOB, RETIRE_AGE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Inactive Test', 'ADM', '20200101', '19800615', '63', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Utility/TerminateInactiveStaff.aspx";
                    string list = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "txtInactiveBy", "90" }, { "btnGenerateInActiveStaff", "Generate" } });
                    Match box = Regex.Match(list, "<input[^>]*value=\"" + empNo + "\"[^>]*>");
                    Assert.True(box.Success, "the employee is not listed as inactive");
                    string name = Regex.Match(box.Value, "name=\"([^\"]+)\"").Groups[1].Value;

                    string done = site.PostBack(path, list, new Dictionary<string, string>
                    {
                        { "txtInactiveBy", "90" }, { "txtTerminationDate", "2026-01-31" }, { name, empNo }, { "btnConfirmTerminate", "Yes" },
                    });
                    Assert.Contains("Terminate process completed.", done);
                }
                DataTable employee = new DataTable();
                Assert.True(db.FillTable("SELECT E.TERMINATION_STATUS, E.REASON_TERMINATE_CODE, T.TERMINATION_DATE FROM EMPLOYEE E JOIN TERMINATION T ON T.EMP_NO = E.EMP_NO WHERE E.EMP_NO = @EMP", false, ref employee, p), db.ErrMsg);
                Assert.Equal(1, employee.Rows.Count);
                Assert.Equal("TD", employee.Rows[0]["TERMINATION_STATUS"].ToString().Trim());
                Assert.Equal("PURGE", employee.Rows[0]["REASON_TERMINATE_CODE"].ToString().Trim());
                Assert.Equal(new DateTime(2026, 1, 31), Convert.ToDateTime(employee.Rows[0]["TERMINATION_DATE"]));
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM TERMINATION WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }
    }
}
