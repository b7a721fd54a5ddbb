using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMMUNITY_FUND_DETAIL", Schema = "PAY")]
    public class COMMUNITY_FUND_DETAIL: BaseEntity, IValidatableObject
    {
        public int FUND { get; set; }

        private decimal _from_Salary;
        [Column(TypeName = "decimal(18, 2)")]
        public decimal FROM_SALARY
        {
            get { return _from_Salary; }
            // The bounds are checked against each other by Validate, once both are set, so a band
            // may be edited in either order.
            set { 
                _from_Salary = value;
            }
        }
        
        private decimal _to_Salary;
        [Column(TypeName = "decimal(18, 2)")]
        public decimal TO_SALARY
        {
            get { return _to_Salary; }
            // Materialisation from the database also runs this setter.
            set { 
                // Zero is rejected outright, so a band cannot be left open-ended with a zero upper
                // bound; a freshly constructed detail still holds zero until this setter runs.
                if (value == 0m)
                {
                    throw new Exception("0 value is not allow in To Salary.");
                }
                _to_Salary = value;
            }
        }
        
        [Column(TypeName = "decimal(18, 2)")]
        public decimal RATE { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }

        [ForeignKey("FUND")]
        [InverseProperty("COMMUNITY_FUND_DETAILs")]
        public virtual COMMUNITY_FUND FUNDNavigation { get; set; }

        /// <summary>
        /// Bounds are strict: FROM 500 with TO 500 fails, FROM 500 with TO 500.01 passes; a zero bound is not compared.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (_to_Salary > 0m && _from_Salary > 0m && _from_Salary >= _to_Salary)
            {
                yield return new ValidationResult("To Salary must larger than From Salary.", new[] { nameof(TO_SALARY) });
            }
        }
    }
}
