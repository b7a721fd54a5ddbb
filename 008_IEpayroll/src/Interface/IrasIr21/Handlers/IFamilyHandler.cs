/*
 * Declares seven IR21 loader contracts, one per record kind. Each has a single Load method that
 * takes a database handle and the shared common model and returns a list of that kind's model.
 */
using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Interface.IrasIr21.Handlers
{
    /// <summary>
    /// Shares its name with the bonus module's IEmployeeHandler but sits in a different namespace,
    /// so the two are distinct types.
    /// </summary>
    public interface IEmployeeHandler
    {
        List<IEmployeesModel> Load(IDBMS idbms, ICommonClassModel itemModel);
    }
    public interface IFamilyHandler
    {
        List<IFamilyModel> Load(IDBMS idbms, ICommonClassModel itemModel);
    }

    public interface IFormIr21Handler
    {
        List<IFormIr21Model> Load(IDBMS idbms, ICommonClassModel itemModel);
    }

    public interface IIncomeHandler
    {
        List<IIncomeModel> Load(IDBMS idbms, ICommonClassModel itemModel);
    }

    public interface IDeductionHandler
    {
        List<IDeductionModel> Load(IDBMS idbms, ICommonClassModel itemModel);
    }

    public interface IIrdx8aHandler
    {
        List<IIrdx8aModel> Load(IDBMS idbms, ICommonClassModel itemModel);
    }

    public interface IAppd2xHandler
    {
        List<IAppd2xModel> Load(IDBMS idbms, ICommonClassModel itemModel);
    }
}
