/*
 * Wraps a nullable date, turning null into DateTime's default of year 1, and HasValue reports
 * false whenever the stored year is 1.
 */
using System;

namespace Enterprise.Payroll.Common.SG
{
  public class VaDateTime
  {
    public static VaDateTime Set(DateTime? Date)
    {
      if (!Date.HasValue )
        Date = new DateTime();
      
      return new VaDateTime { Date = Date };
    }

    private VaDateTime() { }

    public DateTime? Date { get; private set; }
    public bool HasValue { get { return Date.Value.Year == 1 ? false : true; } }
  }  
}
