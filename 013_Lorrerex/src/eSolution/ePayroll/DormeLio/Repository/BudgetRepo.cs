/*
 * Stores the injected DbConnect and casts its connection to SqlConnection, which throws at
 * construction if it holds another type; no query is run here.
 */
using Dapper;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class BudgetRepo : IBudgetRepo
    {
        private readonly DbConnect _dbConn;
        public readonly SqlConnection _connection;
        public BudgetRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (SqlConnection)_dbConn.dbConn;
        }
    }
}
