/*
 * Declares a factory contract that returns a labour market repository chosen by a system name,
 * given database parameters.
 */
using IEpayroll.Models;
using IEpayroll.Models.Enum;
using IEpayroll.Repositories;

namespace IEpayroll.Factories
{
    public interface ILabourMarketRepositoryFactory
    {
        ILabourMarketRepository GetLabourMarketRepository(SystemName sysType, DbParamModel dbModel);
    }
}
