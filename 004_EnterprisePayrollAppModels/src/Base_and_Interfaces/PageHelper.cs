namespace Enterprise.PayrollApp.Models.Base_and_Interfaces
{
    public interface IPageHelper
    {
        int Page { get; set; }
        int PageSize { get; set; }
        int TotalItemCount { get; set; }
        int Skip { get; }
        int PageCount { get; }
    }

    /// <summary>
    /// Page numbers start at 1.
    /// </summary>
    public class PageHelper : IPageHelper
    {
        public int Page { get; set; } = 1;
        public int PageSize { get; set; } = 20;
        public int TotalItemCount { get; set; }
        public int Skip => (Page - 1) * PageSize;
        public int PageCount => (TotalItemCount + PageSize - 1) / PageSize;
    }
}
