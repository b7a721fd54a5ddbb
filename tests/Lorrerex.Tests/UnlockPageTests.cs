using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The 019 pages brought in by the 006 members they called (the OED API submission page's UEN list),
    /// run in-process on the SQL Server stand-in (stubs/SqlServer/run.sh, db/*.sql loaded).
    /// </summary>
    public class UnlockPageTests
    {

        private static void Run(DbConnect db, params string[] sql)
        {
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
        }

        [Fact]
        public void UenListHoldsTheCompaniesWithARegistrationNumberAmongTheUsersEmployees()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('UNL1', 'UNL2', 'UNL3')", "DELETE FROM COMPANIES WHERE CompanyCode IN ('UNLA', 'UNLB', 'UNLC')" };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO COMPANIES (CompanyCode, CompanyName, RegistrationNumber) VALUES ('UNLA', 'A Pte Ltd', '201912345K'), ('UNLB', 'B Pte Ltd', ''), ('UNLC', 'C Pte Ltd', '201954321W')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('UNL1', 'Tan', 'UNLA'), ('UNL2', 'Lim', 'UNLB'), ('UNL3', 'Goh', 'UNLC')");
            try
            {
                // The user sees UNL1 and UNL2: UNLB has no UEN, UNLC none of the user's employees.
                Assert.True(new CompanyAdapter().LoadAllUen(ref db, " AND EMPLOYEE.EMP_NO IN ('UNL1', 'UNL2')"), db.ErrMsg);
                DataTable uen = db.dbDataSet.Tables["DtUenList"];
                Assert.Single(uen.Rows);
                Assert.Equal("UNLA", uen.Rows[0]["CompanyCode"].ToString().Trim());
                Assert.Equal("201912345K_UNLA", uen.Rows[0]["RegistrationNumber"].ToString());
            }
            finally
            {
                Run(db, cleanup);
                db.CloseConnection();
            }
        }
    }
}
