using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.PayrollSetup;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The web application's (019) handlers run in-process on the SQL Server stand-in
    /// (stubs/SqlServer/run.sh, db/*.sql loaded), with the session tokens the sign-in leaves.
    /// </summary>
    public class WebAppTests
    {
        private static string Run(IHttpHandler handler, string path, string query)
        {
            var writer = new StringWriter();
            InContext(path, query, writer, context =>
            {
                handler.ProcessRequest(context);
                context.Response.Flush();
            });
            return writer.ToString();
        }

        private static void InContext(string path, string query, TextWriter writer, Action<HttpContext> action)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/" + path, query), new HttpResponse(writer));
            var session = new HttpSessionStateContainer("S1", new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            context.Session["DbToken"] = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
            HttpContext.Current = context;
            try
            {
                action(context);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void BankAutocompleteListsTheBankNamesThatStartWithThePrefix()
        {
            string output = Run(new AutocompleteData(), "PayrollSetup/AutocompleteData.ashx", "q=UNITED");

            Assert.Equal(new[] { "UNITED OVERSEAS BANK" }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void LeftMenuHoldsTheSectionsTheUserMayViewEachOpeningItsFirstViewablePage()
        {
            var access = new DataTable();
            access.Columns.Add("NODE_ID", typeof(int));
            access.Columns.Add("PARENT_ID", typeof(int));
            access.Columns.Add("WORD", typeof(string));
            access.Columns.Add("ALLOW_VIEW", typeof(string));
            access.Rows.Add(1005010, 0, "Employee", "T");
            access.Rows.Add(200010, 1005010, "Details", "F");
            access.Rows.Add(200012, 1005010, "Bank", "T");
            access.Rows.Add(3005020, 0, "Payroll Setup", "F");
            DataTable menu = null;

            InContext("ePayrollIndex.aspx", "", new StringWriter(), context =>
            {
                context.Session["EPayrollToken"] = new EPayrollToken { DtUserAccess = access };
                menu = new LeftMenuDataSet().GetMenuDataSet("ADMIN", "ADMIN", "EPAYROLL").Tables[0];
            });

            Assert.Equal(new[] { 1005010, 200012 }, menu.Rows.Cast<DataRow>().Select(r => (int)r["NODE_ID"]));
            Assert.All(menu.Rows.Cast<DataRow>(), r => Assert.Equal("PayrollSetup/N_EMSBank.aspx", r["CONTROL"]));
        }

        [Fact]
        public void SettlementBankDeleteIsRefusedToAUserWithoutTheDeleteRight()
        {
            var access = new DataTable();
            access.Columns.Add("NODE_ID", typeof(int));
            foreach (string c in new[] { "ALLOW_ADD", "ALLOW_EDIT", "ALLOW_VIEW", "ALLOW_DELETE" })
                access.Columns.Add(c, typeof(string));
            access.Rows.Add(1070, "T", "T", "T", "F");

            InContext("ReportFlex/Malaysia/SettlementBankSetup.aspx", "", new StringWriter(), context =>
            {
                context.Session["EPayrollToken"] = new EPayrollToken { DtUserAccess = access };
                Assert.Throws<UnauthorizedAccessException>(() => Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.SettlementBankSetup.Delete(
                    new System.Collections.Generic.Dictionary<string, object> { { "AutoID", -1 } }));
            });
        }


        private static DbConnect Open(params string[] sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
            return db;
        }

        [Fact]
        public void MvcGenerationWritesTheCategoryRateOfTheNewSalaryToTheLatestCareerRecord()
        {
            string[] cleanup = { "DELETE FROM TORMENEX_MVC WHERE PROFILECODE = 'MVCP'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'MVC1'", "DELETE FROM EMPLOYMT WHERE EMP_NO = 'MVC1'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = 'MVC1'", "DELETE FROM PAYPARA1 WHERE PROFILECODE = 'MVCP'", "DELETE FROM COMPANIES_COUNTRIES WHERE CompanyCode = 'MVCCO'",
                "DELETE FROM COMPANIES WHERE CompanyCode = 'MVCCO'" };
            var db = Open(cleanup.Concat(new[] {
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('MVCCO', 'Mvc Test Pte Ltd')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('MVCCO', 'MVCLAND', 'MVCP')",
                "INSERT INTO PAYPARA1 (PROFILECODE, CODE9, NVCCAP, MVC, NVCROUND) VALUES ('MVCP', 'O', 3, 'T', 2)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, TERMINATION_STATUS) VALUES ('MVC1', 'Mvc One', 'MVCCO', 'AC')",
                "INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('MVC1', 'T1', '2024-01-01')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, PAY_EFFECTIVE_DATE, CATEGORY, OLD_SALARY, NEW_SALARY, COMPANYCODE) VALUES ('MVC1', 99001, '2023-01-01', 'C1', 1500, 1600, 'MVCCO'), " +
                "('MVC1', 99002, '2024-01-01', 'C1', 1800, 2000, 'MVCCO')",
                "INSERT INTO TORMENEX_MVC (PROFILECODE, CODETYPE, MVC_CODE, MVC_AMT) VALUES ('MVCP', 'T', 'T1', NULL), ('MVCP', 'C', 'C1', 4.5)" }).ToArray());
            var adapter = new GlobalSetting_TORMENEX();
            var rows = new DataTable();
            try
            {
                Assert.True(adapter.GenerateMvcTormenex(ref db, "MVCLAND"), adapter.ErrMsg);
                Assert.True(db.FillTable("SELECT CAREERID, NVCPERCENT, NVCMAX, NVCACCUM, NVC FROM EMP_PROS WHERE EMP_NO = 'MVC1' ORDER BY CAREERID", false, ref rows), db.ErrMsg);
            }
            finally
            {
                // The test's company stays nowhere: pages that read the first company's parameters (EMSDetails' save) would find it.
                foreach (string s in cleanup)
                    db.ExecuteNonQuery(s, false);
                db.CloseConnection();
            }
            Assert.Equal(DBNull.Value, rows.Rows[0]["NVC"]);
            Assert.Equal(new object[] { 99002, 4.5, 4.5, 90.0, 81.0 }, rows.Rows[1].ItemArray.Select(v => v is int ? v : (object)Convert.ToDouble(v)));
        }

        [Fact]
        public void MvcGenerationGivesAnEmployeeOfAnUnlistedCategoryTheProfileCap()
        {
            string[] cleanup = { "DELETE FROM TORMENEX_MVC WHERE PROFILECODE = 'MVCQ'", "DELETE FROM EMP_PROS WHERE EMP_NO IN ('MVQ1', 'MVQ2')", "DELETE FROM EMPLOYMT WHERE EMP_NO IN ('MVQ1', 'MVQ2')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('MVQ1', 'MVQ2')", "DELETE FROM PAYPARA1 WHERE PROFILECODE = 'MVCQ'", "DELETE FROM COMPANIES_COUNTRIES WHERE CompanyCode = 'MVQCO'",
                "DELETE FROM COMPANIES WHERE CompanyCode = 'MVQCO'" };
            var db = Open(cleanup.Concat(new[] {
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('MVQCO', 'Mvc Cap Pte Ltd')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('MVQCO', 'MVQLAND', 'MVCQ')",
                "INSERT INTO PAYPARA1 (PROFILECODE, CODE9, NVCCAP, MVC, NVCROUND) VALUES ('MVCQ', 'O', 3, 'T', 2)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, TERMINATION_STATUS) VALUES ('MVQ1', 'Mvc Listed', 'MVQCO', 'AC'), ('MVQ2', 'Mvc Unlisted', 'MVQCO', 'AC')",
                "INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('MVQ1', 'T1', '2024-01-01'), ('MVQ2', 'T1', '2024-01-01')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, PAY_EFFECTIVE_DATE, CATEGORY, OLD_SALARY, NEW_SALARY, COMPANYCODE) VALUES ('MVQ1', 99101, '2024-01-01', 'C1', 1800, 2000, 'MVQCO'), " +
                "('MVQ2', 99102, '2024-01-01', 'C9', 1800, 2000, 'MVQCO')",
                "INSERT INTO TORMENEX_MVC (PROFILECODE, CODETYPE, MVC_CODE, MVC_AMT) VALUES ('MVCQ', 'T', 'T1', NULL), ('MVCQ', 'C', 'C1', 4.5)" }).ToArray());
            var adapter = new GlobalSetting_TORMENEX();
            var rows = new DataTable();
            try
            {
                Assert.True(adapter.GenerateMvcTormenex(ref db, "MVQLAND"), adapter.ErrMsg);
                Assert.True(db.FillTable("SELECT CAREERID, NVCPERCENT FROM EMP_PROS WHERE EMP_NO IN ('MVQ1', 'MVQ2') ORDER BY CAREERID", false, ref rows), db.ErrMsg);
            }
            finally
            {
                db.TransRollback();
                foreach (string s in cleanup)
                    db.ExecuteNonQuery(s, false);
                db.CloseConnection();
            }
            // C1 is listed at 4.5; C9 is not listed, so its employee takes the profile's cap of 3.
            Assert.Equal(new[] { 4.5, 3.0 }, rows.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r["NVCPERCENT"])));
        }

        [Fact]
        public void MvcGenerationTakesAListedCategoryWithNoAmountAsZero()
        {
            string[] cleanup = { "DELETE FROM TORMENEX_MVC WHERE PROFILECODE = 'MVCN'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'MVN1'", "DELETE FROM EMPLOYMT WHERE EMP_NO = 'MVN1'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = 'MVN1'", "DELETE FROM PAYPARA1 WHERE PROFILECODE = 'MVCN'", "DELETE FROM COMPANIES_COUNTRIES WHERE CompanyCode = 'MVNCO'",
                "DELETE FROM COMPANIES WHERE CompanyCode = 'MVNCO'" };
            var db = Open(cleanup.Concat(new[] {
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('MVNCO', 'Mvc Null Pte Ltd')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('MVNCO', 'MVNLAND', 'MVCN')",
                "INSERT INTO PAYPARA1 (PROFILECODE, CODE9, NVCCAP, MVC, NVCROUND) VALUES ('MVCN', 'O', 3, 'T', 2)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, TERMINATION_STATUS) VALUES ('MVN1', 'Mvc Null', 'MVNCO', 'AC')",
                "INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('MVN1', 'T1', '2024-01-01')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, PAY_EFFECTIVE_DATE, CATEGORY, OLD_SALARY, NEW_SALARY, COMPANYCODE) VALUES ('MVN1', 99201, '2024-01-01', 'C1', 1800, 2000, 'MVNCO')",
                "INSERT INTO TORMENEX_MVC (PROFILECODE, CODETYPE, MVC_CODE, MVC_AMT) VALUES ('MVCN', 'T', 'T1', NULL), ('MVCN', 'C', 'C1', NULL)" }).ToArray());
            var adapter = new GlobalSetting_TORMENEX();
            var rows = new DataTable();
            try
            {
                Assert.True(adapter.GenerateMvcTormenex(ref db, "MVNLAND"), adapter.ErrMsg);
                Assert.True(db.FillTable("SELECT NVCPERCENT FROM EMP_PROS WHERE EMP_NO = 'MVN1'", false, ref rows), db.ErrMsg);
            }
            finally
            {
                // a pass that failed half-way leaves its transaction open: end it, so the cleanup stays
                db.TransRollback();
                foreach (string s in cleanup)
                    db.ExecuteNonQuery(s, false);
                db.CloseConnection();
            }
            Assert.Equal(0.0, Convert.ToDouble(rows.Rows[0]["NVCPERCENT"]));
        }

        [Fact]
        public void PayslipCheckingReportListsEachEmployeeOnceAndGivesEveryEmployeeAtLeastOneEarningsRow()
        {
            var ds = new DataSet();
            var emp = ds.Tables.Add("dtEmployee");
            emp.Columns.Add("EMPCODE");
            emp.Columns.Add("EMP_NAME");
            emp.Rows.Add("E1", "Tan");
            emp.Rows.Add("E1", "Tan");
            emp.Rows.Add("E2", "Lim");
            var mid = ds.Tables.Add("dtMid");
            mid.Columns.Add("EMPCODE");
            mid.Columns.Add("DESC");
            mid.Columns.Add("AMT", typeof(decimal));
            mid.Rows.Add("E1", "BASIC", 2000m);
            var modal = new Lorrerex.eSolution.ePayroll.Reports.PayslipCheckingReport.PayslipCheckingReportModal(ds);

            Assert.Equal(new[] { "E1", "E2" }, modal.Employee.Rows.Cast<DataRow>().Select(r => (string)r["EMPCODE"]));
            Assert.Equal(new[] { "E1:BASIC:2000", "E2::0" }, modal.Mid.Rows.Cast<DataRow>().Select(r => r["EMPCODE"] + ":" + r["DESC"] + ":" + r["AMT"]));
        }
    }
}
