using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.ApexAPI.Handlers;
using IEpayroll.Helpers.ApexAPI;

namespace IEpayroll.Handlers.ApexAPI
{
    public class ApexAPIHandler : IApexAPIHandler
    {
        #region IApexAPIHandler Members

        public DataTable LoadApiSetup(IDBMS idbms, string code)
        {
            ApexAPIHelper helper = new ApexAPIHelper();
            return helper.LoadApiSetup(idbms, code);
        }

        public DataTable LoadApexApi(IDBMS idbms, Dictionary<string, object> param)
        {
            ApexAPIHelper helper = new ApexAPIHelper();
            return helper.LoadApexApi(idbms, param);
        }

        public DataTable LoadApexApi(IDBMS idbms, string code)
        {
            ApexAPIHelper helper = new ApexAPIHelper();
            return helper.LoadApexApi(idbms, code);
        }

        public int InsertApexApi(IDBMS idbms, Dictionary<string, object> param)
        {
            ApexAPIHelper helper = new ApexAPIHelper();
            return helper.InsertApexApi(idbms, param);
        }

        public int UpdateApexApi(IDBMS idbms, Dictionary<string, object> param)
        {
            ApexAPIHelper helper = new ApexAPIHelper();
            return helper.UpdateApexApi(idbms, param);
        }

        #endregion
    }
}
