using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Handlers.IrasIr21
{
    public class Appd2xHandler : IAppd2xHandler
    {
        #region IAppd2xHandler Members

        public List<IAppd2xModel> Load(IDBMS idbms, ICommonClassModel itemModel)
        {
            Appd2xHelper helper = new Appd2xHelper();
            return helper.LoadDataAppd(idbms, itemModel);
        }

        #endregion
    }
}
