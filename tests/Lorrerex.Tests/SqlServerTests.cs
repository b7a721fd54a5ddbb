using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The company database through the program's own DbConnect, against the SQL Server stand-in
    /// (stubs/SqlServer/run.sh must have started it, with db/*.sql loaded).
    /// </summary>
    public class SqlServerTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string emp = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        public SqlServerTests()
        {
            var token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
            Assert.True(db.OpenConnection(token), db.ErrMsg);
        }

        public void Dispose()
        {
            db.TransRollback();
            db.CloseConnection();
        }

        private static Dictionary<string, object> P(params object[] keyValues)
        {
            var p = new Dictionary<string, object>();
            for (int i = 0; i < keyValues.Length; i += 2) p.Add("@" + keyValues[i], keyValues[i + 1]);
            return p;
        }

        private int Count(string sql, Dictionary<string, object> param)
        {
            int n = -1;
            Assert.True(db.ExecuteScalar(sql, db.dbTrans, ref n, param), db.ErrMsg);
            return n;
        }

        [Fact]
        public void ParameterisedInsertIsReadBack()
        {
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO E_SETUP0 ([PARAM], [VALUE], CATEGORY) VALUES (@PARAM, @VALUE, @CATEGORY)", false,
                    P("PARAM", emp, "VALUE", "Säule 1", "CATEGORY", "ePayroll")), db.ErrMsg);
                DataTable dt = new DataTable();
                Assert.True(db.FillTable("SELECT [PARAM], VALUE FROM E_SETUP0 WHERE [PARAM] = @PARAM AND CATEGORY = @CATEGORY", false, ref dt,
                    P("PARAM", emp.ToLower(), "CATEGORY", "EPAYROLL")), db.ErrMsg);
                Assert.Single(dt.Rows);
                Assert.Equal(emp, dt.Rows[0]["PARAM"]);
                Assert.Equal("Säule 1", dt.Rows[0]["VALUE"]);
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM E_SETUP0 WHERE [PARAM] = @PARAM", false, P("PARAM", emp));
            }
        }

        [Fact]
        public void RolledBackInsertIsGone()
        {
            Assert.True(db.TransBegin(), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO CYCLE (PERIOD, CYCLE, FLAG) VALUES (@PERIOD, @CYCLE, 'N')", db.dbTrans, P("PERIOD", emp, "CYCLE", "E")), db.ErrMsg);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM CYCLE WHERE PERIOD = @PERIOD", P("PERIOD", emp)));
            Assert.True(db.TransRollback(), db.ErrMsg);
            Assert.Equal(0, Count("SELECT COUNT(*) FROM CYCLE WHERE PERIOD = @PERIOD", P("PERIOD", emp)));
        }

        [Fact]
        public void ClearPayrollProcedureDeletesOnlyTheFilteredEmployeesPeriodAndCycle()
        {
            Assert.True(db.TransBegin(), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES (@EMP, 'Test')", db.dbTrans, P("EMP", emp)), db.ErrMsg);
            foreach (var cycle in new[] { "E", "M" })
                Assert.True(db.ExecuteNonQuery("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE) VALUES ('202601', @CYCLE, @EMP, 'BASIC', 'WAGES', 1000)",
                    db.dbTrans, P("CYCLE", cycle, "EMP", emp)), db.ErrMsg);

            Assert.True(db.ExecuteStoredProcedure("SP_CLEAR_PAYROLL", db.dbTrans,
                P("PERIOD", "202601", "CYCLE", "E", "COUNTRY", "SINGAPORE", "BATCH_GROUP", "", "ALL_QUERY", " AND EMPLOYEE.EMP_NO = '" + emp + "'")), db.ErrMsg);

            DataTable dt = new DataTable();
            Assert.True(db.FillTable("SELECT CYCLE FROM P_HTRX WHERE EMPCODE = @EMP AND CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle))", db.dbTrans, ref dt,
                P("EMP", emp, "Cycle", "E,M")), db.ErrMsg);
            Assert.Single(dt.Rows);
            Assert.Equal("M", dt.Rows[0]["CYCLE"]);
        }

        [Fact]
        public void StatementWithTopIsnullAndStringConcatenationReadsTheLatestService()
        {
            Assert.True(db.TransBegin(), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES (@EMP, 'Test')", db.dbTrans, P("EMP", emp)), db.ErrMsg);
            foreach (var row in new[] { new[] { "202512", "CLERK" }, new[] { "202601", null }, new[] { "202603", "MANAGER" } })
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPSERV (EMP_NO, PERIOD, OCCUPATION) VALUES (@EMP, @PERIOD, @OCCUPATION)", db.dbTrans,
                    P("EMP", emp, "PERIOD", row[0], "OCCUPATION", (object)row[1] ?? DBNull.Value)), db.ErrMsg);

            // as 019 writes it (RTRIM((SELECT TOP 1 ISNULL(EMPSERV.OCCUPATION, '') ... LIKE @Year + '%' ...)))
            string sql = "SELECT EMPLOYEE.EMP_NO, RTRIM((SELECT TOP 1 ISNULL(EMPSERV.OCCUPATION, '') FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD LIKE @Year + '%' AND EMPSERV.PERIOD <= @Period ORDER by EMPSERV.PERIOD DESC )) AS DEPARTMENT_CODE FROM dbo.EMPLOYEE WHERE EMPLOYEE.EMP_NO = @EMP";
            DataTable dt = new DataTable();
            Assert.True(db.FillTable(sql, db.dbTrans, ref dt, P("EMP", emp, "Year", "2026", "Period", "202602")), db.ErrMsg);
            Assert.Single(dt.Rows);
            Assert.Equal("", dt.Rows[0]["DEPARTMENT_CODE"]);

            dt = new DataTable();
            Assert.True(db.FillTable(sql, db.dbTrans, ref dt, P("EMP", emp, "Year", "2025", "Period", "202602")), db.ErrMsg);
            Assert.Equal("CLERK", dt.Rows[0]["DEPARTMENT_CODE"]);
        }
    }
}
