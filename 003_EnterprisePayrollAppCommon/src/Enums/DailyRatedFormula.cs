using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Common.Enums;

/// <summary>
/// How a daily-rated basic wage is reached, a smart enum like WorkDayFormula and GRPWageFormula.
/// </summary>
public class DailyRatedFormula : Enumeration
{
    public DailyRatedFormula(int id, string name) : base(id, name) { }
}
