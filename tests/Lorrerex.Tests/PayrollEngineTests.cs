using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payroll engine (024) against the SQL Server stand-in (stubs/SqlServer/run.sh must have
    /// started it, with db/*.sql loaded). Each test works inside a transaction that is rolled back.
    /// </summary>
    public class PayrollEngineTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string key = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        public PayrollEngineTests()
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

        private void Execute(string sql, Dictionary<string, object> param)
        {
            Assert.True(db.ExecuteNonQuery(sql, db.dbTrans, param), db.ErrMsg);
        }

        /// <summary>
        /// The employee's work calendar (EMP_CLD) is rebuilt from the pay group's weekly pattern,
        /// as the employment pages call it: a day already there is replaced, one row per date.
        /// </summary>
        [Fact]
        public void EmployeeCalendarFollowsThePayGroupWeek()
        {
            Execute("INSERT INTO PAYGROUPMASTER (PayGroup, [Year], StartDate, EndDate, TotalDay, AdvancedSetting) VALUES (@G, 2026, '2026-01-01', '2026-12-31', 7, 'F')",
                new Dictionary<string, object> { { "@G", key } });
            Execute("INSERT INTO PAYGROUPDETAILS (PayGroup, [Year], WeekNumber, Day1, Day2, Day3, Day4, Day5, Day6, Day7) VALUES (@G, 2026, 1, 'F', 'F', 'F', 'F', 'F', 'H', 'O')",
                new Dictionary<string, object> { { "@G", key } });
            Execute("INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES (@E, '2026-03-04', 'O')",
                new Dictionary<string, object> { { "@E", key } });

            var employee = new EMPLOYEE(db.dbConn, db.dbTrans);
            // 2 March 2026 is a Monday: the pattern's Day1.
            Assert.True(employee.CalculateCalendar(2026, key, key, new DateTime(2026, 3, 2), new DateTime(2026, 3, 8)));

            DataTable days = new DataTable();
            Assert.True(db.FillTable("SELECT [DATE], WORKCODE FROM EMP_CLD WHERE EMP_NO = @E ORDER BY [DATE]", db.dbTrans, days,
                new Dictionary<string, object> { { "@E", key } }), db.ErrMsg);
            Assert.Equal(7, days.Rows.Count);
            Assert.Equal("F", days.Rows[2]["WORKCODE"].ToString().Trim());
            Assert.Equal("H", days.Rows[5]["WORKCODE"].ToString().Trim());
            Assert.Equal("O", days.Rows[6]["WORKCODE"].ToString().Trim());
        }
    }
}
