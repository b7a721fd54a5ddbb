namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// The sort orders of the bank listings, as ReportUtility.Sort holds them; 0, the default,
    /// sorts by employee number.
    /// </summary>
    public enum ReportSort
    {
        EmployeeNumber = 0,
        EmployeeName = 1,
        BankAccountNo = 2
    }
}
