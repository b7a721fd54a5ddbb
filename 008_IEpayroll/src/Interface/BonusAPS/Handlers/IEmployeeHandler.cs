/*
 * Declares employee and reference table access for the bonus module. Most reads are keyed by a
 * type string and return DataTable results, while inserts take a parameter dictionary and return
 * an int. Dates are passed as strings.
 */
using System.Collections.Generic;
using System.Data;
using IEpayroll.Interfaces;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface.BonusAPS.Handlers
{
    public interface IEmployeeHandler
    {
        DataTable LoadEmployee(IDBMS idbms, IQueryModel query, string type);
        DataTable LoadEmpPro(IDBMS idbms, IQueryModel query, string emp, string type, string date);
        DataTable LoadEmpProAll(IDBMS idbms, IQueryModel query, string emp, string date);
        /// <summary>
        /// Returns one double rather than a table, for one employee, type and string date range.
        /// </summary>
        double LoadEmpLeave(IDBMS idbms, IQueryModel query, string emp, string type, string from, string to);
        DataTable LoadTableRefAPS(IDBMS idbms, IQueryModel query, string type, string action);
        /// <summary>
        /// Takes no type or action argument, unlike LoadTableRefAPS.
        /// </summary>
        DataTable LoadTableRefAPS_Jul(IDBMS idbms, IQueryModel query);
        int InsertEmpPro(IDBMS idbms, IQueryModel query, Dictionary<string, object> param);
        int InsertTableRef(IDBMS idbms, IQueryModel query, Dictionary<string, object> param);
        int InsertTableRefAPS(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param);
        /// <summary>
        /// Scoped by type and year, while the matching insert takes a parameter dictionary instead.
        /// </summary>
        int DeleteTableRefAPS(IDBMS idbms, IQueryModel query, string type, string year);
    }
}
