/*
 * This read-only view of connection settings is what DbFactory and the repository classes read to
 * pick an engine, build connection strings and set command timeouts.
 */
using Lorrerex.DB.Helpers.Repository;

namespace Lorrerex.DB.DomainModelLayer.Databases
{
    public interface IDatabase
    {
        string ServerName { get; }

        RepositoryType RepoType { get; }

        string DbName { get; }

        string Login { get; }

        string Password { get; }
        
        int TimeOut { get; }

        int DataPacket { get; }


    }
}
