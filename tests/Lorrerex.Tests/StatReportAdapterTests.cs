using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    // The statutory report adapters of 019 as their pages call them, on rows of the test's own that are removed again
    // afterwards: the employee list of the CPF return file (csWebCPFReturn).
    public class StatReportAdapterTests
    {
        private static void SessionWith(string period)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/AddOn/WebCPFReturn.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            context.Session["period_selection"] = period;
            context.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SCompanyCode = "ALL", SIsWageHIde = "N", WQUERY = "", XQuery = "", QueryParamTRX = "" };
            HttpContext.Current = context;
        }

        // The CPF return file's employee list (OpenTableRptWebCPFReturnTRX): an employee paid under the chosen CPF
        // account in the period is listed with his total CPF and his CPF ordinary wage. Without the mends the query
        // failed and the list was empty, and the wage counted once for each of his pay lines.
        [Fact]
        public void CpfReturnListsTheEmployeePaidUnderTheAccountWithHisTotalCpf()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'CRT1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'CRT1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CRT1'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_GROUP, FUND_AC_NO) VALUES ('CRT1', 'Cpf Return One', 'STD', 'S1234567A')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE) VALUES ('CRT1', '202601', 'E', 3000, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, TRIAL_RUN) VALUES " +
                "('202601', 'E', 'CRT1', 'BASIC', 'WAGES', 3000, 0, 'CRT9', 'F'), ('202601', 'E', 'CRT1', 'TOTAL_CPF', 'WAGES', 600, 0, 'CRT9', 'F')");
            SessionWith("202601");
            try
            {
                HttpContext.Current.Session["csCPFReturnToken"] = new Lorrerex.eSolution.ePayroll.Adapter.csCPFReturnToken { ssAccNo = "CRT9" };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturn();
                adapter.FillInVariable();
                DataTable list = adapter.OpenTableRptWebCPFReturnTRX(Token, "EMPTRX");
                Assert.NotNull(list);
                DataRow row = Assert.Single(list.Rows.Cast<DataRow>());
                Assert.Equal("CRT1", row["EMP_NO"].ToString().Trim());
                Assert.Equal(600m, Convert.ToDecimal(row["TOTAL_CPF"]));
                Assert.Equal(3000m, Convert.ToDecimal(row["CPFOWWAGE"]));
            }
            finally
            {
                HttpContext.Current = null;
                Run(cleanup);
            }
        }
    }
}
