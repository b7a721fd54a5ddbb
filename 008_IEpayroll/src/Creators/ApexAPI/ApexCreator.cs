using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.ApexAPI.Builders;

namespace IEpayroll.Creators.ApexAPI
{
    /// <summary>
    /// Runs the API gateway steps of the builder it is given (CorpPass login, token, submissions).
    /// </summary>
    public class ApexCreator
    {
        private IApexAPIBuilder builder;

        public ApexCreator(IApexAPIBuilder builder)
        {
            this.builder = builder;
        }

        public string GetCorPassUrl(IDBMS idbms, string code)
        {
            return builder.GetCorPassUrl(idbms, code);
        }

        public string GetCorPassToken(IDBMS idbms, string code, string guid)
        {
            return builder.GetCorPassToken(idbms, code, guid);
        }

        public string ProcessApi(IDBMS idbms, Dictionary<string, string> param, string code, string codeId)
        {
            return builder.ProcessApi(idbms, param, code, codeId);
        }

        public string ProcessOedApi(IDBMS idbms, Dictionary<string, string> param, string code, string codeId)
        {
            return builder.ProcessOedApi(idbms, param, code, codeId);
        }

        public string LoadLatestQRCode(IDBMS idbms, string code)
        {
            return builder.LoadLatestQRCode(idbms, code);
        }
    }
}
