using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>The runs of the data import page (AddOn/WebImportModOS) over HTTP.</summary>
    public class ImportRunTests
    {
        private readonly string code = "X" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        /// <summary>
        /// The terminate button: an employee with a termination date and no termination record gets one, and his
        /// monthly service records take the status of the termination's period (resigned in it, terminated after it).
        /// </summary>
        [Fact]
        public void TerminateRunRecordsTheTerminationAndMarksTheServiceRecords()
        {
            string[] cleanup =
            {
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + code + "'", "DELETE FROM TERMINATION WHERE EMP_NO = '" + code + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + code + "'",
            };
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('" + code + "', 'TERMINATE RUN TEST', '" + code + "', '2020-02-01', '2026-03-15', 'DEMO', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES ('" + code + "', '202602', 'AC')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES ('" + code + "', '202603', 'AC')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, EMP_STATUS) VALUES ('" + code + "', '202604', 'AC')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "AddOn/WebImportModOS.aspx";
                    string page = site.Get(path);
                    Assert.Contains("btnProcTerminate", page);
                    site.PostBack(path, page, new Dictionary<string, string> { { "btnProcTerminate", "btnProcTerminate" } });
                }
                Assert.Equal(1, TestDatabase.Read("SELECT EMP_NO FROM TERMINATION WHERE EMP_NO = '" + code + "'").Rows.Count);
                Dictionary<string, string> status = TestDatabase.Read("SELECT PERIOD, EMP_STATUS FROM EMPSERV WHERE EMP_NO = '" + code + "'").Rows.Cast<DataRow>()
                    .ToDictionary(r => r["PERIOD"].ToString().Trim(), r => r["EMP_STATUS"].ToString().Trim());
                Assert.Equal("AC", status["202602"]);
                Assert.Equal("RE", status["202603"]);
                Assert.Equal("TD", status["202604"]);
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }
    }
}
