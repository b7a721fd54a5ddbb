/*
 * Holds the filter and sort state for a paged employee personal list through IFilters. Sorting and
 * filtering both default to NAME, and the constructor gives each instance its own PageHelper.
 */
using Enterprise.PayrollApp.Models.Base_and_Interfaces;

namespace Enterprise.PayrollApp.Models.Pagination
{
    public class EmpsPersonalFilter : IFilters<EmpsPersonalFilterColumn>
    {
        public IPageHelper PageHelper { get; set; }
        public EmpsPersonalFilterColumn SortColumn { get; set; } 
            = EmpsPersonalFilterColumn.NAME;
        public EmpsPersonalFilterColumn FilterColumn { get; set; } 
            = EmpsPersonalFilterColumn.NAME;
        public EmpsPersonalFilter()
        {
            PageHelper = new PageHelper();
        }
        public bool Loading { get; set; } = false;      
        /// <summary>
        /// SortAscending starts false and FilterText starts null until they are set.
        /// </summary>
        public bool SortAscending { get; set; }
        public string FilterText { get; set; }
    }
}
