/*
 * Holds one accommodation entry as a plain set of settable properties with no logic, and is listed
 * under Appendix8A.accommodationRecords. Dates are kept as strings, so nothing here checks their
 * format or that the from date comes before the to date. No decimal amount is derived from the
 * others, so the caller fills in the totals.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public class AccommodationRecord
    {
        public int accommodationId { get; set; }
        public string addressPlaceOfResidenceByEmployer { get; set; }
        public string occupationFromDate { get; set; }
        public string occupationToDate { get; set; }
        public decimal numberOfDays { get; set; }
        public decimal numberOfEmployeeSharing { get; set; }
        public decimal annualValueOfPremises { get; set; }
        public string furnitureAndFittingsValueIndicator { get; set; }
        public decimal furnitureAndFittingsValue { get; set; }
        public decimal rentPaidByEmployer { get; set; }
        public decimal taxableValueOfPlaceOfResidence { get; set; }
        public decimal totalRentPaidByEmployeeForPlaceOfResidence { get; set; }
        public decimal totalTaxableValueOfPlaceOfResidence { get; set; }
        public decimal utilitiesAndHousekeepingCosts { get; set; }
        public decimal driver { get; set; }
        public decimal servantOrGardenerOrUpkeep { get; set; }
        public decimal taxableValueOfUtilitiesAndHousekeeping { get; set; }
    }
}
