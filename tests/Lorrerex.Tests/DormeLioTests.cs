using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The DormeLio costing run of the console program (013 Program.PayrollCostingReport), on the rows that
    /// db/15_dormelio.sql seeds: basic 3000 and employer CPF 510 for 10 and 20 man-days on two projects.
    /// </summary>
    public class DormeLioTests
    {
        [Fact]
        public void PayrollCosting_splits_the_pay_by_project_man_days_and_the_last_project_takes_the_rest()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1, ParamSyntax = "@" }), db.ErrMsg);
            var query = new PayrollCostingQuery
            {
                EmpList = new List<string> { "P00106RJ" },
                Period = "202506",
                PayCycleList = new List<string> { "E" },
                ProjList = new List<string> { "JWN9C19", "OLA", "TGPC1B" },
                UserQueries = " AND EMPLOYEE.EMP_NO IN ('P00106RJ') ",
            };
            var rows = new PayrollCostingService(new PayrollCostingRepo(db)).GetPayrollCostingReport(query).ToList();
            db.CloseConnection();

            Assert.Equal(new[] { "JWN9C19", "OLA" }, rows.Select(r => r.ProjCode));
            Assert.Equal(new decimal?[] { 1000m, 2000m }, rows.Select(r => r.NewWages));
            Assert.Equal(new decimal?[] { 170m, 340m }, rows.Select(r => r.CpfEr));
            Assert.Equal(new decimal?[] { 93m, 46.5m }, rows.Select(r => r.TotalOTAmt));
            Assert.Equal(new decimal?[] { 1093m, 2046.5m }, rows.Select(r => r.GrossWage));
        }
    }
}
