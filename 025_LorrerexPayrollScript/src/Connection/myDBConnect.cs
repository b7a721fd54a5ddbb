using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.PayrollScript.Connection
{
    /// <summary>
    /// The payroll script's connection: the base DbConnect carrying the connection and transaction
    /// that the engine hands to SCRIPT_MAIN (CONNECTIONS/TRANSACTIONS mirror dbConn/dbTrans).
    /// </summary>
    public class myDBConnect : DbConnect
    {
        public IDbConnection CONNECTIONS
        {
            get { return dbConn; }
            set { dbConn = value; }
        }

        public IDbTransaction TRANSACTIONS
        {
            get { return dbTrans; }
            set { dbTrans = value; }
        }

        /// <summary>
        /// Opens on first use.
        /// </summary>
        public IDbConnection ActiveConnection
        {
            get
            {
                if (dbConn == null)
                    OpenDB();
                return dbConn;
            }
        }

        public bool OpenDB()
        {
            return OpenConnection();
        }

        public bool CloseDB()
        {
            return CloseConnection();
        }
    }
}
