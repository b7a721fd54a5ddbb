using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.IrasIr21.Builders;
using IEpayroll.Interface.IrasIr21.Models;

namespace IEpayroll.Creators.IrasIr21
{
    /// <summary>
    /// Drives an IR21 builder: CreateIr21 loads every part in order (the common items first, since
    /// the others read them), ProcessData then returns the builder's result.
    /// </summary>
    public class IrasCreator
    {
        private IIrasIr21Builder builder;

        public IrasCreator(IIrasIr21Builder builder)
        {
            this.builder = builder;
        }

        public void CreateIr21(IDBMS idbms, IParamModel param)
        {
            builder.SetCommonItem(idbms, param);
            builder.SetIr8aPara(idbms);
            builder.SetCompanies(idbms);
            builder.SetIr21Param(idbms);
            builder.SetEmployee(idbms);
            builder.SetFamily(idbms);
            builder.SetFormIr21(idbms);
            builder.SetIncome(idbms);
            builder.SetDeduction(idbms);
            builder.SetIrdx(idbms);
            builder.SetAppd(idbms);
        }

        public string ProcessData()
        {
            return builder.ProcessIr21();
        }
    }
}
