/*
 * Turns one Irdx8aModel row into the residence section: address, occupation period, days occupied,
 * annual value, furnished flag, furniture value and rents. CreateMap builds and returns a new
 * instance and leaves the instance it is called on unchanged. Text fields go through
 * Converter.strCutOff from 0 with a width for each field (80 for the address, 3 for days, 12 for
 * money values). Dates go through Converter.strDateFormat with yyyy-MM-dd, and the furnished flag
 * through a fixed code table.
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
    public class EmploymentResidenceModel : IEmploymentResidenceModel
    {
        #region Public Properties

        public String Address { get; set; }

        public String PeriodOccupiedFrom { get; set; }

        public String PeriodOccupiedTo { get; set; }

        public String NumberOfDaysOccupied { get; set; }

        public String AnnualValue { get; set; }

        public String IsPremiseFurnished { get; set; }

        public String ValueOfFurnitureFittings { get; set; }

        public String ActualRentPaid { get; set; }

        public String RentPaidByEmployee { get; set; }
        #endregion
        #region "Public Methods"
        /// <summary>
        /// Create Maping between DB and Model
        /// </summary>
        /// <param name="irdx"></param>
        /// <returns></returns>
        public IEmploymentResidenceModel CreateMap(IIrdx8aModel irdx)
        {
            // A null argument, or an IIrdx8aModel of any other class, is replaced by an empty
            // Irdx8aModel, so every property is then built from null source values.
            Irdx8aModel data = null;
            if (irdx != null && irdx is Irdx8aModel)
                data = irdx as Irdx8aModel;
            else
                data = new Models.IrasIr21.DB.Irdx8aModel();
            // For the furnished flag, " F " trims to F and becomes 1, and P becomes 2. Null,
            // empty, "N" or lowercase "f" each give an empty string, because the comparison is
            // case-sensitive.
            var daRecord = new EmploymentResidenceModel()
            {
                Address = Converter.strCutOff(data.Irdx_Address,0,80),
                PeriodOccupiedFrom = Converter.strDateFormat(data.Irdx_Period_Occupied_From, "yyyy-MM-dd"),
                PeriodOccupiedTo = Converter.strDateFormat(data.Irdx_Period_Occupied_To, "yyyy-MM-dd"),
                NumberOfDaysOccupied = Converter.strCutOff(data.Irdx_Number_Of_Days_Occupied,0,3),
                AnnualValue = Converter.strCutOff(data.Irdx_Annual_Value,0,12),
                IsPremiseFurnished = string.IsNullOrEmpty(data.Irdx_Is_Premise_Furnished) ? "" : (data.Irdx_Is_Premise_Furnished.Trim() == "F") ? "1" : (data.Irdx_Is_Premise_Furnished.Trim() == "P") ? "2" : "",
                ValueOfFurnitureFittings = Converter.strCutOff(data.Irdx_Value_Of_Furniture_Fittings,0,12),
                ActualRentPaid = Converter.strCutOff(data.Irdx_Actual_Rent_Paid,0,12),
                RentPaidByEmployee = Converter.strCutOff(data.Irdx_Rent_Paid_By_Employee,0,12)
            };
            return daRecord;
        }

        #endregion
    }
}
