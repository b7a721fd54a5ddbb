/*
 * Declares code setup storage for the bonus module. Reads and writes are keyed by a type string,
 * reads return DataTable results, and writes take a parameter dictionary and return an int.
 */
using System.Collections.Generic;
using System.Data;
using IEpayroll.Interfaces;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface.BonusAPS.Handlers
{
    public interface ICodeSetupHandler
    {
        DataTable LoadCode(IDBMS idbms, IQueryModel query, string type);

        DataTable LoadCodeSetup(IDBMS idbms, IQueryModel query, string type, string year);

        int InsertCodeSetup(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param);
        int UpdateCodeSetup(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param);
        /// <summary>
        /// Takes no type argument, unlike the insert and update methods above it.
        /// </summary>
        int InsertAuditCodeSetup(IDBMS idbms, IQueryModel query, Dictionary<string, object> param);

        /// <summary>
        /// Looks up access rights by a menu string.
        /// </summary>
        DataTable LoadAccessRight(IDBMS idbms, IQueryModel query, string menu);
    }
}
