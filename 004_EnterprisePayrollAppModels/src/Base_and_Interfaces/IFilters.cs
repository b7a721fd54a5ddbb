namespace Enterprise.PayrollApp.Models.Base_and_Interfaces
{
    /// <summary>
    /// Paging, sort and filter state of a list whose columns are TColumn.
    /// </summary>
    public interface IFilters<TColumn> where TColumn : System.Enum
    {
        IPageHelper PageHelper { get; set; }
        TColumn SortColumn { get; set; }
        TColumn FilterColumn { get; set; }
        bool Loading { get; set; }
        bool SortAscending { get; set; }
        string FilterText { get; set; }
    }

    public enum EmpsPersonalFilterColumn
    {
        NAME
    }
}
