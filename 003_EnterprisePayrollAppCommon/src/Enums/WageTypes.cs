namespace Enterprise.PayrollApp.Common.Enums;

/// <summary>
/// Wage Types
/// </summary>
public enum WageTypes
{
    /// <summary>
    /// Basic
    /// </summary>
    BaseSalary,
    /// <summary>
    /// BaseSalary is 0 and GrossRatePay 1; values follow declaration order.
    /// </summary>
    GrossRatePay
}
