/*
 * Forwards each allowance request behind IAllowSFBKTHandler to a new AllowSFBKTHelper, passing the
 * connection, query model and other arguments through unchanged and returning the helper's result
 * as is. The load methods return DataTables of codes, code setup, employees, work days, leave
 * taken and reference rows. The write methods return the helper's int. No state is kept between
 * calls, so the methods need no order, and the IDBMS passed in decides which database does the
 * work.
 */
using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interfaces;
using IEpayroll.Interface.AllowSFBKT.Handlers;
using IEpayroll.Helpers;
using System.Data;

namespace IEpayroll.Handlers
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls; each method builds its own
    /// helper and drops it on return.
    /// </summary>
    public class AllowSFBKTHandler : IAllowSFBKTHandler
    {
        #region IAllowSFBKTHandler Members

        public DataTable LoadCode(IDBMS idbms, IQueryModel query)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.LoadCode(idbms, query);
        }

        public DataTable LoadCodeSetup(IDBMS idbms, IQueryModel query, string code)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.LoadCodeSetup(idbms, query, code);
        }

        public DataTable LoadEmployee(IDBMS idbms, IQueryModel query)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.LoadEmployee(idbms, query);
        }

        /// <summary>
        /// The employee number and the start and end date strings go to the helper as given, with
        /// no parsing or range check at this level.
        /// </summary>
        public DataTable LoadTotalWorkDays(IDBMS idbms, IQueryModel query, string empno, string sStartDate, string sEndDate)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.LoadTotalWorkDays(idbms, query, empno, sStartDate, sEndDate);
        }

        public DataTable LoadTotalLeaveTaken(IDBMS idbms, IQueryModel query, string empno, string sStartDate, string sEndDate)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.LoadTotalLeaveTaken(idbms, query, empno, sStartDate, sEndDate);
        }

        public DataTable LoadTableRefSFBKT(IDBMS idbms, IQueryModel query)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.LoadTableRefSFBKT(idbms, query);
        }

        /// <summary>
        /// The int from the helper is returned without being checked, so a caller that wants to
        /// know how much was written must read it itself.
        /// </summary>
        public int UpdateCodeSetup(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.UpdateCodeSetup(idbms, query, param);
        }
        
        public int InsertTableRef(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.InsertTableRef(idbms,query, param);
        }
        
        public int InsertTableRefSFBKT(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.InsertTableRefSFBKT(idbms,query, param);
        }
                
        /// <summary>
        /// No key or parameter dictionary is taken, so which rows are removed depends only on the
        /// query model and the helper.
        /// </summary>
        public int DeleteTableRefSFBKT(IDBMS idbms, IQueryModel query)
        {
            AllowSFBKTHelper helper = new AllowSFBKTHelper();
            return helper.DeleteTableRefSFBKT(idbms, query);
        }

        #endregion
    }
}
