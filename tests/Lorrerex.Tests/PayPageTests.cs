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

        private static void QuerySession(string period)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/ReportFlex/ReportQueryIndex.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            context.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Period = period };
            HttpContext.Current = context;
        }

        // The query report (PayrollRunAdapter.OpenQueryReport) whose first of two criteria is a number with Like.
        [Fact]
        public void QueryReportWhoseFirstOfTwoRowsIsANumericLikeFindsTheEmployee()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM REPORTDTL WHERE REPORTID = '99921'", "DELETE FROM EMPSERV WHERE EMP_NO = 'R2QT1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'R2QT1'" };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPENDENT_CHILD) VALUES ('R2QT1', 'Query Two', 27)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD) VALUES ('R2QT1', '209912')",
                "INSERT INTO REPORTDTL (REPORTID, FIELDID, TABLENAME, COLUMNNAME, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RELTYPE) VALUES ('99921', '1', 'EMPLOYEE', 'DEPENDENT_CHILD', 'Like', 'INT', '27', 'AND')",
                "INSERT INTO REPORTDTL (REPORTID, FIELDID, TABLENAME, COLUMNNAME, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RELTYPE) VALUES ('99921', '2', 'EMPLOYEE', 'EMP_NO', '=', 'NVARCHAR', 'R2QT1', '---')");
            var run = new PayrollRunAdapter();
            QuerySession("209912");
            try
            {
                run.OpenDB();
                Assert.True(run.OpenQueryReport(new ReportWriterProfileItem { ReportId = 99921, Period = "209912" }, "QueryTable", false), run.DB.ErrMsg);
                Assert.Single(run.DB.dbDataSet.Tables["QueryTable"].Select("EMP_NO = 'R2QT1'"));
            }
            finally { run.CloseDB(); HttpContext.Current = null; Run(db, cleanup); db.CloseConnection(); }
        }

        // The query report with an empty date and equals finds the employee without that date (IS NULL).
        [Fact]
        public void QueryReportOnAnEmptyDateWithEqualsFindsTheEmployeeWithoutThatDate()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM REPORTDTL WHERE REPORTID = '99922'", "DELETE FROM EMPSERV WHERE EMP_NO = 'R2QT2'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'R2QT2'" };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('R2QT2', 'Still Employed')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD) VALUES ('R2QT2', '209912')",
                "INSERT INTO REPORTDTL (REPORTID, FIELDID, TABLENAME, COLUMNNAME, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RELTYPE) VALUES ('99922', '1', 'EMPLOYEE', 'TERMINATION_DATE', '=', 'DATETIME', '', '---')");
            var run = new PayrollRunAdapter();
            QuerySession("209912");
            try
            {
                run.OpenDB();
                Assert.True(run.OpenQueryReport(new ReportWriterProfileItem { ReportId = 99922, Period = "209912" }, "QueryTable", false), run.DB.ErrMsg);
                Assert.Single(run.DB.dbDataSet.Tables["QueryTable"].Select("EMP_NO = 'R2QT2'"));
            }
            finally { run.CloseDB(); HttpContext.Current = null; Run(db, cleanup); db.CloseConnection(); }
        }

        // The query report of the pay pages (PayrollRunAdapter.GetQueryReport) with OR criteria keeps its payment-date
        // filter on every criterion.
        [Fact]
        public void QueryReportWithOrRowsKeepsThePaymentDateFilterOnEveryRow()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM REPORTDTL WHERE REPORTID = '99902'", "DELETE FROM EMPSERV WHERE EMP_NO IN ('PAYO1', 'PAYO2')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('PAYO1', 'PAYO2')",
            };
            Run(db, cleanup);
            // PAYO1 was last paid in 2000, so the report of 2099 leaves it out whichever criterion names it.
            Run(db,
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, LAST_PAYMENT_DATE) VALUES ('PAYO1', 'Pay Or One', '2000-01-31'), ('PAYO2', 'Pay Or Two', NULL)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD) VALUES ('PAYO1', '209912'), ('PAYO2', '209912')",
                "INSERT INTO REPORTDTL (REPORTID, FIELDID, TABLENAME, COLUMNNAME, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RELTYPE) VALUES " +
                "('99902', '1', 'EMPLOYEE', 'EMP_NO', '=', 'NVARCHAR', 'PAYO1', 'OR'), ('99902', '2', 'EMPLOYEE', 'EMP_NO', '=', 'NVARCHAR', 'PAYO2', '---')");
            var run = new PayrollRunAdapter();
            QuerySession("209912");
            try
            {
                run.OpenDB();
                DataTable dt = new DataTable();
                Assert.True(run.GetQueryReport(ref dt, false, new ReportWriterProfileItem { ReportId = 99902, Period = "209912" }), run.DB.ErrMsg);
                Assert.Empty(dt.Select("EMP_NO = 'PAYO1'"));
                Assert.Single(dt.Select("EMP_NO = 'PAYO2'"));
            }
            finally { run.CloseDB(); HttpContext.Current = null; Run(db, cleanup); db.CloseConnection(); }
        }

        // Saving one user's payroll service request (PayrollRunAdapter.InsertServiceParameter) keeps another user's request.
        [Fact]
        public void SavingOneUsersServiceRequestKeepsAnotherUsersRequest()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM PAYROLL_SERVICE WHERE USERID IN ('R2SVC1', 'R2SVC2')" };
            Run(db, cleanup);
            Run(db, "INSERT INTO PAYROLL_SERVICE (USERID, PERIOD, CYCLE, IS_SERVICE_REQUEST) VALUES ('R2SVC2', '209912', 'M', 'T')");
            var run = new PayrollRunAdapter();
            QuerySession("209912");
            try
            {
                run.OpenDB();
                var dic = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "USERID", "R2SVC1" }, { "PERIOD", "209912" }, { "CYCLE", "M" }, { "QUERY", "" }, { "XQUERY", "" }, { "UQUERY", "" },
                    { "BATCH_CODE", "DEFAULT" }, { "START_TIME", System.DBNull.Value }, { "END_TIME", System.DBNull.Value }, { "LOG_MESSAGE", "" },
                    { "SEND_EMAIL", "F" }, { "INTERVAL_TIME", (short)5 }, { "INTERVAL_TYPE", "M" }, { "PROGRESS", 0 }, { "IS_SERVICE_REQUEST", "T" }, { "PROCESS_TYPE", "0" },
                };
                Assert.True(run.InsertServiceParameter(dic), run.ErrMsg);
                Assert.Equal(2, Read("SELECT USERID FROM PAYROLL_SERVICE WHERE USERID IN ('R2SVC1', 'R2SVC2')").Rows.Count);
            }
            finally { run.CloseDB(); HttpContext.Current = null; Run(db, cleanup); db.CloseConnection(); }
        }

        // The bonus run's CPF reference check (PayrollRunAdapter.GetMessageLogCPFREFCheck), called as the bonus run calls
        // it: no processed-employee table, the page's filter; the employee with a wrong reference is logged.
        [Fact]
        public void CpfReferenceCheckWithoutAProcessedTableLogsTheEmployeeWithAWrongReference()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM MESSAGELOG WHERE PAGE = 'PAYCPF.ASPX'", "DELETE FROM STATUTORY WHERE COMPANYCODE = 'PAYCO'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PAYC1'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, EMPLOYER_CPF_REF, HIRED_DATE) VALUES ('PAYC1', 'Pay Cpf One', 'PAYCO', 'WRONGREF', '2020-01-01')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('PAYCO', 'CPFACCNO', 'RIGHTREF', 'SINGAPORE')");
            var run = new PayrollRunAdapter();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Payroll/processbonus_bonusparam.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            try
            {
                run.OpenDB();
                Assert.Equal(1, run.GetMessageLogCPFREFCheck("209912", "B", "SINGAPORE", "PAYCPF.ASPX", " AND EMPLOYEE.HIRED_DATE <= '2099-12-31' AND EMPLOYEE.EMP_NO = 'PAYC1' "));
                DataTable log = new DataTable();
                Assert.True(db.FillTable("SELECT MSG FROM MESSAGELOG WHERE PAGE = 'PAYCPF.ASPX'", false, ref log), db.ErrMsg);
                Assert.Single(log.Rows);
            }
            finally { run.CloseDB(); HttpContext.Current = null; Run(db, cleanup); db.CloseConnection(); }
        }
}
}
