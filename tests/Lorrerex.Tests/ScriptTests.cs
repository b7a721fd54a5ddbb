using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript.Core;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Payroll formula evaluation (025) as the engine calls it: SCRIPT_MAIN on the engine's
    /// connection and transaction, against the SQL Server stand-in (stubs/SqlServer/run.sh). Every
    /// row a test writes is rolled back.
    /// </summary>
    public class ScriptTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string code = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        public ScriptTests()
        {
            var token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
            Assert.True(db.OpenConnection(token), db.ErrMsg);
            Assert.True(db.TransBegin(), db.ErrMsg);
        }

        public void Dispose()
        {
            db.TransRollback();
            db.CloseConnection();
        }

        private void Run(string sql, params object[] keyValues)
        {
            var p = new Dictionary<string, object>();
            for (int i = 0; i < keyValues.Length; i += 2) p.Add("@" + keyValues[i], keyValues[i + 1]);
            Assert.True(db.ExecuteNonQuery(sql, db.dbTrans, p), db.ErrMsg);
        }

        private void Allowance(string allowCode, string year, string formula)
        {
            Run("INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], FORMULA_CODE) VALUES (@CODE, @YEAR, @FORMULA)", "CODE", allowCode, "YEAR", year, "FORMULA", formula);
        }

        private SCRIPT_MAIN Script()
        {
            return new SCRIPT_MAIN(db.dbConn, db.dbTrans);
        }

        [Fact]
        public void AllowanceFormulaOfThePeriodsYearIsEvaluated()
        {
            Allowance(code, "2098", "1");
            Allowance(code, "2099", "1200 * 1.5");

            Assert.Equal(1800.0, Script().GetValueFromFormulaCode(code, code, "209903", "E"), 6);
            Assert.Equal(0.0, Script().GetValueFromFormulaCode(code + "X", code, "209903", "E"));
        }

        [Fact]
        public void CompareTakesTheSmallerAndFltroundRoundsOnTheCompiledPath()
        {
            Allowance(code, "2099", "COMPARE(2500 * 0.1, 200) + FLTROUND((10.0 / 3), 2)");

            Assert.Equal(203.33, Script().GetValueFromFormulaCode(code, code, "209901", "E"), 6);
        }

        [Fact]
        public void FastFindSettingEvaluatesWithoutCompiling()
        {
            Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE], CATEGORY) VALUES ('fast_find_formula_allowance', '1', 'ePayroll')");
            Allowance(code, "2099", "COMPARE(500, 300)");
            Allowance(code + "B", "2099", "NOSUCH(1)");
            Allowance(code + "C", "2099", "100 + COMPARE(500, 300)");
            Allowance(code + "D", "2099", "1 + NOSUCH()");

            Assert.Equal(300.0, Script().GetValueFromFormulaCode(code, code, "209901", "E"), 6);
            Assert.Equal(0.0, Script().GetValueFromFormulaCode(code + "B", code, "209901", "E"));
            Assert.Equal(400.0, Script().GetValueFromFormulaCode(code + "C", code, "209901", "E"), 6);
            Assert.Equal(0.0, Script().GetValueFromFormulaCode(code + "D", code, "209901", "E"));
        }

        /// <summary>
        /// FLTROUND and FLTROUND2 round a division written in one pair of parentheses, as they do one in two.
        /// </summary>
        [Fact]
        public void FltroundOfAPlainDivisionIsRounded()
        {
            Run("INSERT INTO FORMULACODE (VAID, CODE) VALUES ('VA9Z2', @C)", "C", code);
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER) VALUES ('209901', 'E', @E, @E, 10, 0)", "E", code);
            Allowance(code, "2099", "FLTROUND(10.0 / 3, 2)");
            Allowance(code + "B", "2099", "FLTROUND2(VA9Z2 / 3, 2)");

            Assert.Equal(3.33, Script().GetValueFromFormulaCode(code, code, "209901", "E"), 6);
            Assert.Equal(4.0, Script().GetValueFromFormulaCode(code + "B", code, "209901", "E"), 6);
        }

        [Fact]
        public void EsppAndVeipAreTruncatedToThreeDecimals()
        {
            Allowance("ESPP", "2099", "10.0 / 3");
            Allowance(code, "2099", "10.0 / 3");

            Assert.Equal(3.333, Script().GetValueFromFormulaCode("ESPP", code, "209901", "E"), 9);
            Assert.Equal(10.0 / 3, Script().GetValueFromFormulaCode(code, code, "209901", "E"), 6);
        }

        [Fact]
        public void Code2104IsScaledByTheEmployeesHsipPercentage()
        {
            Run("INSERT INTO EMPMISC (EMP_NO, NUMERIC4, NUMERIC5) VALUES (@EMP, 25, 0)", "EMP", code);
            Allowance("2104", "2099", "1000");

            Assert.Equal(250.0, Script().GetValueFromFormulaCode("2104", code, "209901", "E"), 6);
        }

        [Fact]
        public void CustomizedBaseSalaryFormulaTakesTheReferenceSalaryAsVA000()
        {
            Assert.Equal(305.0, Script().GetValueFromFormulaCode("VA000 * 0.1 + 5", 3000), 6);
        }
    }
}
