using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Handlers.IrasIr21
{
    public class FamilyHandler : IFamilyHandler
    {
        #region IFamilyHandler Members

        public List<IFamilyModel> Load(IDBMS idbms, ICommonClassModel itemModel)
        {
            FamilyHelper helper = new FamilyHelper();
            return helper.LoadDataFamily(idbms, itemModel);
        }

        #endregion
    }
}
