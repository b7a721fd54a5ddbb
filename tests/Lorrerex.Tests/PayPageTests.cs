using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    // The pay pages of 019 (src/Payroll): the bank transaction split of an employee's pay (banktrx, N_BankTrax)
    // loads its saved splits and each split's bank name through PayrollRunAdapter.
    public class PayPageTests
    {

        private static void Run(DbConnect db, params string[] sql)
        {
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
        }

        [Fact]
        public void BankSplitLoadsTheCycleSplitsInOrderWithTheNameOfTheEmployeesBank()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = 'PAYT1'", "DELETE FROM EMP_BNK WHERE EMP_NO = 'PAYT1'", "DELETE FROM BANKMASTER WHERE BANK_ID = 'PTB1'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO BANKMASTER (BANK_ID, BankName) VALUES ('PTB1', 'Pay Test Bank')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_AC_NO, PERCENT_) VALUES ('PAYT1', 'PTB1', '111', 60)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, TRXID, BANK_ID, BANK_AC_NO, CURR_CODE, TRAN_AMT, BANK_AMT, EX_RATE) VALUES " +
                "('PAYT1', '202405', 'M', 2, 'CASH', '', 'SGD', 400, 400, 1), ('PAYT1', '202405', 'M', 1, 'PTB1', '111', 'SGD', 600, 600, 1), " +
                "('PAYT1', '202405', 'B', 1, 'PTB1', '111', 'SGD', 90, 90, 1)");
            // The adapter is a Page: made outside the request context (a Page made inside one reads the site's web.config).
            var run = new PayrollRunAdapter();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Payroll/banktrx.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            try
            {
                run.OpenDB();
                DataTable dt = new DataTable();
                Assert.True(run.GetBankTRXData("202405", "M", "PAYT1", ref dt));
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal("PTB1", dt.Rows[0]["BANK_ID"].ToString().Trim());
                Assert.Equal(600d, System.Convert.ToDouble(dt.Rows[0]["TRAN_AMT"]));
                Assert.Equal("Pay Test Bank", run.GetBankName("PAYT1", "PTB1", "111"));
                // An account the employee no longer holds has no name (the page shows "-->NONE").
                Assert.Equal("", run.GetBankName("PAYT1", "PTB1", "999"));
            }
            finally
            {
                run.CloseDB();
                HttpContext.Current = null;
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        [Fact]
        public void LastPeriodOfAPayPeriodIsThePreviousMonth()
        {
            var run = new PayrollRunAdapter();
            Assert.Equal("202602", run.GetLastPeriod("202603"));
            Assert.Equal("202512", run.GetLastPeriod("202601"));
        }

        [Fact]
        public void QueryReportWithOneNumericLikeRowFindsTheEmployee()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM REPORTDTL WHERE REPORTID = '99901'", "DELETE FROM EMPSERV WHERE EMP_NO = 'PAYT9'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PAYT9'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPENDENT_CHILD) VALUES ('PAYT9', 'Pay Test Nine', 27)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD) VALUES ('PAYT9', '209912')",
                "INSERT INTO REPORTDTL (REPORTID, FIELDID, TABLENAME, COLUMNNAME, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RELTYPE) VALUES ('99901', '1', 'EMPLOYEE', 'DEPENDENT_CHILD', 'Like', 'INT', '27', '---')");
            var run = new PayrollRunAdapter();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/ReportFlex/ReportQueryIndex.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            context.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Period = "209912" };
            HttpContext.Current = context;
            try
            {
                run.OpenDB();
                DataTable dt = new DataTable();
                Assert.True(run.GetQueryReport(ref dt, false, new ReportWriterProfileItem { ReportId = 99901, Period = "209912" }), run.DB.ErrMsg);
                Assert.Single(dt.Select("EMP_NO = 'PAYT9'"));
            }
            finally { run.CloseDB(); HttpContext.Current = null; Run(db, cleanup); db.CloseConnection(); }
        }
}
}
