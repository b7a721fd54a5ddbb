using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Handlers.IrasIr21
{
    public class EmployeeHandler : IEmployeeHandler
    {
        #region IEmployeeHandler Members

        public List<IEmployeesModel> Load(IDBMS idbms, ICommonClassModel itemModel)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.LoadDataEmployee(idbms, itemModel);
        }

        #endregion
    }
}
