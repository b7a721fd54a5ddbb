using IEpayroll.Models;
using IEpayroll.Models.Enum;
using IEpayroll.Repositories;

namespace IEpayroll.Factories
{
    public class LabourMarketRepositoryFactory : ILabourMarketRepositoryFactory
    {
        public ILabourMarketRepository GetLabourMarketRepository(SystemName sysType, DbParamModel dbModel)
        {
            if (sysType == SystemName.TP8)
                return new LabourMarketTPRepository(dbModel);
            return new LabourMarketEPRepository(dbModel);
        }
    }
}
