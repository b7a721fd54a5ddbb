using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The Malaysian and Indonesian statutory pages (019 ReportFlex/Malaysia, ReportFlex/Indonesia) and the
    /// Malaysian PCB recomputation they rest on, against the started program and its SQL Server stand-in.
    /// Each test's rows carry its own key and are removed again afterwards.
    /// </summary>
    public class StatutorySiteTests
    {
        private static readonly DbToken Token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
        private readonly string key = "S" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private DataTable Run(string sql, bool query = false, Dictionary<string, object> more = null)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            var param = new Dictionary<string, object> { { "@E", key } };
            if (more != null)
                foreach (var p in more) param[p.Key] = p.Value;
            DataTable table = new DataTable();
            try { Assert.True(query ? db.FillTable(sql, false, ref table, param) : db.ExecuteNonQuery(sql, false, param), db.ErrMsg); }
            finally { db.CloseConnection(); }
            return table;
        }

        /// <summary>
        /// The PCB history of a year recomputed month by month (as the statutory setup page's "create history"
        /// does): RM5,000 a month with RM333.33 EPF relief, single (K1, self relief RM9,000), gives a
        /// chargeable income P of 12 x 4,666.67 - 9,000 = 47,000.04, a year's tax of 600 + 6% over 35,000, and
        /// each month that tax less the PCB of the months before over the months left: RM110.
        /// </summary>
        [Fact]
        public void PcbRecomputationFollowsTheMonthlyFormula()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, COMPANYCODE, DEPENDENT_CHILD) VALUES (@E, 'PCB HISTORY TEST', '1990-01-01', '2020-01-01', 'MY01', 0);
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, TAX_STATUS) VALUES (@E, 'S');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, PCB_WAGE, PCB_RELIEF, PCB_BONUS, PCB_RELIEF_BONUS, TAX_EXEMPT) VALUES (@E, '203101', 'E', 5000, 333.33, 0, 0, 0);
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, PCB_WAGE, PCB_RELIEF, PCB_BONUS, PCB_RELIEF_BONUS, TAX_EXEMPT) VALUES (@E, '203102', 'E', 5000, 333.33, 0, 0, 0);
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, PCB_WAGE, PCB_RELIEF, PCB_BONUS, PCB_RELIEF_BONUS, TAX_EXEMPT) VALUES (@E, '203103', 'E', 5000, 333.33, 0, 0, 0);
 INSERT INTO PCB_F_MY ([YEAR], TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO, F_M, F_R, F_B, F_D, F_S, F_C, F_SU, F_DU) VALUES ('2031', 'K1', 0, 5000, 0, 0, 0, 9000, 0, 2000, 0, 0);
 INSERT INTO PCB_F_MY ([YEAR], TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO, F_M, F_R, F_B, F_D, F_S, F_C, F_SU, F_DU) VALUES ('2031', 'K1', 5000.01, 35000, 5000, 1, 0, 9000, 0, 2000, 0, 0);
 INSERT INTO PCB_F_MY ([YEAR], TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO, F_M, F_R, F_B, F_D, F_S, F_C, F_SU, F_DU) VALUES ('2031', 'K1', 35000.01, 50000, 35000, 6, 600, 9000, 0, 2000, 0, 0)");
            try
            {
                var db = new DbConnect();
                Assert.True(db.OpenConnection(Token), db.ErrMsg);
                try
                {
                    foreach (string period in new[] { "203101", "203102", "203103" })
                    {
                        var pcb = new MAL_EMP_PCB_HISTORY(period, "E", key, "MY01", db.dbConn, null);
                        pcb.F_Modified_By = "ADMIN";
                        pcb.Reprocess_CurrMth_PCB_By_Formula(period, "E", key, true);
                    }
                }
                finally { db.CloseConnection(); }

                DataTable history = Run("SELECT PERIOD, TAX_CATEGORY, F_N, F_X, F_P, NETT_TAX_AMT FROM TAXCAL_F WHERE EMPCODE = @E AND TAX_TYPE = 'N' ORDER BY PERIOD", true);
                Assert.Equal(3, history.Rows.Count);
                DataRow march = history.Rows[2];
                Assert.Equal("K1", march["TAX_CATEGORY"].ToString());
                Assert.Equal(9, Convert.ToDouble(march["F_N"]));
                Assert.Equal(220, Convert.ToDouble(march["F_X"]), 2);
                Assert.Equal(47000.04, Convert.ToDouble(march["F_P"]), 2);
                Assert.All(history.Rows.Cast<DataRow>(), r => Assert.Equal(110, Convert.ToDouble(r["NETT_TAX_AMT"]), 2));
            }
            finally
            {
                Run(@"DELETE FROM TAXCAL_F WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E;
 DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM PCB_F_MY WHERE [YEAR] = '2031' AND TAX_CATEGORY = 'K1'");
            }
        }
    }
}
