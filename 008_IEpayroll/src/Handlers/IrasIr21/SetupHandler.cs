using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Models;

namespace IEpayroll.Handlers.IrasIr21
{
    public class SetupHandler : ISetupHandler
    {
        #region ISetupHandler Members

        public DataTable LoadESetup(IDBMS idbms)
        {
            SetupHelper helper = new SetupHelper();
            return helper.LoadESetup(idbms);
        }

        public DataTable LoadIr8aPara(IDBMS idbms, ICommonClassModel itemModel)
        {
            SetupHelper helper = new SetupHelper();
            return helper.LoadIr8aPara(idbms, itemModel);
        }

        public DataTable LoadCompanies(IDBMS idbms, ICommonClassModel itemModel)
        {
            SetupHelper helper = new SetupHelper();
            return helper.LoadCompanies(idbms, itemModel);
        }

        public DataTable LoadIr21Param(IDBMS idbms)
        {
            SetupHelper helper = new SetupHelper();
            return helper.LoadIr21Param(idbms);
        }

        #endregion
    }
}
