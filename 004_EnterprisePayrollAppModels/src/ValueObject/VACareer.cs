/*
 * Career progression event with separate progression and pay effective dates, a new salary and a
 * resignation flag.
 */
namespace Enterprise.PayrollApp.Models.ValueObject
{
    public class VACareer
    {
        public DateTime ProgressionDate { get; set; }
        public DateTime PayEffectiveDate { get; set; }    
        public decimal NewSalary { get; set; }
        public bool IsResignProgression { get; set; }
    }
}
