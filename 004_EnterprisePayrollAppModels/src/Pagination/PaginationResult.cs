/*
 * Pairs one page of results with the PageHelper that describes that page.
 */
using Enterprise.PayrollApp.Models.Base_and_Interfaces;

namespace Enterprise.PayrollApp.Models.Pagination
{
    public class PaginationResult<TModal>
    {
        public ICollection<TModal> Results { get; set; }
        public PageHelper PageInfo { get; set; }
    }
}
