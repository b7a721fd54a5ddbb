/*
 * Turns a stored deduction record into the deduction section of an IR21 employment output, with
 * every value held as a string. CreateMap builds and returns a new model rather than filling the
 * instance it is called on. It falls back to an empty record when the input is missing or is
 * another type.
 */
using System;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Models.IrasIr21.DB;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Models.IrasIr21
{
    public class EmploymentDeductionModel : IEmploymentDeductionModel
    {
        public string IncomeYearIndicator { get; set; }
        public string EmployeeContributionCPFApprovedFund { get; set; }
        public string NameOfFundEmployeeContribution { get; set; }
        public string Donation { get; set; }
        public string MosqueBuildingFund { get; set; }
        public IEmploymentDeductionModel CreateMap(IEpayroll.Interface.IrasIr21.Models.DB.IDeductionModel deduction)
        {
            DeductionModel _deduction = null;
            // Null or another IDeductionModel implementation is replaced by a fresh
            // DeductionModel, so _deduction is never null below.
            if (deduction != null && deduction is DeductionModel)
                _deduction = deduction as DeductionModel;
            else
                _deduction = new DeductionModel();

            // Null or empty fund values become "0", and a non-empty value that decimal.Parse
            // cannot read throws FormatException out of CreateMap.
            EmploymentDeductionModel employmentDeductionModel = new EmploymentDeductionModel
            {
                IncomeYearIndicator = _deduction.Deduction_Period_Type,
                EmployeeContributionCPFApprovedFund = Converter.strCutOff(_deduction.Deduction_Cpf_Ee, 0, 7),
                NameOfFundEmployeeContribution = "",
                Donation = !string.IsNullOrEmpty(_deduction.Deduction_Fund_1) ? Converter.RoundNumber(decimal.Parse(_deduction.Deduction_Fund_1), 1).ToString() : "0",
                MosqueBuildingFund = !string.IsNullOrEmpty(_deduction.Deduction_Fund_2) ? Converter.RoundNumber(decimal.Parse(_deduction.Deduction_Fund_2), 1).ToString() : "0"
            };

            return employmentDeductionModel;
        }
    }
}
