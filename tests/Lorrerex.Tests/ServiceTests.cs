using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.PeriodService;
using Lorrerex.eSolution.ePayroll.NspBALService;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The service layer as the web applications reach it: a generated proxy (021 PeriodBALClient, 019 AllowanceBALClient) calls the running
    /// service host (host/services-start.sh must have started it, and stubs/SqlServer/run.sh the database) at the address
    /// that host/ServiceHost/client-endpoints.config gives its contract.
    /// </summary>
    public class ServiceTests
    {
        private static PeriodBALClient Client()
        {
            return new PeriodBALClient(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, Address("PeriodService.IPeriodBAL"));
        }

        private static EndpointAddress Address(string contract)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(root, "Lorrerex.ePayroll.sln")))
                root = System.IO.Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            XElement endpoint = XDocument.Load(System.IO.Path.Combine(root, "host", "ServiceHost", "client-endpoints.config"))
                .Descendants("endpoint").Single(e => (string)e.Attribute("contract") == contract);
            return new EndpointAddress((string)endpoint.Attribute("address"));
        }

        private static AccessToken Token(string user)
        {
            return new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = user } };
        }

        [Fact]
        public void PeriodOfAnEmploymentTypeIsKeptThroughTheService()
        {
            PeriodBALClient client = Client();
            try
            {
                client.Insert("202405", "E", "Z", Token("ADMIN"));
                client.Insert("202406", "M", "Z", Token("ADMIN"));

                var rows = client.LoadPeriodByEmpType("Z", Token("ADMIN")).Tables[0].Rows;

                Assert.Equal(1, rows.Count);
                Assert.Equal("202406", rows[0]["PERIOD"].ToString().Trim());
                Assert.Equal("M", rows[0]["CYCLE"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run("DELETE FROM LORREVEX_PERIOD WHERE EMPTYPE = 'Z'");
            }
        }

        /// <summary>
        /// A service's failure reaches the page as a fault that carries the service's message (here the refusal of a
        /// user the company database does not know).
        /// </summary>
        [Fact]
        public void FailureOfAServiceReachesTheCallerWithItsMessage()
        {
            var fault = Assert.ThrowsAny<FaultException>(() => Client().LoadPeriodByEmpType("Z", Token("NOBODY")));

            Assert.Contains("Unauthorized User", fault.Message);
        }

        /// <summary>
        /// The allowance allocation by years of service (019 AllowAllocation page): a band is added, an allowance gets
        /// an amount in it, and the allowance's list of bands shows that amount against the band.
        /// </summary>
        [Fact]
        public void AllowanceAmountOfAServiceBandIsKeptThroughTheService()
        {
            var client = new AllowanceBALClient(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, Address("AllowanceService.IAllowanceBAL"));
            string band = "BAND" + DateTime.Now.Ticks;
            client.SaveAllocationService(2, 5, band, 0, Token("ADMIN"));
            int id = Convert.ToInt32(client.GetAllocationMaster(Token("ADMIN")).Tables[0].Rows.Cast<DataRow>()
                .Single(r => r["SERVICE_DESCR"].ToString() == band)["ID"]);

            client.SaveAllocationAllowance("TRN", 150, 0, id, Token("ADMIN"));

            DataRow row = client.GetAllocationByAllowanceCode("TRN", Token("ADMIN")).Tables[0].Rows.Cast<DataRow>()
                .Single(r => Convert.ToInt32(r["ID"]) == id);
            Assert.Equal(150m, Convert.ToDecimal(row["AMOUNT"]));
            Assert.Equal(id, Convert.ToInt32(row["ALSID"]));
            client.DeleteAllocationService(id, Token("ADMIN"));
        }

        /// <summary>
        /// The NSP make-up pay report (019 nspreport_new) takes each NSP allowance of the employee with its amounts of the
        /// six months before the period, oldest first, and their total; an allowance without the NSP flag stays out.
        /// </summary>
        [Fact]
        public void NspAllowancesOfTheSixMonthsComeThroughTheService()
        {
            string emp = "N" + DateTime.Now.Ticks.ToString().Substring(8);
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            db.ParamSyntax = "@";
            string sql = "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_NSP, IS_SHIFT) VALUES ('NSPA', '2024', 'Site', 'T', 'F'), ('NSPB', '2024', 'Meal', 'F', 'F');"
                + "INSERT INTO P_HTRX (PERIOD, EMPCODE, TRANSTYPE, PAYCODE, AMT_EE, TRIAL_RUN) VALUES ('202401', @E, 'ALLOW', 'NSPA', 100, 'F'), ('202406', @E, 'ALLOW', 'NSPA', 50, 'F'), ('202406', @E, 'ALLOW', 'NSPB', 70, 'F')";
            db.ExecuteNonQuery(sql, false, new System.Collections.Generic.Dictionary<string, object> { { "@E", emp } });
            Assert.Equal("", db.ErrMsg.Trim());
            try
            {
                var client = new NspBALClient(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, Address("NspBALService.INspBAL"));
                var nsp = new nsp { EmpNo = emp, UserID = "ADMIN", PeriodArray = new[] { "202406", "202405", "202404", "202403", "202402", "202401" } };

                var rows = client.getAllowanceforNSP(Token("ADMIN"), nsp).Tables[0].Rows;

                Assert.Equal(1, rows.Count);
                Assert.Equal("NSPA", rows[0]["ALLOW_CODE"].ToString().Trim());
                Assert.Equal(100m, Convert.ToDecimal(rows[0]["YTD01"]));
                Assert.Equal(50m, Convert.ToDecimal(rows[0]["YTD06"]));
                Assert.Equal(150m, Convert.ToDecimal(rows[0]["YTD07"]));
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE IN ('NSPA', 'NSPB')", false,
                    new System.Collections.Generic.Dictionary<string, object> { { "@E", emp } });
                db.CloseConnection();
            }
        }

        /// <summary>
        /// The pay history of a period for the reports (PayhistoryBAL.LoadData, called in-process): the posted rows of
        /// the employee in the cycle come back, a trial-run row and a row of another period stay out.
        /// </summary>
        [Fact]
        public void PayHistoryOfThePeriodIsLoaded()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
            string emp = "H" + DateTime.Now.Ticks.ToString().Substring(8);
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            db.ParamSyntax = "@";
            var param = new System.Collections.Generic.Dictionary<string, object> { { "@E", emp } };
            db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES (@E, 'Tan');"
                + "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES (@E, '202403', 'DEMO'), (@E, '202404', 'DEMO');"
                + "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, TRIAL_RUN) VALUES ('202404', 'M', @E, 'BASIC', 3000, 0, 'F'),"
                + " ('202404', 'M', @E, 'CPF', 0, 510, 'F'), ('202404', 'M', @E, 'BONUS', 800, 0, 'T'), ('202403', 'M', @E, 'BASIC', 2900, 0, 'F')", false, param);
            Assert.Equal("", db.ErrMsg.Trim());
            try
            {
                Period period = new Period { Value = "202404" };
                DataSet ds = new Lorrerex.eSolution.ePayroll.BAL.PayhistoryBAL().LoadData(period, new Cycle { sCycle = "M" }, new Company { Code = "DEMO" },
                    new System.Collections.Generic.List<Period> { period, period }, null, null, null, new ReportUtility(),
                    new Query { XQuery = "and EMPLOYEE.EMP_NO = '" + emp + "'" }, Token("ADMIN"));

                var rows = ds.Tables["P_HTRX"].Rows.Cast<DataRow>().OrderBy(r => r["PAYCODE"].ToString()).ToList();
                Assert.Equal(new[] { "BASIC", "CPF" }, rows.Select(r => r["PAYCODE"].ToString()).ToArray());
                Assert.Equal(3000m, Convert.ToDecimal(rows[0]["AMT_EE"]));
                Assert.Equal(510m, Convert.ToDecimal(rows[1]["AMT_ER"]));
                Assert.All(rows, r => Assert.Equal("202404", r["PERIOD"].ToString()));
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E", false, param);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// A resignation entered again for an employee whose latest employment record is already resigned (019
        /// resignation page, EmployeeBAL.LoadEmploymentLatestAndInsertResignRecord called in-process): no new record
        /// is added, and the resigned record takes the new date as its effective date.
        /// </summary>
        [Fact]
        public void ResignationDateMovesTheResignedRecordsEffectiveDate()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
            string emp = "R" + DateTime.Now.Ticks.ToString().Substring(8);
            var param = new System.Collections.Generic.Dictionary<string, object> { { "@E", emp } };
            TestDatabase.Run(param, "INSERT INTO EMPLOYMT (EMP_NO, EFFECTIVE_DATE, EMPLOYMENT_STATUS) VALUES (@E, '2024-03-31', 'RE')");
            try
            {
                new Lorrerex.eSolution.ePayroll.BAL.EmployeeBAL().LoadEmploymentLatestAndInsertResignRecord(
                    new Employee { No = emp, Isresigned = true, AutoID = 1, TerminationDate = new DateTime(2024, 4, 30) }, Token("ADMIN"));

                var rows = TestDatabase.Read("SELECT EFFECTIVE_DATE FROM EMPLOYMT WHERE EMP_NO = @E", param).Rows;
                Assert.Equal(1, rows.Count);
                Assert.Equal(new DateTime(2024, 4, 30), Convert.ToDateTime(rows[0]["EFFECTIVE_DATE"]));
            }
            finally
            {
                TestDatabase.Run(param, "DELETE FROM EMPLOYMT WHERE EMP_NO = @E");
            }
        }
    }
}
