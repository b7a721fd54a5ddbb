using System;
using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The employee transfer (Utility/TransferEmployeeRecord) over HTTP on the started program, signed in as ADMIN.</summary>
    public class TransferEmployeeSiteTests
    {
        // A transfer into the login company's own database (DEMO) under a new employee number, with the payroll
        // transactions: the employee, his service record and pay row stand under the new number, with the audit.
        [Fact]
        public void TransferCopiesTheEmployeeToANewNumberInTheSameDatabase()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "TR" + id, dest = "TN" + id;
            var numbers = new Dictionary<string, object> { { "@A", emp }, { "@B", dest } };
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B)", "DELETE FROM EMPSERV WHERE EMP_NO IN (@A, @B)",
                "DELETE FROM AUDITMAIN WHERE EMP_NO IN (@A, @B)", "DELETE FROM EMPLOYEE WHERE EMP_NO IN (@A, @B)",
            };
            Run(numbers, cleanup);
            Run(numbers, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES (@A, 'Transfer Lim', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@A, '202601', 'DEMO', 4100)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', @A, 'DEMO', 'BASIC', 'WAGES', 4100, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string page = "Utility/TransferEmployeeRecord.aspx";
                    string html = site.Post(page, new Dictionary<string, string>
                    {
                        { "__EVENTTARGET", "pbProgress" }, { "ddlTargetDatabase", "DEMO" }, { "ddlCompany", "DEMO" }, { "ddlEmpNo", emp },
                        { "txtTargetEmpNo", dest }, { "chkIsPayrollTrax", "on" },
                    });
                    Assert.Contains("Completed...", html);
                }
                Assert.Equal("Transfer Lim", Read("SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @B AND COMPANYCODE = 'DEMO'", numbers).Rows[0][0]);
                Assert.Equal(1, Read("SELECT * FROM EMPSERV WHERE EMP_NO = @B AND NEW_SALARY = 4100", numbers).Rows.Count);
                Assert.Equal(1, Read("SELECT * FROM P_HTRX WHERE EMPCODE = @B AND PAYCODE = 'BASIC' AND AMT_EE = 4100", numbers).Rows.Count);
                Assert.Equal(1, Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @A", numbers).Rows.Count);
                Assert.Equal(2, Read("SELECT * FROM AUDITMAIN WHERE EMP_NO = @B AND OP = 'TRANSFERED' AND FIELDNAME IN ('TRANSFER FROM. DEMO', 'TRANSFER TO: [DEMO]')", numbers).Rows.Count);
            }
            finally
            {
                Run(numbers, cleanup);
            }
        }
    }
}
