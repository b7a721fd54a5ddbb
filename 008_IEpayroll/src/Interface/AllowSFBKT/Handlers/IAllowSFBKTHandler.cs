/*
 * Declares data access for one allowance module, grouped into code setup, employee and reference
 * table operations. Every method takes a database handle and a query model. Reads return DataTable
 * results, and writes take a parameter dictionary and return an int.
 */
using System.Collections.Generic;
using System.Data;
using IEpayroll.Interfaces;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface.AllowSFBKT.Handlers
{
    public interface IAllowSFBKTHandler
    {
        //CodeSetup
        DataTable LoadCode(IDBMS idbms, IQueryModel query);

        DataTable LoadCodeSetup(IDBMS idbms, IQueryModel query, string code);

        int UpdateCodeSetup(IDBMS idbms, IQueryModel query, Dictionary<string, object> param);

        //Employee
        DataTable LoadEmployee(IDBMS idbms, IQueryModel query);
        /// <summary>
        /// Dates are passed as strings, so their text format must match what the implementation
        /// expects. LoadTotalLeaveTaken takes the same employee and date pair.
        /// </summary>
        DataTable LoadTotalWorkDays(IDBMS idbms, IQueryModel query, string empno, string sStartDate, string sEndDate);
        DataTable LoadTotalLeaveTaken(IDBMS idbms, IQueryModel query, string empno, string sStartDate, string sEndDate);

        //Table Ref SFBKT
        DataTable LoadTableRefSFBKT(IDBMS idbms, IQueryModel query);
        int InsertTableRef(IDBMS idbms, IQueryModel query, Dictionary<string, object> param);
        int InsertTableRefSFBKT(IDBMS idbms, IQueryModel query, Dictionary<string, object> param);
        /// <summary>
        /// Takes no parameter dictionary or key beyond the query model, unlike the insert methods
        /// above it.
        /// </summary>
        int DeleteTableRefSFBKT(IDBMS idbms, IQueryModel query);
    }
}
