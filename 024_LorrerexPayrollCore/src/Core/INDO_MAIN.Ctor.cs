using System;
using System.Data;
using System.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The constructors of the Indonesian engine, which its callers (019) use as they use the
    /// Singapore engine's: (PERIOD, CYCLE, DBNAME, USER, ID, SERVER) or (PERIOD, CYCLE, DbConnect).
    /// Written from PAYROLL_MAIN's constructors, which build the same working tables and open the
    /// same connection.
    /// </summary>
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Builds only the in-memory working tables and timing counters. It opens no database
        /// connection, so CONNECTIONS stays unset unless one of the other constructors runs, and
        /// each of those chains here first through this().
        /// </summary>
        public INDO_MAIN()
        {
            #region BASIC
            // Typed summary row per employee. The numeric pay columns are Double and HIREDDATE is
            // DateTime, so values placed here must already be converted to those types.
            _BASICTABLE = new DataTable();
            _BASICTABLE.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            _BASICTABLE.Columns.Add("EMPNAME", System.Type.GetType("System.String"));
            _BASICTABLE.Columns.Add("AGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("HIREDDATE", System.Type.GetType("System.DateTime"));
            _BASICTABLE.Columns.Add("FUNDCLASS", System.Type.GetType("System.String"));
            _BASICTABLE.Columns.Add("BASIC", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("DAILYRATE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("HOURLYRATE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("ALLOWANCES", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("DEDUCTION", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("SHIFT", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("OVERTIME", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("RESTDAY", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("GROSSWAGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CPFWAGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CPFEMPLOYEE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CPFEMPLOYER", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("FWL", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("SDF", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CFUND", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("NETWAGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("TOTALNPL", System.Type.GetType("System.Double"));
            #endregion
            #region PERFORMANCE
            // The table is given the name "PERFORMANCE1". Title and value are both stored as
            // strings.
            _PERFORMANCE = new DataTable("PERFORMANCE1");
            _PERFORMANCE.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
            _PERFORMANCE.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));
            #endregion
            #region time spend for sp
            // Timing accumulators start at zero and are intended to be added to per stage. logMain
            // and logSub hold the start marks.
            TOTALINITIALIZATION= new TimeSpan();
            TOTALBASIC= new TimeSpan();
            CALCNPLOTGRP= new TimeSpan();
            B4PAYTRX= new TimeSpan();
            TOTALCPF= new TimeSpan();
            TOTALGRP= new TimeSpan();
            TOTALALLOW= new TimeSpan();
            TOTALLEAVE= new TimeSpan();
            TOTALOT= new TimeSpan();
           #endregion
            #region TEMP_RESULTS
            // Per-employee totals, all typed as Double.
            _TEMP_RESULTS = new DataTable();
            _TEMP_RESULTS.Columns.Add("TOTALALLOWANCE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("TOTALDEDUCTION", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("CPFEMPLOYEE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("CPFEMPLOYER", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("FWL", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("SDF", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("GROSSWAGE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("CPFWAGE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("NETTWAGE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("TOTALBONUS", System.Type.GetType("System.Double"));
            #region Release 800.2.2 - Generic findings and observation matter - Job_TimeTableItem.cs_S
            // Every column in the NPL/absent working table, and in the OT, allowance, rest day and
            // shift tables below, is typed String, including RATE, FREQUENCY and AMT_EE. Readers
            // must parse them back to numbers, and writers must format numbers as text.
            _TEMP_RESULTS_NPLABSENT = new DataTable();
            _TEMP_RESULTS_NPLABSENT.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("TABLETYPE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // OT working table. It has the same column layout as NPL/absent but without TABLETYPE.
            _TEMP_RESULTS_OT = new DataTable();
            _TEMP_RESULTS_OT.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // The allowance table carries extra foreign-currency columns (FCURR_CODE,
            // EXCHANGE_RATE, FAMOUNT_EE) alongside the local AMT_EE. All of them are strings.
            _TEMP_RESULTS_ALLOWANCE = new DataTable();
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("DESCRIPTION", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("DAILYRATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("HOURLYRATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("FCURR_CODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("EXCHANGE_RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("FAMOUNT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("HOURLY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("NO", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // The rest day table has the same layout as the OT table.
            _TEMP_RESULTS_RESTDAY = new DataTable();
            _TEMP_RESULTS_RESTDAY.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // The shift table has the same layout as the OT table.
            _TEMP_RESULTS_SHIFT = new DataTable();
            _TEMP_RESULTS_SHIFT.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));
            #endregion  Release 800.2.2 - Generic findings and observation matter - Job_TimeTableItem.cs_E


            #endregion

        }
        
        /// <summary>
        /// Reuses the caller's open connection and transaction instead of opening a new one. Work
        /// done here therefore runs inside the caller's transaction. _DBNAME, _SVNAME, _USERID and
        /// _PASSWD are not set on this path.
        /// </summary>
        public INDO_MAIN(string PERIOD, string CYCLE, DbConnect Dbconn)
            : this()
        {

            if (PERIOD == "" || PERIOD == null) this._PERIOD = "200905";
            else this._PERIOD = PERIOD;
            if (CYCLE == "" || CYCLE == null) this._CYCLE = "E";
            else this._CYCLE = CYCLE;
            DBCONNECT = new myDBConnect();
            this.DBCONNECT.IDBSOURCE = myDBConnect.DBSOURCE.MSSQL;
            CONNECTIONS = Dbconn.dbConn;  //OVERLOAD OLD FASHION CONN
            // dbConn is assigned before OpenDB(Dbconn) is called, and dbTrans after it, so both
            // the wrapper and this object end up pointing at the caller's connection and
            // transaction.
            DBCONNECT.dbConn = Dbconn.dbConn;
            DBCONNECT.OpenDB(Dbconn);
            DBCONNECT.dbTrans = Dbconn.dbTrans;
            TRANSACTIONS = Dbconn.dbTrans;
        }

        /// <summary>
        /// ID is passed through as the password and USER as the login. Nothing is read from
        /// appSettings on this path.
        /// </summary>
        public INDO_MAIN(string PERIOD, string CYCLE, string DBNAME, string USER, string ID, string SERVER)
            : this()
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
