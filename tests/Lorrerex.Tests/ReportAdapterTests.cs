using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Xunit;
using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    // The report adapters of the web application (019 LeaveBalanceAdapter, ReportFlexAdapter) in-process against the
    // SQL Server stand-in, with the login's session as the report pages have it.
    public class ReportAdapterTests
    {
        private static void WithSession(string period, Action action)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/x.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            context.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Period = period, Year = period.Substring(0, 4) };
            HttpContext.Current = context;
            try { action(); } finally { HttpContext.Current = null; }
        }

        [Fact]
        public void LeaveBalanceTakesTheLatestRunningLeaveTakenOffTheEntitlement()
        {
            string emp = "LR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            // 16 days for the year; 3 taken by January and 5 by February (2 in February).
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('" + emp + "', 'Leave Run " + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, DEPARTMENT) VALUES ('" + emp + "', '202601', 'LRD'), ('" + emp + "', '202602', 'LRD')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], P_PERIOD, TXADJU, TXBF, TXENTITLE, TXTOTAL, TXTAKE, TXBALANCE) VALUES " +
                "('" + emp + "', 'ANNU', '2026', '01', '202601', 0, 2, 14, 16, 3, 13), ('" + emp + "', 'ANNU', '2026', '02', '202602', 0, 2, 14, 16, 5, 11)");
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                WithSession("202602", () => new LeaveBalanceAdapter().OpenLeaveBalanceTable(ref db, false,
                    new LeaveProfileItem { Groupby1 = "EMPSERV.DEPARTMENT", Groupby2 = "EMP_LVTX.EMPCODE" }, "Lv"));
                DataRow row = db.dbDataSet.Tables["Lv"].Select("EmpNo = '" + emp + "'")[0];

                Assert.Equal(new object[] { 3.0, 2.0, 5.0, 11.0 }, new[] { row["M01"], row["M02"], row["LevTake"], row["LevBal"] });
            }
            finally { db.CloseConnection(); Run(cleanup); }
        }

        [Fact]
        public void ReportTableQueryGivesTheCallerTheLoadedRows()
        {
            Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'RFGDT'", "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('RFGDT', 'Report Table One')");
            try
            {
                DbConnect db = null;
                DataTable dt = null;
                WithSession("202602", () => Assert.True(ReportFlexAdapter.GetDataTable(ref db, ref dt, "SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = 'RFGDT'", "EMP", null)));

                Assert.Equal("Report Table One", dt.Rows[0]["EMP_NAME"].ToString().Trim());
            }
            finally { Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'RFGDT'"); }
        }
    }
}
