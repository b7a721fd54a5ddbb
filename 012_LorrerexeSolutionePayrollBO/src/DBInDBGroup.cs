using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One database in a database group (DATABASE_GROUP). ID is the generated key.
    /// </summary>
    [Table("DB_IN_DB_GROUP")]
    public class DBInDBGroup
    {
        [Field("ID", "DEFAULT", IsIdentity = true)]
        public int Id { get; set; }

        [Field("DBGroupId", "DEFAULT")]
        public string DBGroupId { get; set; } = string.Empty;

        [Field("DBName", "DEFAULT")]
        public string DBName { get; set; } = string.Empty;

        public DBInDBGroup()
        {
        }

        public DBInDBGroup(string dbGroupId, string dbName)
        {
            DBGroupId = dbGroupId;
            DBName = dbName;
        }

        public DBInDBGroup(int id, string dbGroupId, string dbName) : this(dbGroupId, dbName)
        {
            Id = id;
        }
    }
}
