using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The bank listing and GL interface procedures of db/76_bankgl2.sql, driven from their pages over HTTP on the
    /// started program (host/start.sh), signed in as ADMIN.
    /// </summary>
    public class BankGlProcSiteTests
    {
        // The GL interface page (GL/N_GLIndex) of a multi-currency payroll (E_SETUP0 Currency = MULTI): the run takes
        // the pay items with their contract currency (SP_SELECTTRANSACTION_FULLTIME_MULTICURRENCY) and the standard
        // Excel report lists the paid employee's debit and credit lines.
        [Fact]
        public void MultiCurrencyGLReportHoldsTheDebitAndCreditLinesOfThePaidEmployee()
        {
            string emp = "GM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'",
                "DELETE FROM GLPARA WHERE CODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'Currency'",
            };
            DataTable settings = Read("SELECT CATEGORY, [PARAM], [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID' OR (CATEGORY = 'ePayroll' AND [PARAM] = 'Currency')");
            Run(cleanup);
            Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + emp + "')",
                "INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'Currency', 'MULTI')",
                "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GLFORMAT', '" + emp + "', 'Excel'), ('FILENAME', '" + emp + "', 'GL+[CODE]')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Ledger Lim', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY, FCURR_CODE) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 5432, 0, 'DEMO', '" + emp + "', 'USD')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY) VALUES ('" + emp + "', '202601', 'CC" + emp + "', 'DEMO')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CATEGORY, COMPANY) VALUES ('" + emp + "', '202601', 100, 'CC" + emp + "', '" + emp + "', 'DEMO')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'BASIC', '" + emp + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/N_GLIndex.aspx");
                    string report = site.PostBack("GL/N_GLIndex.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ckbCycle1$1", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "btnStandardReportExcel", "btnStandardReportExcel" },
                    });
                    Assert.True(report.Contains("D" + emp), System.Text.RegularExpressions.Regex.Match(report, "alert\\('[^']*'\\)|Exception[^<]*").Value);
                    Assert.Contains("C" + emp, report);
                    Assert.Contains("CC" + emp, report);
                }
            }
            finally
            {
                Run(cleanup);
                foreach (DataRow row in settings.Rows)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES (" + (row[0] is DBNull ? "NULL" : "'" + row[0].ToString().Replace("'", "''") + "'")
                        + ", '" + row[1].ToString().Replace("'", "''") + "', '" + row[2].ToString().Replace("'", "''") + "')");
            }
        }
    }
}
