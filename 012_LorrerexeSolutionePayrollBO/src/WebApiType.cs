namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Its values start at 1, leaving 0 unnamed.
    /// </summary>
    public enum WebApiType
    {
        REST = 1,
        // Callers store the name (ToString) with each call's status, so each is its own value.
        ePAYROLL = 2,
        ApiClient = 3,
        GL = 4,
        GenericRest = 5,
        Iras = 6,
        Payroll = 7,
        Payslip = 8,
        gateway = 9
    }
}
