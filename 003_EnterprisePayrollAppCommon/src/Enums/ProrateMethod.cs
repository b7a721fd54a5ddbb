namespace Enterprise.PayrollApp.Common.Enums;

/// <summary>
/// Prorate method 
/// </summary>
public enum ProrateMethod
{
    /// <summary>
    /// Basic / Working Days - Absent(Working Days)
    /// </summary>
    WorkingDayFormula,
    /// <summary>
    /// Salary / Calendar Days - Absent(Working Days)
    /// </summary>
    DailyRatedFormula,
    /// <summary>
    /// Basic / Working Days - Absent(Working Days)
    /// </summary>
    WorkingDayFormulaLessNPL,
    /// <summary>
    /// Salary / Calendar Days - Absent(Working Days)
    /// </summary>
    DailyRatedFormulaLessNPL,
    /// <summary>
    /// UnKnown is the last member, value 4, and has no formula.
    /// </summary>
    UnKnown
}
