using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Handlers.IrasIr21
{
    public class FormIr21Handler : IFormIr21Handler
    {
        #region IFormIr21Handler Members

        public List<IFormIr21Model> Load(IDBMS idbms, ICommonClassModel itemModel)
        {
            FormIr21Helper helper = new FormIr21Helper();
            return helper.LoadDataFormIr21(idbms, itemModel);
        }

        #endregion
    }
}
