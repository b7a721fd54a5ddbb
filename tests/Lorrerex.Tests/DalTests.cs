using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Data access classes of 002 against the SQL Server stand-in (stubs/SqlServer/run.sh must have
    /// started it, with db/*.sql loaded). Each test works inside a transaction that is rolled back.
    /// </summary>
    public class DalTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string profile = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        public DalTests()
        {
            var token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
            Assert.True(db.OpenConnection(token), db.ErrMsg);
            db.ParamSyntax = "@";
            Assert.True(db.TransBegin(), db.ErrMsg);
        }

        public void Dispose()
        {
            db.TransRollback();
            db.CloseConnection();
        }

        [Fact]
        public void DayRateOfAProfileIsWrittenAndReadBackByPayType()
        {
            var dal = new PayparaDayRateDAL();
            var rate = new PayparaDayRate(new Profile { Code = profile }) { daydesc = "MONTHLY", dailyhour = "7.5" };
            dal.Insert(rate, db);

            Assert.Equal(1, dal.GetPayparaDRByProfileCode(rate, db));
            DataTable dt = dal.LoadDataByProfileCodeAndDayDesc(new Computation { PROFILECODE = profile, PAY_TYPE = "MONTHLY" }, db);
            Assert.Single(dt.Rows);
            Assert.Equal(7.5, Convert.ToDouble(dt.Rows[0]["DAILY_HOUR"]));
            Assert.Empty(dal.LoadDataByProfileCodeAndDayDesc(new Computation { PROFILECODE = profile, PAY_TYPE = "DAILY" }, db).Rows);
        }

        [Fact]
        public void EngineAllowanceLookupTakesTheYearFromThePeriodAndFailsWithoutMasterRow()
        {
            var dal = new AllowanceDAL();
            var setup = new Allowance { Code = profile, Desc = "Test pay item", Fund = "T" };
            setup.Period.Year = "2026";
            dal.Insert(setup, db);

            var lookup = new Allowance { Code = profile };
            lookup.Period.Value = "202603";
            Assert.True(dal.LoadIsFundByCodeAndYear(ref lookup, db));
            Assert.Equal("T", lookup.Fund);

            var otherYear = new Allowance { Code = profile };
            otherYear.Period.Value = "202503";
            Assert.False(dal.LoadIsFundByCodeAndYear(ref otherYear, db));
        }

        [Fact]
        public void ExportHeaderIsRenamedForACountryOtherThanSingapore()
        {
            var dal = new THeaderDAL();
            var header = new THeader { THName = profile, THTable = "EMPLOYEE" };
            dal.Insert(header, db, "MALAYSIA");
            header.THName = profile + " NEW";
            dal.UpdatebyID(header, db, "MALAYSIA");

            DataTable dt = new DataTable();
            Assert.True(db.FillTable("SELECT THName FROM THeader WHERE THID = @THID", db.dbTrans, dt, new Dictionary<string, object> { { "@THID", header.THID } }), db.ErrMsg);
            Assert.Equal(profile + " NEW", dt.Rows[0]["THName"].ToString());
        }

        [Fact]
        public void BeneficiaryListingsSortedByEmployeeNameListTheAccount()
        {
            var p = new Dictionary<string, object> { { "@E", profile } };
            foreach (string s in new[] { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES (@E, @E)",
                "INSERT INTO EMP_PAYITEM_MY (EMP_NO, IS_BNK_OLD) VALUES (@E, '1')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO) VALUES (@E, @E, '001', '123')",
                "INSERT INTO EMP_BKDS (EMPCODE, BANK_ID, BANK_BRANCH, BANK_AC_NO, AMOUNT, [PERCENT]) VALUES (@E, @E, '001', '123', 100, 100)" })
                Assert.True(db.ExecuteNonQuery(s, true, p), db.ErrMsg);

            var sort = new Dictionary<string, object> { { "SortBy", "EMP_NAME" } };
            DataTable dt = new EmpBkdsDAL().LoadAllBankWithBeneficiaryInfo(sort, db);
            Assert.Equal(profile, Assert.Single(dt.Select("BANK_ID = '" + profile + "'"))["EMP_NAME"].ToString());
            new EmpBkdsDAL().LoadAllCashWithBeneficiaryInfo(sort, db);
            new EmpBkdsDAL().LoadAllTtWithBeneficiaryInfo(sort, db);
        }

        [Fact]
        public void HiredForeignWorkerLeavingInAnEarlierMonthOfALaterYearIsListed()
        {
            var p = new Dictionary<string, object> { { "@E", profile } };
            foreach (string s in new[] { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NATIONAL_CODE, HIRED_DATE, TERMINATION_DATE) VALUES (@E, @E, 'IN', '2026-06-10', '2027-03-31')",
                "INSERT INTO EMPSERV (EMP_NO, COMPANY, PERIOD) VALUES (@E, 'DEMO', '202606')" })
                Assert.True(db.ExecuteNonQuery(s, true, p), db.ErrMsg);
            var param = new Dictionary<string, object> { { "Period", "202606" }, { "Start", "2026-6-01" }, { "End", "2026-6-30" },
                { "COMPANYCODE", "DEMO" }, { "Year", 2026 }, { "Month", 6 }, { "Query", "" } };

            DataTable dt = new EmployeeDAL().GetHiredForeignEmp(db, param);
            Assert.True(db.ErrMsg == "", db.ErrMsg);
            Assert.Single(dt.Select("EMP_NO = '" + profile + "'"));
        }

        [Fact]
        public void GlHeaderGivesEachSideTheProfitCentreAndAccountTypeOfItsOwnAccount()
        {
            // each account's custom field is its own code, so a side's profit centre (TSA_SAP) or account
            // type (WICA) is the account that side shows, swapped or not
            string[] pays = { "CPFER", "CPFEE", "SDF", "FWL", "CDAC", "MOSQ", "SINDA", "BASIC" };
            var p = new Dictionary<string, object> { { "@D", profile + "D" }, { "@C", profile + "C" }, { "@K", profile } };
            Assert.True(db.ExecuteNonQuery("INSERT INTO GLCODE (GLCODE, CUSTOM_FIELD) VALUES (@D, @D), (@C, @C)", true, p), db.ErrMsg);
            foreach (string pay in pays)
                Assert.True(db.ExecuteNonQuery("INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES (@D, @C, '" + pay + "', @K)", true, p), db.ErrMsg);

            var dal = new GlheadernewDAL();
            foreach (string client in new[] { "TSA_SAP", "WICA" })
                foreach (bool lines in new[] { false, true })
                    foreach (string pay in pays)
                    {
                        bool swap = false;
                        var gl = new GL { CODE = client, PAYCODE = pay, AMTEE = "10", AMTER = "-10", HasGLLine = lines, HasGLHeaderCategory = true, Category = profile };
                        DataRow row = Assert.Single(dal.Get_GLHeaderNew(ref swap, gl, db).Rows.Cast<DataRow>());
                        string field = client == "WICA" ? "_ACCOUNT_TYPE" : "_PROFIT_CENTER";
                        Assert.True(row["GLCODE_DR"].Equals(row["DR" + field]) && row["GLCODE_CR"].Equals(row["CR" + field]),
                            client + " " + pay + (lines ? " with GL lines" : ""));
                    }
        }

        [Fact]
        public void HrdByDepartmentFindsADepartmentCodeWithAnApostrophe()
        {
            string dept = "O'" + profile.Substring(0, 6);
            var p = new Dictionary<string, object> { { "@E", profile }, { "@D", dept } };
            foreach (string s in new[] { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE) VALUES (@E, @E, @D)",
                "INSERT INTO EMPSERV (EMP_NO, COMPANY, PERIOD) VALUES (@E, 'DEMO', '202601')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, HRD_WAGE, HRD) VALUES (@E, '202601', 1000, 10)" })
                Assert.True(db.ExecuteNonQuery(s, true, p), db.ErrMsg);
            var param = new Dictionary<string, object>
            {
                { "SortBy", "DEPARTMENT_CODE" }, { "Department", "'" + dept + "'" }, { "Period", "202601" },
                { "@COMPANYCODE", "DEMO" }, { "WQuery2", "" }, { "Query", "" },
            };
            DataTable dt = new HrdDAL().Get(db, param, "Report");
            Assert.True(db.ErrMsg == "", db.ErrMsg);
            Assert.Equal(1000, Convert.ToDouble(Assert.Single(dt.Rows.Cast<DataRow>())["HRDWages"]));
        }

        [Fact]
        public void Cp22ReportGivesTheEmployeeOneRowOfThePeriod()
        {
            var p = new Dictionary<string, object> { { "@E", profile } };
            foreach (string s in new[] { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES (@E, @E, 'DEMO', '2026-01-05')",
                "INSERT INTO EMP_PAYITEM_MY (EMP_NO) VALUES (@E)",
                "INSERT INTO EMPSERV (EMP_NO, COMPANY, PERIOD) VALUES (@E, 'DEMO', '202601')",
                "INSERT INTO EMP_CP22 (EMP_NO, PERIOD, D1_SALARY) VALUES (@E, '202512', 900), (@E, '202601', 1000)" })
                Assert.True(db.ExecuteNonQuery(s, true, p), db.ErrMsg);
            var param = new Dictionary<string, object>
            {
                { "Query", "" }, { "IsHideWage", "N" }, { "WQuery", "" }, { "Period", "202601" }, { "CompanyIn", "DEMO" },
                { "HiredDateStart", "2026-01-01" }, { "HiredDateEnd", "2026-01-31" }, { "Year", "2026" },
                { "StartDate", new DateTime(2026, 1, 1) }, { "EndDate", new DateTime(2026, 12, 31) },
            };

            DataTable dt = new LhdnDAL().Get_EMPCP22_Report(db, param);
            Assert.True(db.ErrMsg == "", db.ErrMsg);
            Assert.Equal(1000, Convert.ToDouble(Assert.Single(dt.Select("EMP_NO = '" + profile + "'"))["D1_SALARY"]));
        }

        [Fact]
        public void SocsoEisReturnKeepsAnEmployeeWithoutEisOrWageRows()
        {
            // the return is read outside the test's transaction, so its rows are saved and removed around it
            var emp = new Dictionary<string, object> { { "@E", profile } };
            TestDatabase.Run(emp, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, NEW_IC) VALUES (@E, @E, 'DEMO', 'DEMO', '900101145555')",
                "INSERT INTO EMP_PAYITEM_MY (EMP_NO, ER_SOCSO_AC_NO, IS_SOCSO_OLD) VALUES (@E, @E, '1')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'SOCSO_EMP', 'WAGES', -24.75, 86.65, 'DEMO', 'F')");
            var conn = new DbConnect();
            try
            {
                Assert.True(conn.OpenConnection(TestDatabase.Token), conn.ErrMsg);
                conn.ParamSyntax = "@";
                var param = new Dictionary<string, object>
                {
                    { "Period", "202601" }, { "Query", "" }, { "PayCode", "SOCSO_EMP" }, { "PayCode2", "EIS_EMP" }, { "PayCode3", "SOCSO_WAGE" },
                    { "CSOCSO_NO", profile }, { "GenerateType", "SOCSO" },
                };
                DataTable dt = new SocsoDiskReturnDAL().GetSocsoEisDiskReturn(conn, param);
                Assert.True(conn.ErrMsg == "", conn.ErrMsg);
                DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
                Assert.Equal(86.65, Convert.ToDouble(row["SOCSO_ER"]), 2);
                Assert.Equal(0, Convert.ToDouble(row["EIS_EE"]));
            }
            finally
            {
                conn.CloseConnection();
                TestDatabase.Run(emp, "DELETE FROM P_HTRX WHERE EMPCODE = @E", "DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E", "DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }
    }
}
