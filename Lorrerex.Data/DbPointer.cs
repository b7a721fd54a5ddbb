using Lorrerex.DbUtil;

namespace Lorrerex.Data
{
    /// <summary>
    /// Points an adapter at its database: the DbToken (server, database, login) every statement
    /// of the adapter runs against.
    /// </summary>
    public class DbPointer
    {
        public DbPointer(DbToken dbToken)
        {
            DbToken = dbToken;
        }

        public DbToken DbToken { get; private set; }
    }
}
