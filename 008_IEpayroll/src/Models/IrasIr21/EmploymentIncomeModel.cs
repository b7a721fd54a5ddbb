/*
 * Builds the income section of an IR21 employment output for one income year from a stored income
 * record, and takes compensation details from the form record. The isCurrentYear flag picks the
 * branch: indicator "1" with the unsuffixed income fields, or indicator "2" with the _L fields.
 * Text goes through Converter.strCutOff with 0 and a per-field number, 10 for amounts and 40 for
 * fund names, and dates go through Converter.strDateFormat with "yyyy-MM-dd". CreateMap returns a
 * new model and leaves the receiver untouched.
 */
using System;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Models.IrasIr21.DB;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Models.IrasIr21
{
    /// <summary>
    /// Each instance describes a single income year, and all members are strings except the two
    /// ESOP flags.
    /// </summary>
    public class EmploymentIncomeModel : IEmploymentIncomeModel
    {
        public string IncomeYearIndicator { get; set; }
        public string GrossSalary { get; set; }
        public string ContractualBonus { get; set; }
        public string NonContractualBonus { get; set; }
        /// <summary>
        /// Comes from Income_Oversea_To, or Income_Oversea_To_L for the previous year, reformatted
        /// with "yyyy-MM-dd".
        /// </summary>
        public string DateOfPayment { get; set; }
        public string DirectorFees { get; set; }
        /// <summary>
        /// Comes from Income_Oversea_From, or Income_Oversea_From_L for the previous year,
        /// reformatted with "yyyy-MM-dd".
        /// </summary>
        public string DateApproved { get; set; }
        public string GrossCommission { get; set; }
        public string Allowances { get; set; }
        public string GratuityGratia { get; set; }
        public string NoticePay { get; set; }
        /// <summary>
        /// Set from Income_Compensation for the current year, but null, not the empty string, for
        /// the previous year.
        /// </summary>
        public string Compensation { get; set; }
        /// <summary>
        /// This field and the five after it stay empty unless the current-year Income_Compensation
        /// parses to a value above zero.
        /// </summary>
        public string ReasonForPayment { get; set; }
        public string OtherReasonForPayment { get; set; }
        public string BasisOfArrivingAtPayment { get; set; }
        public string OtherBasisOfArrivingAtPayment { get; set; }
        public string LengthOfService { get; set; }
        public string MonthlySalary { get; set; }
        public string RetirementBenefits { get; set; }
        public string NameOfFundsRetirementBenefits { get; set; }
        public string DateOfPaymentRetirementBenefits { get; set; }
        public string Contribution { get; set; }
        public string NameOfFundsContribution { get; set; }
        /// <summary>
        /// Always the empty string in both branches, as is ReasonforNilIncome.
        /// </summary>
        public string ExcessContribution { get; set; }
        /// <summary>
        /// Both ESOP flags are false in current-year output and null in previous-year output.
        /// </summary>
        public bool? IsUnexercisedESOPESOWGrantedOnOrAfter1Jan2003AndTrackingOptionApplies { get; set; }
        public bool? IsUnexercisedESOPESOWGrantedBefore1Jan2003 { get; set; }
        public string ReasonforNilIncome { get; set; }

        /// <summary>
        /// Both records may be null; formIr21 is read only for the current year and only when
        /// compensation is positive.
        /// </summary>
        public IEmploymentIncomeModel CreateMap(IEpayroll.Interface.IrasIr21.Models.DB.IIncomeModel income, bool isCurrentYear, IEpayroll.Interface.IrasIr21.Models.DB.IFormIr21Model formIr21)
        {
            IncomeModel _income = null;
            FormIr21Model _formIr21 = null;
            // Null or foreign implementations of either argument are swapped for fresh DB models,
            // so later property reads need no null checks.
            if (income != null && income is IncomeModel)
                _income = income as IncomeModel;
            else
                _income = new IncomeModel();

            if (formIr21 != null && formIr21 is FormIr21Model)
                _formIr21 = formIr21 as FormIr21Model;
            else
                _formIr21 = new FormIr21Model();

            EmploymentIncomeModel employmentIncomeModel = new EmploymentIncomeModel();

            // The flag decides both the indicator value and which set of income fields, unsuffixed
            // or _L, feeds the output.
            if (isCurrentYear)
            {
                // Income_S45 is null-coalesced and trimmed before being compared with "C". " C "
                // sends the bonus to ContractualBonus and puts "0" in NonContractualBonus. Null,
                // empty or any other code such as "N" does the reverse, so exactly one of the two
                // carries the bonus.
                EmploymentIncomeModel employmentCurrent = new EmploymentIncomeModel
                {
                    IncomeYearIndicator = "1",
                    GrossSalary = Converter.strCutOff(_income.Income_Gross_Wage, 0, 10),
                    ContractualBonus = (_income.Income_S45 ?? "").Trim() != "C" ? "0" : Converter.strCutOff(_income.Income_Bonus, 0, 10),
                    NonContractualBonus = (_income.Income_S45 ?? "").Trim() != "C" ? Converter.strCutOff(_income.Income_Bonus, 0, 10) : "0",
                    DateOfPayment = Converter.strDateFormat(_income.Income_Oversea_To, "yyyy-MM-dd"),
                    DirectorFees = Converter.strCutOff(_income.Income_Director_Fee, 0, 10),
                    DateApproved = Converter.strDateFormat(_income.Income_Oversea_From, "yyyy-MM-dd"),
                    GrossCommission = Converter.strCutOff(_income.Income_Comission_Amt, 0, 10),
                    Allowances = Converter.strCutOff(_income.Income_Allowance, 0, 10),
                    GratuityGratia = Converter.strCutOff(_income.Income_Gratuity_Gratia, 0, 10),
                    NoticePay = Converter.strCutOff(_income.Income_Notice_Pay, 0, 10),
                    Compensation = Converter.strCutOff(_income.Income_Compensation, 0, 10),
                    ReasonForPayment = "",
                    OtherReasonForPayment = "",
                    BasisOfArrivingAtPayment = "",
                    OtherBasisOfArrivingAtPayment = "",
                    LengthOfService = "",
                    MonthlySalary = "",
                    RetirementBenefits = Converter.strCutOff(_income.Income_Accrued_2, 0, 10),
                    NameOfFundsRetirementBenefits = Converter.strCutOff(_income.Income_Fund_Desc, 0, 40),
                    DateOfPaymentRetirementBenefits = Converter.strDateFormat(_income.Income_Date_Payment, "yyyy-MM-dd"),
                    Contribution = Converter.strCutOff(_income.Income_Fund_Paid_Employer, 0, 10),
                    NameOfFundsContribution = Converter.strCutOff(_income.Income_Detai_Share, 0, 40),
                    ExcessContribution = "",
                    IsUnexercisedESOPESOWGrantedOnOrAfter1Jan2003AndTrackingOptionApplies = false,
                    IsUnexercisedESOPESOWGrantedBefore1Jan2003 = false,
                    ReasonforNilIncome = ""
                };

                // Compensation details are copied only for a positive amount. "1500.00" fills the
                // six fields from the form record, whereas "0", "-20", unparsable text, null or
                // empty leave them as empty strings. decimal.TryParse uses the current culture's
                // number format.
                decimal dcParsed = 0;
                if (!string.IsNullOrEmpty(_income.Income_Compensation) && decimal.TryParse(_income.Income_Compensation, out dcParsed))
                {
                    if (dcParsed > 0)
                    {
                        // Reason and basis codes are cut with 2, their free-text companions with
                        // 100, length of service with 7 and monthly salary with 6.
                        employmentCurrent.ReasonForPayment = Converter.strCutOff(_formIr21.FormIr21_Reason_For_Payment, 0, 2);
                        employmentCurrent.OtherReasonForPayment = Converter.strCutOff(_formIr21.FormIr21_Other_Reason_For_Payment, 0, 100);
                        employmentCurrent.BasisOfArrivingAtPayment = Converter.strCutOff(_formIr21.FormIr21_Basis_Of_Arriving_At_Payment, 0, 2);
                        employmentCurrent.OtherBasisOfArrivingAtPayment = Converter.strCutOff(_formIr21.FormIr21_Other_Basis_Of_Arriving_At_Payment, 0, 100);
                        employmentCurrent.LengthOfService = Converter.strCutOff(_formIr21.FormIr21_Len_Of_Svs_Yrs, 0, 7);
                        employmentCurrent.MonthlySalary = Converter.strCutOff(_formIr21.FormIr21_New_Salary, 0, 6);
                    }
                }

                employmentIncomeModel = employmentCurrent;
            }
            else
            {
                // Mirrors the current-year mapping on the _L fields with the same S45 bonus split.
                // It never runs the compensation check, so the reason, basis, service length and
                // salary fields stay empty.
                EmploymentIncomeModel employmentLast = new EmploymentIncomeModel
                {
                    IncomeYearIndicator = "2",
                    GrossSalary = Converter.strCutOff(_income.Income_Gross_Wage_L, 0, 10),
                    ContractualBonus = (_income.Income_S45 ?? "").Trim() != "C" ? "0" : Converter.strCutOff(_income.Income_Bonus_L, 0, 10),
                    NonContractualBonus = (_income.Income_S45 ?? "").Trim() != "C" ? Converter.strCutOff(_income.Income_Bonus_L, 0, 10) : "0",
                    DateOfPayment = Converter.strDateFormat(_income.Income_Oversea_To_L, "yyyy-MM-dd"),
                    DirectorFees = Converter.strCutOff(_income.Income_Director_Fee_L, 0, 10),
                    DateApproved = Converter.strDateFormat(_income.Income_Oversea_From_L, "yyyy-MM-dd"),
                    GrossCommission = Converter.strCutOff(_income.Income_Comission_Amt_L, 0, 10),
                    Allowances = Converter.strCutOff(_income.Income_Allowance_L, 0, 10),
                    GratuityGratia = Converter.strCutOff(_income.Income_Gratuity_Gratia_L, 0, 10),
                    NoticePay = Converter.strCutOff(_income.Income_Notice_Pay_L, 0, 10),
                    Compensation = null,
                    ReasonForPayment = "",
                    OtherReasonForPayment = "",
                    BasisOfArrivingAtPayment = "",
                    OtherBasisOfArrivingAtPayment = "",
                    LengthOfService = "",
                    MonthlySalary = "",
                    RetirementBenefits = Converter.strCutOff(_income.Income_Accrued_2_L, 0, 10),
                    NameOfFundsRetirementBenefits = Converter.strCutOff(_income.Income_Fund_Desc_L, 0, 40),
                    DateOfPaymentRetirementBenefits = Converter.strDateFormat(_income.Income_Date_Payment_L, "yyyy-MM-dd"),
                    Contribution = Converter.strCutOff(_income.Income_Fund_Paid_Employer_L, 0, 10),
                    NameOfFundsContribution = Converter.strCutOff(_income.Income_Detai_Share_L, 0, 40),
                    ExcessContribution = "",
                    IsUnexercisedESOPESOWGrantedOnOrAfter1Jan2003AndTrackingOptionApplies = null,
                    IsUnexercisedESOPESOWGrantedBefore1Jan2003 = null,
                    ReasonforNilIncome = ""
                };

                employmentIncomeModel = employmentLast;
            }

            return employmentIncomeModel;
        }
    }
}
