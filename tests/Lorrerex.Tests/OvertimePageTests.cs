using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The overtime pages' jobs through 006's PayrollAdapter (PayrollAdapter.OT.cs) against the SQL Server
    /// stand-in: the OT setup saved (UpsertOTSetup) and read back as the current setup (GetCurrentOTSetup).
    /// </summary>
    public class OvertimePageTests
    {

        [Fact]
        public void SavedOTSetupIsTheCurrentOneWithItsCodesDescribedForTheYearAndAnUpdateChangesIt()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("DELETE FROM OTSETUP", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("DELETE FROM YRCODE WHERE CODE IN ('OTXA', 'OTXB')", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO YRCODE (CODE, [DESC], YRCODE) VALUES ('OTXA', 'OT 1.5 2023', '2023'), ('OTXA', 'OT 1.5', '2024'), ('OTXB', 'OT 2.0', '2024')", false), db.ErrMsg);
            var adapter = new PayrollAdapter();

            Assert.Equal(1, adapter.UpsertOTSetup(new OTSetupData { FIX1 = "OTXA", RATE1 = 1.5m, FIX2 = "OTXB", RATE2 = 2m, SPLIT = 8m, ModifiedBy = "OTX" }, db));
            OTSetupData current = adapter.GetCurrentOTSetup(db, 2024);

            Assert.Equal(new object[] { "OTXA", 1.5m, "OT 1.5", "OTXB", 2m, "OT 2.0", "", 8m, true, "OTX" },
                new object[] { current.FIX1, current.RATE1, current.FIX1_DESC, current.FIX2, current.RATE2, current.FIX2_DESC, current.FIX3, current.SPLIT, current.IsActive, current.CreatedBy });

            current.RATE1 = 1.75m;
            current.ModifiedBy = "OTY";
            Assert.Equal(1, adapter.UpsertOTSetup(current, db));
            OTSetupData updated = adapter.GetCurrentOTSetup(db, 2024);
            db.CloseConnection();

            Assert.Equal(new object[] { current.OTSETUP_ID, 1.75m, "OTX", "OTY" }, new object[] { updated.OTSETUP_ID, updated.RATE1, updated.CreatedBy, updated.ModifiedBy });
        }
    }
}
