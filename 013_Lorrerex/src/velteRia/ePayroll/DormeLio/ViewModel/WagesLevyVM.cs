/*
 * Wages levy report shape per category. Each employee row holds SDL, gross wage, levy, remarks,
 * levy amounts keyed by project and a total levy.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class WagesLevyVM
    {
        public string Category { get; set; }
        public List<WagesLevyDtl> WagesLevyDtls { get; set; }
    }

    public class WagesLevyDtl
    {
        public string EmpName { get; set; }
        public decimal? SDL { get; set; }
        public decimal? GrossWage { get; set; }
        public decimal? Levy { get; set; }
        public string Rmks { get; set; }
        /// <summary>
        /// The dictionary is keyed by a project string, so each row can carry any number of
        /// projects.
        /// </summary>
        public Dictionary<string, decimal?> ProjectLevy { get; set; }
        public decimal? TotalLevy { get; set; }
    }
}
