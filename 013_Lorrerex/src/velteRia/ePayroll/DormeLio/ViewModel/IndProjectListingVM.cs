/*
 * Individual project listing shape, one instance per project number. It holds the general and
 * non-general grade code lists and dated rows with per-grade amounts, allowance, gross, Tpt, Oth
 * and totals.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class IndProjectListingVM
    {
        public string ProjectNo { get; set; }
        public List<string> GeneralGradeCodes { get; set; }
        public List<string> NonGeneralGradeCodes { get; set; }
        public List<ProjectRow> ProjectRows { get; set; }
    }

    public class ProjectRow
    {
        /// <summary>
        /// NumEmp is a plain int, so unlike the nullable amounts it always has a value and defaults
        /// to 0. ProjDate is kept as a string.
        /// </summary>
        public int NumEmp { get; set; }
        public string ProjDate { get; set; }
        public Dictionary<string, decimal?> GeneralGrades { get; set; }
        public Dictionary<string, decimal?> NonGeneralGrades { get; set; }
        public decimal? AllAmt { get; set; }
        public decimal? Gross { get; set; }
        public decimal? Tpt { get; set; }
        public decimal? Oth { get; set; }
        public decimal? TotalProjs { get; set; }
        public decimal? TotalGeneralWork { get; set; }
        public decimal? TotalNonGeneralWork { get; set; }
    }
}
