/*
 * Carries one employee's income and deduction figures as settable properties with no logic;
 * EmployeePersonalParticular.ir8a holds an instance, and Ir8aSummary derives from this class.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Both Ir8aSummary.Create overloads copy every property below by name, so a property added
    /// here stays at its default of null or 0 in summaries unless both copy lists are extended too.
    /// </summary>
    public class Ir8a
    {
        public string periodPaymentFromDate { get; set; }
        public string periodPaymentToDate { get; set; }
        public decimal salary { get; set; }
        public decimal bonus { get; set; }
        public string nonContractualBonusPaidDate { get; set; }
        public decimal directorFees { get; set; }
        public string directorsFeesApprovalDate { get; set; }
        public string section45Indicator { get; set; }
        public decimal allowances { get; set; }
        public decimal grossCommission { get; set; }
        public decimal gratuityNoticePayExGratiaPayment { get; set; }
        public decimal compensationForLossOfOffice { get; set; }
        public string compensationForLossOfOfficeIndicator { get; set; }
        public string pensionRetirementBenefitsAccruedFrom1993 { get; set; }
        public string designatedPensionOrProvidentFundName { get; set; }
        public string employerContributionToPensionOrProvidentFundOutsideSg { get; set; }
        public decimal excessOrVoluntaryCpfContributionByEmployer { get; set; }
        public decimal gainsAndProfitsFromSOGS101b { get; set; }
        public decimal gainsAndProfitsUnderS101g { get; set; }
        public decimal valueOfBenefitsInKind { get; set; }
        public decimal othersIncome { get; set; }
        /// <summary>
        /// Stored as given, not summed from salary, bonus and the other amounts, so it agrees with
        /// them only if the caller keeps it so.
        /// </summary>
        public decimal totalIncome { get; set; }
        /// <summary>
        /// This field and the two amounts for tax borne by employer or employee below are strings
        /// while the other amounts are decimal, so any sum that includes them must parse them
        /// first.
        /// </summary>
        public string exemptIncomeOrIncomeSubjectToTaxRemission { get; set; }
        public string exemptOrRemissionIncomeIndicator { get; set; }
        public string incomeTaxBorneByEmployerIndicator { get; set; }
        public string amountOfIncomeForTaxBorneByEmployer { get; set; }
        public string fixedAmountOfIncomeForTaxBorneByEmployee { get; set; }
        public decimal cpfOrDesignatedFund { get; set; }
        public decimal donationsDeductedThroughSalaries { get; set; }
        public decimal contributionsToMosqueBuildingFund { get; set; }
        public decimal lifeInsurancePremiumThroughSalaries { get; set; }
    }
}
