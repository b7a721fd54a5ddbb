/*
 * Declares IR21 setup lookups that return DataTable results. Two of them take the common model,
 * and two need only the database handle.
 */
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Interface.IrasIr21.Handlers
{
    public interface ISetupHandler
    {
        DataTable LoadESetup(IDBMS idbms);
        DataTable LoadIr8aPara(IDBMS idbms, ICommonClassModel itemModel);
        DataTable LoadCompanies(IDBMS idbms, ICommonClassModel itemModel);
        DataTable LoadIr21Param(IDBMS idbms);
    }
}
