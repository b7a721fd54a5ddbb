using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The GL interface page (GL/N_GLIndex) over HTTP: its standard Excel report of a ledger with no layout of its own.
    /// </summary>
    public class GlSiteTests
    {
        // Two employees of one category, cycle E of 202601: the first allocated 60/40 over two cost centres (COSTCTR), the
        // second 100 % on the second. The run splits the first one's profit-and-loss line (GLCODE type P) by his
        // allocation and, the report being Excel, keeps each employee's lines apart; the balance-sheet credit (type B)
        // stays whole, one per employee.
        [Fact]
        public void StandardExcelGLSplitsAnAllocatedEmployeeOverHisCostCentres()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            string gl = "GS" + key, one = "GA" + key, two = "GB" + key, cat = "K" + key;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE IN ('" + one + "', '" + two + "')", "DELETE FROM EMPSERV WHERE EMP_NO IN ('" + one + "', '" + two + "')",
                "DELETE FROM COSTCTR WHERE EMPCODE IN ('" + one + "', '" + two + "')", "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + cat + "'",
                "DELETE FROM GLCODE WHERE GLCODE IN ('D" + key + "', 'C" + key + "')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('" + one + "', '" + two + "')",
                "DELETE FROM GLPARA WHERE CODE = '" + gl + "'",
            };
            DataTable ledger = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
            Run(cleanup);
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + gl + "')",
                "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GLFORMAT', '" + gl + "', 'Excel'), ('FILENAME', '" + gl + "', 'GL+[CODE]')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + one + "', 'Split Sim', 'DEMO', '2020-01-01'), ('" + two + "', 'Whole Wan', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY) VALUES ('202601', 'E', '" + one + "', 'BASIC', 'WAGES', 4321, 0, 'DEMO', '" + cat + "'), ('202601', 'E', '" + two + "', 'BASIC', 'WAGES', 2750, 0, 'DEMO', '" + cat + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY, CATEGORY) VALUES ('" + one + "', '202601', 'X1" + key + "', 'DEMO', '" + cat + "'), ('" + two + "', '202601', 'X2" + key + "', 'DEMO', '" + cat + "')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CATEGORY, COMPANY) VALUES ('" + one + "', '202601', 60, 'X1" + key + "', '" + cat + "', 'DEMO'), ('" + one + "', '202601', 40, 'X2" + key + "', '" + cat + "', 'DEMO'), ('" + two + "', '202601', 100, 'X2" + key + "', '" + cat + "', 'DEMO')",
                "INSERT INTO GLCODE (GLCODE, GLTYPE, [DESC]) VALUES ('D" + key + "', 'P', 'Salaries'), ('C" + key + "', 'B', 'Accrued salaries')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + key + "', 'C" + key + "', 'BASIC', '" + cat + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/N_GLIndex.aspx");
                    byte[] file = site.PostBackForFile("GL/N_GLIndex.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ckbCycle1$1", "E" }, { "ddlFromEmployee", one }, { "ddlToEmployee", two },
                        { "btnStandardReportExcel", "btnStandardReportExcel" },
                    });
                    string text = WebSite.WorkbookText(file);
                    Assert.True(text.Contains(one + "\t\tX1" + key + "\tBASIC\tD" + key + "\tSalaries\tD\t2592.6\t0\t"), text);
                    Assert.Contains(one + "\t\tX2" + key + "\tBASIC\tD" + key + "\tSalaries\tD\t1728.4\t0\t", text);
                    Assert.Contains(two + "\t\tX2" + key + "\tBASIC\tD" + key + "\tSalaries\tD\t2750\t0\t", text);
                    Assert.Contains(one + "\t\t\tBASIC\tC" + key + "\tAccrued salaries\tC\t0\t4321\t", text);
                    Assert.Contains(two + "\t\t\tBASIC\tC" + key + "\tAccrued salaries\tC\t0\t2750\t", text);
                    Assert.DoesNotContain("7071", text);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in ledger.Rows)
                    Run(new Dictionary<string, object> { { "@V", row[0].ToString() } }, "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', @V)");
            }
        }
    }
}
