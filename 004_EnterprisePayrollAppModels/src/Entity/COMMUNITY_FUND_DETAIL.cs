using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMMUNITY_FUND_DETAIL", Schema = "PAY")]
    public class COMMUNITY_FUND_DETAIL: BaseEntity
    {
        public int FUND { get; set; }

        private decimal _from_Salary;
        [Column(TypeName = "decimal(18, 2)")]
        public decimal FROM_SALARY
        {
            get { return _from_Salary; }
            set { 
                // The check only runs once TO_SALARY is non-zero, so setting FROM_SALARY first
                // always passes; e.g. TO_SALARY 1000 then FROM_SALARY 1000 throws.
                if (_to_Salary > 0m && _to_Salary <= value)
                {
                    throw new Exception("To Salary must larger than From Salary.");
                }
                _from_Salary = value;
            }
        }
        
        private decimal _to_Salary;
        [Column(TypeName = "decimal(18, 2)")]
        public decimal TO_SALARY
        {
            get { return _to_Salary; }
            // Setting TO_SALARY before FROM_SALARY skips the range check, so assignment order
            // decides whether a bad band is caught. Materialisation from the database also runs
            // these setters.
            set { 
                // Zero is rejected outright, so a band cannot be left open-ended with a zero upper
                // bound; a freshly constructed detail still holds zero until this setter runs.
                if (value == 0m)
                {
                    throw new Exception("0 value is not allow in To Salary.");
                }
                // Bounds are strict: FROM 500 with TO 500 throws, FROM 500 with TO 500.01 passes.
                if (_from_Salary > 0m && _from_Salary >= value)
                {
                    throw new Exception("To Salary must larger than From Salary.");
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
    }
}
