/*
 * Turns one Irdx8aModel row into the utilities and housekeeping section. It maps the utilities and
 * gadgets, driver, and servant or upkeep values through Converter.strCutOff with 0 and 12.
 * CreateMap returns a new instance rather than filling the current one. The class has no access
 * modifier, so it is internal to its assembly.
 */
#region Using Directives
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using IEpayroll.Models.IrasIr21.DB;
using System;
using Lorrerex.Helper.Utilities;
#endregion

namespace IEpayroll.Models.IrasIr21
{
    class EmploymentUtilitiesHouseKeepingModel : IEmploymentUtilitiesHouseKeepingModel
    {
        #region Public Properties

        public String UtilitiesPhoneElectronicGadgets { get; set; }

        public String Driver { get; set; }

        public String ServantGardenerUpkeepCompound { get; set; }

        #endregion
        #region "Public Methods"
        /// <summary>
        /// Create Maping between DB and Model
        /// </summary>
        /// <param name="irdx"></param>
        /// <returns></returns>
        public IEmploymentUtilitiesHouseKeepingModel CreateMap(IIrdx8aModel irdx)
        {
            // Null, or an implementation other than Irdx8aModel, falls back to an empty
            // Irdx8aModel, so all three values are then built from null.
            Irdx8aModel data = null;
            if (irdx != null && irdx is Irdx8aModel)
                data = irdx as Irdx8aModel;
            else
                data = new Models.IrasIr21.DB.Irdx8aModel();
            var daRecord = new EmploymentUtilitiesHouseKeepingModel()
            {
                UtilitiesPhoneElectronicGadgets = Converter.strCutOff(data.Irdx_Utilities_Phone_Electronic_Gadgets,0,12),
                Driver = Converter.strCutOff(data.Irdx_Driver,0,12),
                ServantGardenerUpkeepCompound = Converter.strCutOff(data.Irdx_Servant_Gardener_Upkeep_Compound,0,12)
            };
            return daRecord;
        }

        #endregion
    }
}
