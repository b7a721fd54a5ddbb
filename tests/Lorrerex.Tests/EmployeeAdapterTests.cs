using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Xunit;
using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    // The employee adapter of the web application (019 EmployeeAdapter) behind employee activation and the sign-in's
    // password reminder, in-process against the SQL Server stand-in.
    public class EmployeeAdapterTests
    {
        private static DbConnect Open() { var db = new DbConnect(); Assert.True(db.OpenConnection(Token), db.ErrMsg); return db; }

        private static void WithSession(Action action)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/x.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try { action(); } finally { HttpContext.Current = null; }
        }

        [Fact]
        public void TerminationDateOfAnEmployeeNeverTerminatedIsTheEmptyDate()
        {
            Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'TD019'");
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('TD019', 'Tan Ah Kow')");
            var db = Open();
            try { Assert.Equal(new DateTime(), new EmployeeAdapter().GetTerminationDate(ref db, "TD019")); }
            finally { db.CloseConnection(); Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'TD019'"); }
        }

        [Fact]
        public void ReactivationRowKeepsTheClassificationCode()
        {
            string[] cleanup = { "DELETE FROM EMP_PROS WHERE EMP_NO = 'RA019'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'RA019'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('RA019', 'Tan Ah Kow')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, CLASSIFICATION_CODE, COMPANYCODE, PAY_GROUP, NEW_SALARY, CAREERID) " +
                "VALUES ('RA019', 'RESIGNED', '2024-06-30', '2024-06-30', 'CLS1', 'DEMO', 'PG', '3000', 1)");
            var db = Open();
            try
            {
                WithSession(() => new EmployeeAdapter().LoadLatestRecordByEmpNoOrderByEffDateAndIDMCDAndInsert("RA019", "RA019", new DateTime(2025, 3, 1), "REJOIN", false, db));
                DataTable dt = Read("SELECT CLASSIFICATION_CODE FROM EMP_PROS WHERE EMP_NO = 'RA019' AND CODE = 'REJOIN'");
                Assert.Single(dt.Rows);
                Assert.Equal("CLS1", dt.Rows[0][0].ToString());
            }
            finally { db.CloseConnection(); Run(cleanup); }
        }

        [Fact]
        public void NoPasswordAlertForAUserWithoutAnExpiryDate()
        {
            string[] cleanup = { "DELETE FROM PAYPARA1 WHERE PROFILECODE = 'PA019'", "DELETE FROM USER_PROFILE WHERE USERID = 'PA019U'" };
            Run(cleanup);
            Run("INSERT INTO PAYPARA1 (PROFILECODE, EXPIRED_DAYS) VALUES ('PA019', 7)", "INSERT INTO USER_PROFILE (USERID, USER_NAME) VALUES ('PA019U', 'Lim Mei')");
            var db = Open();
            try
            {
                int days = -1;
                Assert.True(new EmployeeAdapter().GetPasswordAlertDays(ref db, false, "PA019", "PA019U", ref days));
                Assert.Equal(0, days);
            }
            finally { db.CloseConnection(); Run(cleanup); }
        }
    }
}
