namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The date style (SQL Server CONVERT style) the YTD procedures take as @DATETYPE: the pay
    /// year's dates as dd/mm/yyyy, the style the other YTD reports pass. Written from its caller
    /// (YTDDtlAdapterNew.OpenEmpTableByGB2).
    /// </summary>
    public enum PayrollDate
    {
        PayYear = 103
    }
}
