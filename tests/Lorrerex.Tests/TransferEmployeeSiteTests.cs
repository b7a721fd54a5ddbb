using System;
using System.Collections.Generic;
using System.Data;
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

        // With leave ticked: the employee's leave application and its leave day stand under the new number, the day
        // linked to the new application's ID.
        [Fact]
        public void TransferWithLeaveLinksTheLeaveDaysToTheNewApplications()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var numbers = new Dictionary<string, object> { { "@A", "TL" + id }, { "@B", "TM" + id } };
            string[] cleanup =
            {
                "DELETE FROM LEAV_TRX WHERE EMPCODE IN (@A, @B)", "DELETE FROM EMPLEAVE WHERE EMPCODE IN (@A, @B)",
                "DELETE FROM AUDITMAIN WHERE EMP_NO IN (@A, @B)", "DELETE FROM EMPLOYEE WHERE EMP_NO IN (@A, @B)",
            };
            Run(numbers, cleanup);
            Run(numbers, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES (@A, 'Leave Tan', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO EMPLEAVE (EMPCODE, LEAVE_CODE, START_DATE, END_DATE, APRROVED) VALUES (@A, 'ANNU', '2026-01-14', '2026-01-14', 'Y')",
                "INSERT INTO LEAV_TRX (ID, EMPCODE, LEAVE_CODE, [DATE], [DAY], APPROVED) SELECT MAX(ID), @A, 'ANNU', '2026-01-14', 1, 'Y' FROM EMPLEAVE WHERE EMPCODE = @A");
            try
            {
                Assert.Contains("Completed...", Transfer(numbers, "chkLeave", ""));
                Assert.Equal(1, Read("SELECT * FROM EMPLEAVE L INNER JOIN LEAV_TRX T ON T.ID = L.ID AND T.EMPCODE = L.EMPCODE WHERE L.EMPCODE = @B AND L.LEAVE_CODE = 'ANNU' AND T.[DAY] = 1" +
                    " AND L.ID > (SELECT MAX(ID) FROM EMPLEAVE WHERE EMPCODE = @A)", numbers).Rows.Count);
                Assert.Equal(1, Read("SELECT * FROM LEAV_TRX WHERE EMPCODE = @A", numbers).Rows.Count);
            }
            finally
            {
                Run(numbers, cleanup);
            }
        }

        // With career ticked: a DBTRANS career record at the effective date from the latest service record, the service
        // record's code, and the employment fields reset to the company's PAYPARA1 defaults (retire age 63 and probation 6 months, for the test).
        [Fact]
        public void TransferWithCareerAddsTheTransferCareerRecord()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var numbers = new Dictionary<string, object> { { "@A", "TC" + id }, { "@B", "TD" + id } };
            string[] cleanup =
            {
                "DELETE FROM EMP_PROS WHERE EMP_NO IN (@A, @B)", "DELETE FROM EMPSERV WHERE EMP_NO IN (@A, @B)",
                "DELETE FROM AUDITMAIN WHERE EMP_NO IN (@A, @B)", "DELETE FROM EMPLOYEE WHERE EMP_NO IN (@A, @B)",
            };
            Run(numbers, cleanup);
            DataRow profile = Read("SELECT RETIRE_AGE, PROBATION_PRD FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'").Rows[0];
            Run(numbers, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, RETIRE_AGE, PROBATION_PRD) VALUES (@A, 'Career Ong', 'DEMO', 'DEMO', '2015-03-01', 62, 3)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES (@A, '202602', 'DEMO', 5200, 'FIN')",
                "UPDATE PAYPARA1 SET RETIRE_AGE = 63, PROBATION_PRD = 6 WHERE PROFILECODE = 'DEFAULT'");
            try
            {
                Assert.Contains("Completed...", Transfer(numbers, "chkCareer", "2026-02-01"));
                Assert.Equal(1, Read("SELECT * FROM EMP_PROS WHERE EMP_NO = @B AND EMP_CODE = @B AND CODE = 'DBTRANS' AND PAY_EFFECTIVE_DATE = '2026-02-01' AND NEW_SALARY = 5200" +
                    " AND DEPARTMENT = 'FIN' AND COMPANYCODE = 'DEMO'", numbers).Rows.Count);
                Assert.Equal(1, Read("SELECT * FROM EMPSERV WHERE EMP_NO = @B AND CODE = 'DBTRANS' AND EFFECTIVE_DATE = '2026-02-01'", numbers).Rows.Count);
                Assert.Equal(1, Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @B AND RETIRE_AGE = 63 AND PROBATION_PRD = 6 AND CONFIRM_ON_DATE = '2026-08-01' AND CONFIRM_DUE_DATE = '2026-07-31'", numbers).Rows.Count);
            }
            finally
            {
                Run(numbers, cleanup);
                Run(new Dictionary<string, object> { { "@R", profile["RETIRE_AGE"] }, { "@P", profile["PROBATION_PRD"] } }, "UPDATE PAYPARA1 SET RETIRE_AGE = @R, PROBATION_PRD = @P WHERE PROFILECODE = 'DEFAULT'");
            }
        }

        // With AD ids held by one employee only (E_SETUP0 ad_id_duplicate_type 1): the new number keeps the AD id, the source
        // employee gives his up.
        [Fact]
        public void TransferMovesTheAdIdToTheNewNumber()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var numbers = new Dictionary<string, object> { { "@A", "TW" + id }, { "@B", "TX" + id }, { "@W", "AD" + id } };
            string[] cleanup =
            {
                "DELETE FROM AUDITMAIN WHERE EMP_NO IN (@A, @B)", "DELETE FROM EMPLOYEE WHERE EMP_NO IN (@A, @B)",
                "DELETE FROM E_SETUP0 WHERE [PARAM] = 'ad_id_duplicate_type' AND CATEGORY = 'ePayroll'",
            };
            DataTable kept = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'ad_id_duplicate_type' AND CATEGORY = 'ePayroll'");
            Run(numbers, cleanup);
            Run(numbers, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, WIN_ID) VALUES (@A, 'Ad Lee', 'DEMO', 'DEMO', '2015-03-01', @W)",
                "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('ad_id_duplicate_type', 'ePayroll', '1')");
            try
            {
                Assert.Contains("Completed...", Transfer(numbers, "chkIsPayrollTrax", ""));
                Assert.Equal(1, Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @B AND WIN_ID = @W", numbers).Rows.Count);
                Assert.Equal(1, Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @A AND WIN_ID IS NULL", numbers).Rows.Count);
            }
            finally
            {
                Run(numbers, cleanup);
                foreach (DataRow row in kept.Rows)
                    Run(new Dictionary<string, object> { { "@V", row[0] } }, "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('ad_id_duplicate_type', 'ePayroll', @V)");
            }
        }

        private static string Transfer(Dictionary<string, object> numbers, string option, string effectiveDate)
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                return site.Post("Utility/TransferEmployeeRecord.aspx", new Dictionary<string, string>
                {
                    { "__EVENTTARGET", "pbProgress" }, { "ddlTargetDatabase", "DEMO" }, { "ddlCompany", "DEMO" }, { "ddlEmpNo", (string)numbers["@A"] },
                    { "txtTargetEmpNo", (string)numbers["@B"] }, { option, "on" }, { "dtpEffectiveDate", effectiveDate },
                });
            }
        }
    }
}
