/*
 * Employee miscellaneous values as EmployeeRepo.GetEmpMiscs returns them; the numeric columns are
 * nullable, so a database null stays null instead of becoming zero.
 */
using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{
    public class EmpMisc : BaseEntity
    {
        public string EMP_NO { get; set; }
        public decimal? NUMERIC1 { get; set; }
        public decimal? NUMERIC2 { get; set; }
        public decimal? NUMERIC5 { get; set; }
        public decimal? NUMERIC6 { get; set; }
    }
}
