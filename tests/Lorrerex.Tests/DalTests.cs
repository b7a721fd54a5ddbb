using System;
using System.Data;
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
    }
}
