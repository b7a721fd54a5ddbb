/*
 * Declares storage access for API setup and API records, using either a code string or a parameter
 * dictionary.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface.ApexAPI.Handlers
{
    public interface IApexAPIHandler
    {
        DataTable LoadApiSetup(IDBMS idbms, string code);

        DataTable LoadApexApi(IDBMS idbms, Dictionary<string, object> param);
        
        /// <summary>
        /// Overload of the dictionary form that selects records by one code string.
        /// </summary>
        DataTable LoadApexApi(IDBMS idbms, string code);

        int InsertApexApi(IDBMS idbms, Dictionary<string, object> param);

        int UpdateApexApi(IDBMS idbms, Dictionary<string, object> param);
    }
}
