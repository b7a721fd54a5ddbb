using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The error logs the GL interface and the payslip show where their run stops, over HTTP as ADMIN.</summary>
    public class ErrorLogReportSiteTests
    {
        /// <summary>
        /// The GL interface run (GL/N_GLIndex) of an employee whose pay item has no GL code mapping (no GLHEADER_NEW row
        /// for his category) writes GLERRORLOG and leads to GL/GLErrorLogReport, which lists the log's rows.
        /// </summary>
        [Fact]
        public void GLRunOfAnUnmappedPayItemShowsItsErrorLog()
        {
            string emp = "GE" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM GLERRORLOG WHERE ERRORDESCRIPTION LIKE '%" + emp + "%'", "DELETE FROM GLPARA WHERE CODE = '" + emp + "'",
            };
            DataTable ledger = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + emp + "')",
                "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GLFORMAT', '" + emp + "', 'Excel'), ('FILENAME', '" + emp + "', 'GL+[CODE]')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Ledger Low', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 4321, 0, 'DEMO', '" + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY) VALUES ('" + emp + "', '202601', 'CC" + emp + "', 'DEMO')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CATEGORY, COMPANY) VALUES ('" + emp + "', '202601', 100, 'CC" + emp + "', '" + emp + "', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/N_GLIndex.aspx");
                    string log = site.PostBack("GL/N_GLIndex.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ckbCycle1$1", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "btnStandardReportExcel", "btnStandardReportExcel" },
                    });
                    Assert.True(log.Contains("Error Description"), System.Text.RegularExpressions.Regex.Match(log, "alert\\('[^']*'\\)|Exception[^<]*").Value);
                    // the log's rows, the credit and the debit side the run found no account for
                    Assert.Matches(">Employee: " + emp + " Unable to locate GLCODE for PAYCODE: BASIC for Category: +DR/CR: C<", log);
                    Assert.Matches(">Employee: " + emp + " Unable to locate GLCODE for PAYCODE: BASIC for Category: +DR/CR: D<", log);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }
    }
}
