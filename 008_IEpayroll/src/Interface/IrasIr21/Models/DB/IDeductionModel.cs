/*
 * Holds one employee's deductions for a period type as text, keyed by Deduction_Emp_Code.
 */
namespace IEpayroll.Interface.IrasIr21.Models.DB
{
    public interface IDeductionModel
    {
        string Deduction_Emp_Code { get; set; }
        string Deduction_Period_Type { get; set; }
        string Deduction_Cpf_Ee { get; set; }
        string Deduction_Fund_1 { get; set; }
        string Deduction_Fund_2 { get; set; }
    }
}
