/*
 * Holds a start date with an optional end date that may be null.
 */
namespace Enterprise.PayrollApp.Models.ValueObject
{
    public class VADateRange
    {
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
