using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The rules DbConnect's callers rely on: prepared statements and their parameter
    /// dictionaries name the same parameters, and failures come back as false with ErrMsg set.
    /// </summary>
    public class DbConnectTests
    {
        private static Dictionary<string, object> Items(params object[] keyValues)
        {
            var items = new Dictionary<string, object>();
            for (int i = 0; i < keyValues.Length; i += 2) items.Add((string)keyValues[i], keyValues[i + 1]);
            return items;
        }

        private static string[] Placeholders(string sql)
        {
            return Regex.Matches(sql, @"@\w+").Cast<Match>().Select(m => m.Value).Distinct().OrderBy(s => s).ToArray();
        }

        [Fact]
        public void UpdateStatementAndItsParametersMatchEvenWhenAColumnIsBothSetAndCondition()
        {
            var db = new DbConnect();
            var values = Items("CODE", "B", "DESC", "Bonus");
            var conditions = Items("CODE", "A");

            string sql = db.PrepareUpdateStatement("CODE", values, conditions);
            var param = db.GetParamDictionary(values, conditions, db.ConditionText);

            Assert.StartsWith("UPDATE CODE SET [CODE] = @CODE, [DESC] = @DESC WHERE [CODE] = @", sql);
            Assert.Equal(Placeholders(sql), param.Keys.OrderBy(k => k).ToArray());
            Assert.Equal("A", param["@" + db.ConditionText + "CODE"]);
            Assert.Equal("B", param["@CODE"]);
        }

        [Fact]
        public void UpdateWhoseKeysAreNotSetNamesItsWhereParametersAfterTheColumns()
        {
            // The payroll engine puts the key values into the same dictionary as the new values.
            var db = new DbConnect();
            var values = Items("MAR", 10.5);
            var keys = Items("USERID", "U1", "EMPCODE", "E1");

            string sql = db.PrepareUpdateStatement("P_HIST1", values, keys);
            values.Add("USERID", "U1");
            values.Add("EMPCODE", "E1");

            Assert.Equal("UPDATE P_HIST1 SET [MAR] = @MAR WHERE [USERID] = @USERID AND [EMPCODE] = @EMPCODE", sql);
            Assert.Equal(Placeholders(sql), db.GetParamDictionary(values).Keys.OrderBy(k => k).ToArray());
        }

        [Fact]
        public void DeleteStatementAndItsConditionParametersMatch()
        {
            var db = new DbConnect();
            var conditions = Items("EMP_NO", "E1", "PERIOD", "202401");

            string sql = db.PrepareDeleteStatement("P_HTRX", conditions);
            var param = db.GetParamDictionary(conditions, db.ConditionText);

            Assert.StartsWith("DELETE FROM P_HTRX WHERE [EMP_NO] = @", sql);
            Assert.Contains(" AND [PERIOD] = @", sql);
            Assert.Equal(Placeholders(sql), param.Keys.OrderBy(k => k).ToArray());
            Assert.Equal("DELETE FROM P_HTRX", db.PrepareDeleteStatement("P_HTRX", null));
        }

        [Fact]
        public void InsertStatementReadsBackTheNewIdentityOnlyWhenAsked()
        {
            var db = new DbConnect();
            var values = Items("CODE", "A", "DESC", "x");

            string sql = db.PrepareInsertStatement("CODE", values);

            Assert.Equal("INSERT INTO CODE([CODE],[DESC]) VALUES (@CODE,@DESC);SELECT SCOPE_IDENTITY();", sql);
            Assert.Equal("INSERT INTO CODE([CODE],[DESC]) VALUES (@CODE,@DESC)", db.PrepareInsertStatement("CODE", values, false));
            Assert.Equal(Placeholders(sql), db.GetParamDictionary(values).Keys.OrderBy(k => k).ToArray());
        }

        [Fact]
        public void OpeningAClosedPortFailsWithErrMsgAndLaterCallsFailTheSameWay()
        {
            var db = new DbConnect();
            var token = new DbToken { Server = "127.0.0.1,1", Database = "epayroll", User = "sa", Id = "x", DbSource = 1 };

            Assert.False(db.OpenConnection(token));
            Assert.NotEqual("", db.ErrMsg.Trim());
            Assert.Equal("@", db.ParamSyntax);

            DataTable dt = null;
            Assert.False(db.FillTable("SELECT 1", false, ref dt));
            Assert.NotNull(dt);
            Assert.NotEqual("", db.ErrMsg.Trim());
            Assert.False(db.OpenTable("SELECT 1", false, "TEMP"));
            Assert.True(db.dbDataSet.Tables.Contains("TEMP"));

            string error = db.ErrMsg;
            Assert.True(db.TransRollback());
            Assert.Equal(error, db.ErrMsg);
            Assert.True(db.CloseConnection());
        }
    }
}
