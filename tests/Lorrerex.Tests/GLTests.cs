using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;
using EpayrollServiceLibrary;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The GL interface (005 GLBAL, GL output builders) in-process against the SQL Server stand-in: the GL file's
    /// name from the ledger's FILENAME parameter, with its running number,
    /// and the FLOGIC template field that picks a line's value by a condition on its row. MiscBAL reads the company database from
    /// bin/auth.config, which BalTests writes.
    /// </summary>
    public class GLTests
    {
        private static readonly DbToken Db = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };

        static GLTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
        }

        private static void Run(params string[] sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Db), db.ErrMsg);
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
            db.CloseConnection();
        }

        private static string Parameter(string key)
        {
            return new GLBAL().GLPara_GetParameter(new GL { CODE = "TGL", KEY = key }, Token());
        }

        private static AccessToken Token()
        {
            return new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } };
        }

        [Fact]
        public void ExcelGLFileIsNamedByTheLedgerPatternWithTheNextRunningNumber()
        {
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "DELETE FROM GLPARA WHERE CODE = 'TGL'",
                "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', 'TGL')",
                "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('FILENAME', 'TGL', 'GL+[COM.CODE]+_+[CODE]+_+[NNN]'), ('GL_RUNID', 'TGL', '7')");

            IGLOutputBAL output = new GLOutputFactoryBAL().CreateGLOutput(GLOutputFormat.Excel, "PAYROLL", Token());

            Assert.Equal("GLDEMO_PAYROLL_007", output.GetFileName(Token(), "PAYROLL"));
            Assert.Equal("8", Parameter("GL_RUNID"));
        }

        [Fact]
        public void LogicFieldTakesTheColumnOrTextItsConditionPicksAndNothingOtherwise()
        {
            DataTable lines = new DataTable();
            lines.Columns.Add("GLType");
            lines.Columns.Add("Cost_Centre");
            GLOutputTemplate field = new GLOutputTemplate("TGL") { FormulaCode = "FLOGIC", FieldType = "D", Value = "[GLType=P:Cost_Centre,B:BANK]" };
            GLOutputTextBAL output = new GLOutputTextBAL();

            Assert.Equal("CC01", output.GetValue(field, lines.Rows.Add("P", "CC01")));
            Assert.Equal("BANK", output.GetValue(field, lines.Rows.Add("B", "CC01")));
            Assert.Equal("", output.GetValue(field, lines.Rows.Add("L", "CC01")));
        }
    }
}
