/*
 * Holds three utilities and household-staff values as strings. CreateMap takes an IIrdx8aModel row
 * and returns this shape.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IEmploymentUtilitiesHouseKeepingModel
    {
        string UtilitiesPhoneElectronicGadgets { get; set; }
        string Driver { get; set; }
        string ServantGardenerUpkeepCompound { get; set; }

        IEmploymentUtilitiesHouseKeepingModel CreateMap(IIrdx8aModel irdx);
    }
}
