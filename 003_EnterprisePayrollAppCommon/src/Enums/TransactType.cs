namespace Enterprise.PayrollApp.Common.Enums;

/// <summary>
/// Transaction Type
/// </summary>
public enum TransactType
{
    /// <summary>
    /// Values are implicit, 0 to 5 in order; inserting a member renumbers those after it.
    /// </summary>
    Transaction,
    Allowance,
    Overtime,    
    RestDay,
    Shift,
    Npl
}
