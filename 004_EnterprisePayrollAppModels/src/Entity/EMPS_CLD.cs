using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    /// <summary>
    /// One day of an employee's work calendar; Value is the part of the day that is worked (1, 0.5
    /// or 0), so summing it over a range gives the working days in it.
    /// </summary>
    [Table("EMPS_CLD", Schema = "EMPS")]
    public class EMPS_CLD : BaseEntity
    {
        [Column(TypeName = "date")]
        public DateTime DATE { get; set; }
        [Column(TypeName = "decimal(3, 2)")]
        public decimal Value { get; set; }
    }
}
