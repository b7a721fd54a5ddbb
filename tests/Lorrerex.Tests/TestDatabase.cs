using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The company database (DEMO) of the started program, through the program's own DbConnect: the tests seed
    /// their rows with it, read what a job saved and remove their rows again.
    /// </summary>
    internal static class TestDatabase
    {
        public static readonly DbToken Token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };

        /// <summary>Runs each statement; fails with the database's message where one fails.</summary>
        public static void Run(params string[] sql) => Run(null, sql);

        /// <summary>Runs each statement with the named parameters (@NAME).</summary>
        public static void Run(Dictionary<string, object> param, params string[] sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            try
            {
                foreach (string s in sql)
                    Assert.True(db.ExecuteNonQuery(s, false, param), db.ErrMsg);
            }
            finally { db.CloseConnection(); }
        }

        /// <summary>
        /// The options a user last chose on the pages (PAGE_FIELD_DEFAULT), which a page saves and opens with next
        /// time: read before a test that posts such a page, put back with RestorePageDefaults.
        /// </summary>
        public static DataTable PageDefaults(string user = "ADMIN") =>
            Read("SELECT PAGE, JSON_FIELD_VALUE FROM PAGE_FIELD_DEFAULT WHERE EMPCODE = @U", new Dictionary<string, object> { { "@U", user } });

        /// <summary>Puts the user's page options back as PageDefaults read them.</summary>
        public static void RestorePageDefaults(DataTable kept, string user = "ADMIN")
        {
            Run(new Dictionary<string, object> { { "@U", user } }, "DELETE FROM PAGE_FIELD_DEFAULT WHERE EMPCODE = @U");
            foreach (DataRow row in kept.Rows)
                Run(new Dictionary<string, object> { { "@U", user }, { "@P", row[0] }, { "@J", row[1] } }, "INSERT INTO PAGE_FIELD_DEFAULT (EMPCODE, PAGE, JSON_FIELD_VALUE) VALUES (@U, @P, @J)");
        }

        /// <summary>The rows of a query, with the named parameters (@NAME) where given.</summary>
        public static DataTable Read(string sql, Dictionary<string, object> param = null)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            try
            {
                DataTable dt = new DataTable();
                Assert.True(db.FillTable(sql, false, ref dt, param), db.ErrMsg);
                return dt;
            }
            finally { db.CloseConnection(); }
        }
    }
}
