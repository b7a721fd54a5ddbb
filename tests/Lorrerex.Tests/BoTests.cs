using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Xunit;

namespace Lorrerex.Tests
{
    // Rules held by the business objects: the cash note split behind Bank.Amount, the column
    // sets and conditions the DAL builds its SQL from, and the GL mapping's sort/search columns.
    public class BoTests
    {
        [Fact]
        public void BankAmountSplitsIntoNotesAndCoinsByCountry()
        {
            var sg = new Bank(new Monetary()) { B_Country = "SINGAPORE" };
            sg.Amount = 188.76;
            var m = sg.Monetary;
            Assert.Equal(new[] { 1, 1, 3, 1, 1, 1, 1, 1, 0, 1, 1 },
                new[] { m.Hundred, m.Fifty, m.Ten, m.Five, m.Two, m.One, m.FiftyCent, m.TwentyCent, m.TenCent, m.FiveCent, m.OneCent });

            var my = new Bank(new Monetary()) { B_Country = "MALAYSIA" };
            my.Amount = 188.76;
            m = my.Monetary;
            Assert.Equal(new[] { 1, 1, 3, 1, 0, 3, 1, 1, 0, 1, 0 },
                new[] { m.Hundred, m.Fifty, m.Ten, m.Five, m.Two, m.One, m.FiftyCent, m.TwentyCent, m.TenCent, m.FiveCent, m.OneCent });
        }

        [Fact]
        public void ColumnSetsFollowTheFieldFlagsAndConditionsTakeOnlyFilledFields()
        {
            var group = new DatabaseGroup("G1");
            Assert.Equal(new[] { "ID", "GroupId", "GroupName" }, ObjectModelCollectionHelper.GetColumns(group, "AUTOINC", true, true));
            Assert.Equal(new[] { "GroupId", "GroupName" }, ObjectModelCollectionHelper.GetColumns(group, "DEFAULT", true, true));
            Assert.Equal(new[] { "GroupName" }, ObjectModelCollectionHelper.GetColumns(group, "DEFAULT", true, false));
            Assert.Equal(new[] { "IsDBLockedEnabled", "DBLockEffDate" }, ObjectModelCollectionHelper.GetColumns(new UserDBAccessControl("U1"), "UPDATE", false, false));

            var conditions = ObjectModelCollectionHelper.GetConditions(new UserDBAccessControl("U1", "G1"));
            Assert.Equal(new[] { "UserId", "DBGroupId" }, conditions.Select(c => c.Item));
            Assert.Equal(new object[] { "G1" }, (object[])conditions[1].Value);
        }

        [Fact]
        public void GlCustomMappingSortsAndSearchesOnlyByKnownColumns()
        {
            var mapping = new GLCustomMapping { SearchBy = "Mapcode", SortBy = "CODE; DROP TABLE CODE" };
            Assert.Equal("GL_CUSTOM_MAPPING.MAPCODE", mapping.getSearchBy());
            Assert.Equal(string.Empty, mapping.getSortBy());
        }
    }
}
