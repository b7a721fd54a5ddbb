/*
 * Holds the injected DbConnect and exposes its connection, cast to SqlConnection, as a public
 * field. The cast throws at construction if the connection is another type, and no query is run
 * here.
 */
using Dapper;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class IndProjectListingRepo : IIndProjectListingRepo
    {
        private readonly DbConnect _dbConn;
        public readonly SqlConnection _connection;
        public IndProjectListingRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (SqlConnection)_dbConn.dbConn;
        }
    }
}
