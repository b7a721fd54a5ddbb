/*
 * Pairs a salary rate per unit with the number of units worked.
 */
namespace Enterprise.PayrollApp.Models.ValueObject
{
    public class VASalary
    {    
        public decimal SalaryPerUnit { get; set; }
        public decimal UnitWorked { get; set; }
    }
}
