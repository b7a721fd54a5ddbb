/*
 * Monthly project report shape, one instance per section and category value. It holds a list of
 * per-project figures: man-days, wages, C and L overtime split into 1.5 and 2.0, allowances,
 * gross, deductions, Tpt and net salary.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class MonthlyProjectVM
    {
        public string SectionCategory { get; set; }
        public List<MonthlyProjDtl> MonthlyProjDtls { get; set; }
    }

    // Represents the breakdown for a given project and the totals.
    public class MonthlyProjDtl
    {
        public string Project { get; set; }
        public decimal? ManDay { get; set; }
        public decimal? Wages { get; set; }
        /// <summary>
        /// These names differ from JobTranVM's, for example OT1_5C against Otc15_Amt, so a copy
        /// that matches properties by name would not link the two types.
        /// </summary>
        public decimal? OTC { get; set; }
        public decimal? OT1_5C { get; set; }
        public decimal? OT2_0C { get; set; }
        public decimal? OTL { get; set; }
        public decimal? OT1_5L { get; set; }
        public decimal? OT2_0L { get; set; }
        public decimal? Group_All { get; set; }
        public decimal? Incentive { get; set; }
        public decimal? OTH1 { get; set; }
        public decimal? OTH2 { get; set; }
        public decimal? M_All { get; set; }
        public decimal? Gross { get; set; }
        public decimal? DDT_OTH { get; set; }
        public decimal? DDT_ADV { get; set; }
        public decimal? Tpt { get; set; }
        public decimal? NetSalary { get; set; }
    }
}
