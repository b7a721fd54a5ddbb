using System;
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
    /// The DormeLio costing run of the console program (013 Program.PayrollCostingReport) on rows the test writes:
    /// basic 3000 and employer CPF 510 for 10 and 20 man-days on two projects.
    /// </summary>
    public class DormeLioTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string emp = "D" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        public DormeLioTests()
        {
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1, ParamSyntax = "@" }), db.ErrMsg);
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE) VALUES (@EMP, 'COSTING TEST', 'S', '2020-01-06')");
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, OCCUPATION) VALUES (@EMP, '202506', 'GENERAL WORKER')");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202506', 'E', @EMP, 'BASIC', 3000, 0, 0)");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202506', 'E', @EMP, 'CPFEMP', 600, 510, 0)");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202506', 'E', @EMP, 'OTC', 0, 0, 15.5)");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202506', 'E', @EMP, 'OT1.5C', 0, 0, 23.25)");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202506', 'E', @EMP, 'OT2.0C', 0, 0, 31)");
            Execute("INSERT INTO TMS_TRANS_OES (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, _OT2, [STATUS]) VALUES (@EMP, '2025-06-02', 'JWN9C19', 'GW', 10, 80, 4, 'A')");
            Execute("INSERT INTO TMS_TRANS_OES (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, _OT2, [STATUS]) VALUES (@EMP, '2025-06-16', 'OLA', 'GW', 20, 160, 2, 'A')");
        }

        public void Dispose()
        {
            Execute("DELETE FROM TMS_TRANS_OES WHERE EMP_NO = @EMP");
            Execute("DELETE FROM P_HTRX WHERE EMPCODE = @EMP");
            Execute("DELETE FROM EMPSERV WHERE EMP_NO = @EMP");
            Execute("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP");
            db.CloseConnection();
        }

        private void Execute(string sql)
        {
            Assert.True(db.ExecuteNonQuery(sql, false, new Dictionary<string, object> { { "@EMP", emp } }), db.ErrMsg);
        }

        [Fact]
        public void PayrollCosting_splits_the_pay_by_project_man_days_and_the_last_project_takes_the_rest()
        {
            var query = new PayrollCostingQuery
            {
                EmpList = new List<string> { emp },
                Period = "202506",
                PayCycleList = new List<string> { "E" },
                ProjList = new List<string> { "JWN9C19", "OLA", "TGPC1B" },
                UserQueries = " AND EMPLOYEE.EMP_NO IN ('" + emp + "') ",
            };
            var rows = new PayrollCostingService(new PayrollCostingRepo(db)).GetPayrollCostingReport(query).ToList();

            Assert.Equal(new[] { "JWN9C19", "OLA" }, rows.Select(r => r.ProjCode));
            Assert.Equal(new decimal?[] { 1000m, 2000m }, rows.Select(r => r.NewWages));
            Assert.Equal(new decimal?[] { 170m, 340m }, rows.Select(r => r.CpfEr));
            Assert.Equal(new decimal?[] { 93m, 46.5m }, rows.Select(r => r.TotalOTAmt));
            Assert.Equal(new decimal?[] { 1093m, 2046.5m }, rows.Select(r => r.GrossWage));
        }

        [Fact]
        public void JobTran_splits_the_basic_of_an_employee_without_a_TOTAL_NPL_row()
        {
            Execute("INSERT INTO TMS_TRANS_TALRENIX (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES (@EMP, '2025-06-02', 'JWN9C19', 'GW', 10, 80, 'A')");
            Execute("INSERT INTO TMS_TRANS_TALRENIX (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES (@EMP, '2025-06-16', 'OLA', 'GW', 20, 160, 'A')");
            try
            {
                var query = new JobTranQuery { Period = "202506", PayCycleList = new List<string> { "E" }, UserQueries = " AND EMPLOYEE.EMP_NO IN ('" + emp + "') " };
                var rows = new JobTranServcie(db).GetJobTran(query).ToList();

                Assert.Equal(new decimal?[] { 1000m, 2000m }, rows.Select(r => r.New_Basic));
            }
            finally
            {
                Execute("DELETE FROM TMS_TRANS_TALRENIX WHERE EMP_NO = @EMP");
            }
        }

        [Fact]
        public void MonthlyWages_totals_each_section_and_category_group_from_its_own_rows_only()
        {
            Execute("UPDATE EMPSERV SET SECTION = 'MWSA', CATEGORY = 'MWCA' WHERE EMP_NO = @EMP");
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, OCCUPATION, SECTION, CATEGORY) VALUES (@EMP, '202506', 'GENERAL WORKER', 'MWSB', 'MWCB')");
            Execute("INSERT INTO TMS_TRANS_TALRENIX (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES (@EMP, '2025-06-02', 'JWN9C19', 'GW', 10, 80, 'A')");
            Execute("INSERT INTO TMS_TRANS_TALRENIX (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES (@EMP, '2025-06-16', 'OLA', 'GW', 20, 160, 'A')");
            try
            {
                var query = new MonthlyWagesQuery
                {
                    Period = "202506",
                    SectionList = new List<string> { "MWSA", "MWSB" },
                    CategoryList = new List<string> { "MWCA", "MWCB" },
                    PayCycleList = new List<string> { "E" },
                    UserQueries = " AND EMPLOYEE.EMP_NO IN ('" + emp + "') ",
                };
                var groups = new MonthlyWagesService(db, new JobTranServcie(db)).GetMonthlyWagesReport(query);

                Assert.Equal(new[] { "MWSA (MWCA)", "MWSB (MWCB)" }, groups.Select(g => g.SectionCategory).OrderBy(g => g));
                Assert.All(groups, g => Assert.Equal((decimal?)3000m, g.GrandTotals.New_Basic));
            }
            finally
            {
                Execute("DELETE FROM TMS_TRANS_TALRENIX WHERE EMP_NO = @EMP");
            }
        }

        [Fact]
        public void PayrollCosting_prices_the_overtime_band_that_has_a_rate_when_another_band_has_none()
        {
            Execute("DELETE FROM P_HTRX WHERE EMPCODE = @EMP AND PAYCODE = 'OT2.0C'");
            var query = new PayrollCostingQuery
            {
                EmpList = new List<string> { emp },
                Period = "202506",
                PayCycleList = new List<string> { "E" },
                ProjList = new List<string> { "JWN9C19", "OLA" },
                UserQueries = " AND EMPLOYEE.EMP_NO IN ('" + emp + "') ",
            };
            var rows = new PayrollCostingService(new PayrollCostingRepo(db)).GetPayrollCostingReport(query).ToList();

            Assert.Equal(new decimal?[] { 93m, 46.5m }, rows.Select(r => r.TotalOTAmt));
            Assert.Equal(new decimal?[] { 1093m, 2046.5m }, rows.Select(r => r.GrossWage));
        }
    }
}
