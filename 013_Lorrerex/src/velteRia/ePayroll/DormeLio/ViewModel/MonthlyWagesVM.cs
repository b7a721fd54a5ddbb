using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    /// <summary>
    /// Monthly wages report shape for one section and category. Each employee row carries a list of
    /// per-project breakdowns plus its own total, and the report adds grand totals. The per-project
    /// rows, the employee total and the grand totals all use the same MonthlyWagesProject type, so
    /// one set of fields serves all three levels.
    /// </summary>
    public class MonthlyWagesVM
    {
        public string SectionCategory { get; set; }
        public List<MonthlyWagesDetail> Details { get; set; }
        /// <summary>
        /// GrandTotals reuses MonthlyWagesProject, so its Project string and per-row fields such as
        /// rates and Sav exist here too, whether or not they are filled.
        /// </summary>
        public MonthlyWagesProject GrandTotals { get; set; }
    }

    // Represents an employee row in the report.
    public class MonthlyWagesDetail
    {
        public string EmpName { get; set; }
        public string HiredDate { get; set; }
        public string ResignedDate { get; set; }
        public string Designation { get; set; }
        /// <summary>
        /// bankAccNo is the only camel-case property in the row, which matters when binding by
        /// name.
        /// </summary>
        public string bankAccNo { get; set; }
        public decimal? NetSalary { get; set; }
        public List<MonthlyWagesProject> Projects { get; set; }
        /// <summary>
        /// EmpTotal uses the same shape as each entry in Projects. NetSalary appears both on the
        /// detail and inside this total.
        /// </summary>
        public MonthlyWagesProject EmpTotal { get; set; }
    }

    // Represents the breakdown for a given project and the totals.
    public class MonthlyWagesProject
    {
        public string Project { get; set; }
        public decimal? New_Basic { get; set; }
        public decimal? New_DailyRate { get; set; }
        public decimal? Old_Basic { get; set; }
        public decimal? Old_DailyRate { get; set; }
        public decimal? OTC { get; set; }
        public decimal? OT15C_Amt { get; set; }
        public decimal? OT15C_Rate { get; set; }
        public decimal? OT15C_Hr { get; set; }
        public decimal? OT2_0C { get; set; }
        public decimal? OTL { get; set; }
        public decimal? OT15L_Amt { get; set; }
        public decimal? OT15L_Rate { get; set; }
        public decimal? OT15L_Hr { get; set; }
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

        /// <summary>
        /// Sav is the only string among the figures, so it is carried as text rather than summed
        /// like the decimals.
        /// </summary>
        public string Sav { get; set; }
        public decimal? Mandays { get; set; }
        public decimal? NetSalary { get; set; }
    }

}
