using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The constructors of the Malaysian engine, which its callers (019) use as they use the
    /// Singapore engine's: (PERIOD, CYCLE, DBNAME, USER, ID, SERVER) or (PERIOD, CYCLE, DbConnect).
    /// Written from PAYROLL_MAIN's constructors.
    /// </summary>
    public partial class MAL_MAIN
    {
        /// <summary>
        /// Reuses the caller's open connection and transaction; the run then works inside the
        /// caller's transaction.
        /// </summary>
        public MAL_MAIN(string PERIOD, string CYCLE, DbConnect Dbconn)
        {
            if (PERIOD == "" || PERIOD == null) this._PERIOD = "200905";
            else this._PERIOD = PERIOD;
            if (CYCLE == "" || CYCLE == null) this._CYCLE = "E";
            else this._CYCLE = CYCLE;
            DBCONNECT = new myDBConnect();
            this.DBCONNECT.IDBSOURCE = myDBConnect.DBSOURCE.MSSQL;
            CONNECTIONS = Dbconn.dbConn;
            DBCONNECT.dbConn = Dbconn.dbConn;
            DBCONNECT.OpenDB(Dbconn);
            DBCONNECT.dbTrans = Dbconn.dbTrans;
            TRANSACTIONS = Dbconn.dbTrans;
        }

        /// <summary>
        /// Opens its own SQL Server connection; ID is the password and USER the login.
        /// </summary>
        public MAL_MAIN(string PERIOD, string CYCLE, string DBNAME, string USER, string ID, string SERVER)
        {
            if (PERIOD == "" || PERIOD == null) this._PERIOD = "200905";
            else this._PERIOD = PERIOD;
            if (CYCLE == "" || CYCLE == null) this._CYCLE = "E";
            else this._CYCLE = CYCLE;
            this._DBNAME = DBNAME;
            this._SVNAME = SERVER;
            this._USERID = USER;
            this._PASSWD = ID;
            DBCONNECT = new myDBConnect();
            DBCONNECT.IDBSOURCE = myDBConnect.DBSOURCE.MSSQL;
            DBCONNECT.OpenDB(this.SVNAME, this.DBNAME, this.USERID, this.PASSWD, 1);
            this.CONNECTIONS = DBCONNECT.ActiveConnection;
        }
    }
}
