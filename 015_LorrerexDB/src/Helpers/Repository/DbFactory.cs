/*
 * Picks the IDBMS implementation for a database's RepoType. Aliases share their values, so
 * ADVANTAGE, SIX and SystemDotData give AdvantageSql, and SQLServer and FIVE give MsSql. Any other
 * type, including OLEDB, MySQL and UnKnown, leaves repo null, and null is returned.
 */
using Lorrerex.DB.Repository;
using Lorrerex.DB.DomainModelLayer.Databases;

namespace Lorrerex.DB.Helpers.Repository
{
    public sealed class DbFactory
    {
        public static IDBMS Get(IDatabase database)
        {
            IDBMS repo = null;
            // A null database throws NullReferenceException here.
            switch (database.RepoType)
            {
                case RepositoryType.Advantage:
                    repo = new AdvantageSql(database);
                    break;
                case RepositoryType.MSSQL:
                    repo = new MsSql(database);
                    break;
            }

            return repo;
        }

    }
}
