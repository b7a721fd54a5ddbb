/*
 * Holds a start and end date, each with an optional string; nothing checks that EndDate falls
 * after StartDate.
 */
namespace Enterprise.PayrollApp.Common.Models
{
    public class EffectiveDateModel
    {
      public DateTime StartDate {get; set; }
      public DateTime EndDate {get; set; }
      public string ? StartDate_Property { get; set; }
      public string? EndDate_Property { get; set; }
    }
}
