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
        public static void Run(params string[] sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                foreach (string s in sql)
                    Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
            }
            finally { db.CloseConnection(); }
        }

        /// <summary>The rows of a query.</summary>
        public static DataTable Read(string sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                DataTable dt = new DataTable();
                Assert.True(db.FillTable(sql, false, ref dt), db.ErrMsg);
                return dt;
            }
            finally { db.CloseConnection(); }
        }
    }
}
