/*
 * Declares the income and deduction models for one IR21 income year. Amounts and dates are
 * strings, and each model has a CreateMap that builds it from the matching record interface.
 */
using FlexCel.Core;
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IEmploymentIncomeModel
    {
        string IncomeYearIndicator { get; set; }
        string GrossSalary { get; set; }
        string ContractualBonus { get; set; }
        string NonContractualBonus { get; set; }
        string DateOfPayment { get; set; }
        string DirectorFees { get; set; }
        string DateApproved { get; set; }
        string GrossCommission { get; set; }
        string Allowances { get; set; }
        string GratuityGratia { get; set; }
        string NoticePay { get; set; }
        string Compensation { get; set; }

        string ReasonForPayment { get; set; }
        string OtherReasonForPayment { get; set; }
        string BasisOfArrivingAtPayment { get; set; }
        string OtherBasisOfArrivingAtPayment { get; set; }

        /// <summary>
        /// Service length and monthly salary are strings like the other amounts.
        /// </summary>
        string LengthOfService { get; set; }
        string MonthlySalary { get; set; }
        string RetirementBenefits { get; set; }
        string NameOfFundsRetirementBenefits { get; set; }
        string DateOfPaymentRetirementBenefits { get; set; }
        string Contribution { get; set; }
        string NameOfFundsContribution { get; set; }
        string ExcessContribution { get; set; }
        /// <summary>
        /// Nullable bools, so each has three states, and null is distinct from false.
        /// </summary>
        bool? IsUnexercisedESOPESOWGrantedOnOrAfter1Jan2003AndTrackingOptionApplies { get; set; }
        bool? IsUnexercisedESOPESOWGrantedBefore1Jan2003 { get; set; }
        string ReasonforNilIncome { get; set; }

           /// <summary>
           /// Takes a bool isCurrentYear and the form record alongside the income record, so one
           /// income record type feeds either year's entry.
           /// </summary>
           IEmploymentIncomeModel CreateMap(IIncomeModel income, bool isCurrentYear, IFormIr21Model formIr21);
    }

    public interface IEmploymentDeductionModel
    {
        string IncomeYearIndicator { get; set; }
        string EmployeeContributionCPFApprovedFund { get; set; }
        string NameOfFundEmployeeContribution { get; set; }
        string Donation { get; set; }
        string MosqueBuildingFund { get; set; }

        /// <summary>
        /// Needs only the deduction record, with no year flag or form record.
        /// </summary>
        IEmploymentDeductionModel CreateMap(IDeductionModel deduction);
    }
}
