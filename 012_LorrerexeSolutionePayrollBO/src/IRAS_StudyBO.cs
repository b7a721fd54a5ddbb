/*
 * Defines the object graph for one submission: IrasApiDocumentData pairs a single
 * OrgAndSubmissionInfo header with a list of EmployeePersonalParticular entries, and each entry
 * may carry an Ir8a, an Appendix8A and an Appendix8B. Ir8aSummary extends Ir8a with employee
 * identity fields, and its two Create factories flatten an Ir8a and those fields into one object.
 * Apart from the factories these types hold settable properties only, with no validation. None of
 * the lists is initialized, so each stays null until assigned, and the header counts and totals
 * are stored rather than computed from the employee list.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class OrgAndSubmissionInfo
    {
        public bool validateOnly { get; set; }
        public bool bypassWarning { get; set; }
        public int incomeYear { get; set; }
        public string employerTaxRefNumber { get; set; }
        public string authorisedPersonName { get; set; }
        /// <summary>
        /// An int holds at most 2,147,483,647 and drops leading zeros, so a contact number is kept
        /// only as its numeric value.
        /// </summary>
        public int contactNumber { get; set; }
        public string emailAddress { get; set; }
        public string submissionType { get; set; }
        public string softwareCompanyName { get; set; }
        public string softwareName { get; set; }
        /// <summary>
        /// This count, the income total and the two appendix counts below are set by the caller;
        /// nothing derives them from employeePersonalParticulars, so they agree with that list only
        /// if the caller counts and sums it.
        /// </summary>
        public int totalNumberIR8A { get; set; }
        public decimal amountTotalIncomeOfIR8A { get; set; }
        public int totalNumberOfApp8A { get; set; }
        public int totalNumberOfApp8B { get; set; }
    }
    public class IrasApiDocumentData
    {
        public OrgAndSubmissionInfo orgAndSubmissionInfo { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned, and a null list and an empty list
        /// are separate states here.
        /// </summary>
        public List<EmployeePersonalParticular> employeePersonalParticulars { get; set; }
    }

    public class EmployeePersonalParticular
    {
        public int recordId { get; set; }
        public string idType { get; set; }
        public string idNumber { get; set; }
        public string name { get; set; }
        /// <summary>
        /// dateOfBirth, commencementDate and cessationDate are strings, and this class neither
        /// parses nor checks their format.
        /// </summary>
        public string dateOfBirth { get; set; }
        public string sex { get; set; }
        public string addressType { get; set; }
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string addressLine3 { get; set; }
        public string postalCode { get; set; }
        public string countryCodeForForeignAddress { get; set; }
        public string designation { get; set; }
        public string bankCode { get; set; }
        public string commencementDate { get; set; }
        public string cessationDate { get; set; }
        /// <summary>
        /// Each of these three may be null; Ir8aSummary.Create reads the fields of the ir8a it is
        /// given directly, so passing it a null ir8a throws NullReferenceException.
        /// </summary>
        public Ir8a ir8a { get; set; }
        public Appendix8A appendix8A { get; set; }
        public Appendix8B appendix8B { get; set; }
    }

    /// <summary>
    /// Adds identity and status fields to the inherited Ir8a figures, so one object carries an
    /// employee's details, income figures and flags telling whether appendix data exists.
    /// </summary>
    public class Ir8aSummary:Ir8a
    {
        public string EmployeeNo { get; set; }
        public string IdType { get; set; }
        public string EmployeeName { get; set; }
        public string HiredDate { get; set; }
        public string TerminationDate { get; set; }
        /// <summary>
        /// Set from the factory arguments only; nothing checks that an Appendix8A or Appendix8B
        /// really exists for the employee.
        /// </summary>
        public bool HaveA8A { get; set; }
        public bool HaveA8B { get; set; }
        /// <summary>
        /// Only the ten-argument Create sets this, and the nine-argument overload leaves it null.
        /// </summary>
        public string Active { get; set; }

        /// <summary>
        /// Builds a summary by copying each Ir8a property into a new object, so later changes to
        /// the source ir8a do not show in the summary; the copied strings are shared references but
        /// are immutable. ir8a must not be null, because every copied property dereferences it. For
        /// example, an ir8a with salary 5000, bonus 1000 and totalIncome 6000 yields a summary with
        /// exactly those three values, and totalIncome is copied, not recomputed.
        /// </summary>
        public static Ir8aSummary Create(
            Ir8a ir8a,
            string empNo,
            string idType,
            string name,
            string hiredDate,
            string terminationDate,
            bool haveA8a,
            bool haveA8b
            )
        {
            // The copy list must name every Ir8a property, because any property left out keeps its
            // default of null or 0 in the summary.
            return new Ir8aSummary()
            {
                EmployeeNo = empNo,
                IdType = idType,
                EmployeeName = name,
                HiredDate = hiredDate,
                TerminationDate = terminationDate,
                HaveA8A = haveA8a,
                HaveA8B = haveA8b,

                periodPaymentFromDate = ir8a.periodPaymentFromDate,
                periodPaymentToDate = ir8a.periodPaymentToDate,
                salary = ir8a.salary,
                bonus = ir8a.bonus,
                nonContractualBonusPaidDate = ir8a.nonContractualBonusPaidDate,
                directorFees = ir8a.directorFees,
                directorsFeesApprovalDate = ir8a.directorsFeesApprovalDate,
                section45Indicator = ir8a.section45Indicator,
                allowances = ir8a.allowances,
                grossCommission = ir8a.grossCommission,
                gratuityNoticePayExGratiaPayment = ir8a.gratuityNoticePayExGratiaPayment,
                compensationForLossOfOffice = ir8a.compensationForLossOfOffice,
                compensationForLossOfOfficeIndicator = ir8a.compensationForLossOfOfficeIndicator,
                pensionRetirementBenefitsAccruedFrom1993 = ir8a.pensionRetirementBenefitsAccruedFrom1993,
                designatedPensionOrProvidentFundName = ir8a.designatedPensionOrProvidentFundName,
                employerContributionToPensionOrProvidentFundOutsideSg = ir8a.employerContributionToPensionOrProvidentFundOutsideSg,
                excessOrVoluntaryCpfContributionByEmployer = ir8a.excessOrVoluntaryCpfContributionByEmployer,
                gainsAndProfitsFromSOGS101b = ir8a.gainsAndProfitsFromSOGS101b,
                gainsAndProfitsUnderS101g = ir8a.gainsAndProfitsUnderS101g,
                valueOfBenefitsInKind = ir8a.valueOfBenefitsInKind,
                othersIncome = ir8a.othersIncome,
                totalIncome = ir8a.totalIncome,
                exemptIncomeOrIncomeSubjectToTaxRemission = ir8a.exemptIncomeOrIncomeSubjectToTaxRemission,
                exemptOrRemissionIncomeIndicator = ir8a.exemptOrRemissionIncomeIndicator,
                incomeTaxBorneByEmployerIndicator = ir8a.incomeTaxBorneByEmployerIndicator,
                amountOfIncomeForTaxBorneByEmployer = ir8a.amountOfIncomeForTaxBorneByEmployer,
                fixedAmountOfIncomeForTaxBorneByEmployee = ir8a.fixedAmountOfIncomeForTaxBorneByEmployee,
                cpfOrDesignatedFund = ir8a.cpfOrDesignatedFund,
                donationsDeductedThroughSalaries = ir8a.donationsDeductedThroughSalaries,
                contributionsToMosqueBuildingFund = ir8a.contributionsToMosqueBuildingFund,
                lifeInsurancePremiumThroughSalaries = ir8a.lifeInsurancePremiumThroughSalaries

            };
        }

        /// <summary>
        /// Performs the same copy as the nine-argument overload and also sets Active; both
        /// overloads keep identical field lists, so a property added to Ir8a needs adding to both.
        /// </summary>
        public static Ir8aSummary Create(
            Ir8a ir8a,
            string empNo,
            string idType,
            string name,
            string hiredDate,
            string terminationDate,
            bool haveA8a,
            bool haveA8b,
            string active
            )
        {
            return new Ir8aSummary()
            {
                EmployeeNo = empNo,
                IdType = idType,
                EmployeeName = name,
                HiredDate = hiredDate,
                TerminationDate = terminationDate,
                HaveA8A = haveA8a,
                HaveA8B = haveA8b,
                Active = active,

                periodPaymentFromDate = ir8a.periodPaymentFromDate,
                periodPaymentToDate = ir8a.periodPaymentToDate,
                salary = ir8a.salary,
                bonus = ir8a.bonus,
                nonContractualBonusPaidDate = ir8a.nonContractualBonusPaidDate,
                directorFees = ir8a.directorFees,
                directorsFeesApprovalDate = ir8a.directorsFeesApprovalDate,
                section45Indicator = ir8a.section45Indicator,
                allowances = ir8a.allowances,
                grossCommission = ir8a.grossCommission,
                gratuityNoticePayExGratiaPayment = ir8a.gratuityNoticePayExGratiaPayment,
                compensationForLossOfOffice = ir8a.compensationForLossOfOffice,
                compensationForLossOfOfficeIndicator = ir8a.compensationForLossOfOfficeIndicator,
                pensionRetirementBenefitsAccruedFrom1993 = ir8a.pensionRetirementBenefitsAccruedFrom1993,
                designatedPensionOrProvidentFundName = ir8a.designatedPensionOrProvidentFundName,
                employerContributionToPensionOrProvidentFundOutsideSg = ir8a.employerContributionToPensionOrProvidentFundOutsideSg,
                excessOrVoluntaryCpfContributionByEmployer = ir8a.excessOrVoluntaryCpfContributionByEmployer,
                gainsAndProfitsFromSOGS101b = ir8a.gainsAndProfitsFromSOGS101b,
                gainsAndProfitsUnderS101g = ir8a.gainsAndProfitsUnderS101g,
                valueOfBenefitsInKind = ir8a.valueOfBenefitsInKind,
                othersIncome = ir8a.othersIncome,
                totalIncome = ir8a.totalIncome,
                exemptIncomeOrIncomeSubjectToTaxRemission = ir8a.exemptIncomeOrIncomeSubjectToTaxRemission,
                exemptOrRemissionIncomeIndicator = ir8a.exemptOrRemissionIncomeIndicator,
                incomeTaxBorneByEmployerIndicator = ir8a.incomeTaxBorneByEmployerIndicator,
                amountOfIncomeForTaxBorneByEmployer = ir8a.amountOfIncomeForTaxBorneByEmployer,
                fixedAmountOfIncomeForTaxBorneByEmployee = ir8a.fixedAmountOfIncomeForTaxBorneByEmployee,
                cpfOrDesignatedFund = ir8a.cpfOrDesignatedFund,
                donationsDeductedThroughSalaries = ir8a.donationsDeductedThroughSalaries,
                contributionsToMosqueBuildingFund = ir8a.contributionsToMosqueBuildingFund,
                lifeInsurancePremiumThroughSalaries = ir8a.lifeInsurancePremiumThroughSalaries

            };
        }
    }
}
