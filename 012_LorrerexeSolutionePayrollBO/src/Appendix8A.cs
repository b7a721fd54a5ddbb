/*
 * Groups one employee's benefit-in-kind amounts with a list of accommodation entries, and is
 * reached through EmployeePersonalParticular.appendix8A; it stores values only and does no
 * arithmetic.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class Appendix8A
    {
        /// <summary>
        /// Has no initializer, so it is null until a caller assigns a list, and readers must check
        /// for null before iterating.
        /// </summary>
        public List<AccommodationRecord> accommodationRecords { get; set; }
        public decimal actualCostOfHotelOrServicedApartment { get; set; }
        public decimal amountPaidByEmployee { get; set; }
        public decimal taxableValueOfHotelAccommodation { get; set; }
        public decimal costOfLeavePassageAndIncidentalBenefits { get; set; }
        public decimal decimalerestPaidByEmployer { get; set; }
        public decimal insurancePremiumsPaidByEmployer { get; set; }
        public decimal freeOrSubsidisedHoliday { get; set; }
        public decimal educationalExpenses { get; set; }
        public decimal entranceOrTransferFeesToSocialClubs { get; set; }
        public decimal gainsFromAssets { get; set; }
        public decimal fullCostOfMotorVehicle { get; set; }
        public decimal carBenefit { get; set; }
        public decimal otherNonMonetaryAwardsOrBenefits { get; set; }
        /// <summary>
        /// Stored as given rather than summed from the amounts above, so it matches them only if
        /// the caller keeps it in step.
        /// </summary>
        public decimal totalValueOfBenefitsInKind { get; set; }

    }
}
