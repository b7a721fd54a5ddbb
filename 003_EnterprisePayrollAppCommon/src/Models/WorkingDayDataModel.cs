/*
 * A property bag of pay group, date range, work-day formula, year and month, with a list that
 * stays null until a caller assigns it.
 */
using Enterprise.PayrollApp.Common.Value_Objects;
using Enterprise.PayrollApp.Models.Entity;

namespace Enterprise.PayrollApp.Common.Models
{
    public class WorkingDayDataModel
    {
      public VaPay_Group VaPay_Group { get; set; }
      public DateTime StartDate { get; set; }
      public DateTime EndDate { get; set; }
      public VaWorkFormula WorkDayFormula { get; set; }
      public int Year { get; set; }  
      public int Month { get; set; }
      public decimal UDFDays { get; set; }
      public List<EMPS_CLD> EMPS_CLDs { get; set; }
    }
}
