using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Handlers.IrasIr21
{
    public class Irdx8aHandler : IIrdx8aHandler
    {
        #region IIrdx8aHandler Members

        public List<IIrdx8aModel> Load(IDBMS idbms, ICommonClassModel itemModel)
        {
            Irdx8aHelper helper = new Irdx8aHelper();
            return helper.LoadDataIrdx8a(idbms, itemModel);
        }

        #endregion
    }
}
