/*
 * Declares the Appendix 1 model: an income year indicator plus lists of residence, utilities and
 * housekeeping, hotel accommodation and other benefit entries. It also declares three of those
 * entry types. Each of the three has a CreateMap that builds an entry from an IIrdx8aModel record.
 * Amounts, dates and counts are all held as strings.
 */
using System.Collections.Generic;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Newtonsoft.Json;
using FlexCel.Core;
namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IAppendix1Model
    {
        string IncomeYearIndicator { get; set; }
        List<IEmploymentResidenceModel> EmploymentResidence { get; set; }
        List<IEmploymentUtilitiesHouseKeepingModel> EmploymentUtilitiesHouseKeeping { get; set; }
        List<IEmploymentHotelAccommodationModel> EmploymentHotelAccommodation { get; set; }

        List<IEmploymentOthersModel> EmploymentOthers { get; set; }
    }

    public interface IEmploymentResidenceModel
    {
        string Address { get; set; }
        string PeriodOccupiedFrom { get; set; }
        string PeriodOccupiedTo { get; set; }
        /// <summary>
        /// A day count held as a string like the other fields, so arithmetic on it needs parsing
        /// first.
        /// </summary>
        string NumberOfDaysOccupied { get; set; }
        string AnnualValue { get; set; }
        /// <summary>
        /// A string rather than a bool, unlike the bool flags on the employee model.
        /// </summary>
        string IsPremiseFurnished { get; set; }
        string ValueOfFurnitureFittings { get; set; }
        string ActualRentPaid { get; set; }
        string RentPaidByEmployee { get; set; }

        /// <summary>
        /// Returns an IEmploymentResidenceModel, so callers should use the returned value.
        /// </summary>
        IEmploymentResidenceModel CreateMap(IIrdx8aModel irdx);
    }

    public interface IEmploymentOthersModel
    {
        string HomeLeavePassage { get; set; }
        string InterestPayment { get; set; }
        string Insurance { get; set; }
        string FreeHoliday { get; set; }
        string EducationExpenses { get; set; }
        string AnnualSubscription { get; set; }
        string AssetGains { get; set; }
        string CostOfMotorVehicle { get; set; }
        string CarBenefit { get; set; }
        string OtherBenefits { get; set; }

        /// <summary>
        /// Builds from the same IIrdx8aModel record type as the residence and hotel entries.
        /// </summary>
        IEmploymentOthersModel CreateMap(IIrdx8aModel irdx);
    }

    public interface IEmploymentHotelAccommodationModel
    {
        string HotelAccommodation { get; set; }
        IEmploymentHotelAccommodationModel CreateMap(IIrdx8aModel irdx);
    }
}
