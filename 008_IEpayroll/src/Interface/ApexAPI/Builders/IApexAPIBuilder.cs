/*
 * Declares API-facing operations keyed by a code string that look up URLs and tokens, send request
 * parameters and fetch the latest QR code, all returning strings.
 */
using System.Collections.Generic;
using IEpayroll.Interfaces;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface.ApexAPI.Builders
{
    public interface IApexAPIBuilder
    {
        string GetCorPassUrl(IDBMS idbms, string code);
        /// <summary>
        /// Needs a guid as well as the code, unlike GetCorPassUrl.
        /// </summary>
        string GetCorPassToken(IDBMS idbms, string code, string guid);

        string ProcessApi(IDBMS idbms, Dictionary<string, string> param, string code, string codeId);
        string ProcessOedApi(IDBMS idbms, Dictionary<string, string> param, string code, string codeId);
        string LoadLatestQRCode(IDBMS idbms, string code);

    }
}
