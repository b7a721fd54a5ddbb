/*
 * One flat payroll costing row per employee and project, with occupation code and job grade. It
 * carries wages, CpfEr, Sdf_Fwl, man-days in both raw and computed form, OT10, OT15, OT20 with
 * hour and amount totals, RD, PH, Tpt, Incentive, other totals, M_All and gross wage, all as
 * nullable decimals.
 */
namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class PayrollCostingVM
    {
        public string EmpNo { get; set; }
        public string EmpName { get; set; }
        public string OccuCode { get; set; }
        public string ProjCode { get; set; }
        public string JobGrade { get; set; }
        public decimal? NewWages { get; set; }
        public decimal? CpfEr { get; set; }
        public decimal? Sdf_Fwl { get; set; }
        public decimal? ManDay { get; set; }
        /// <summary>
        /// ManDay and ComputedManDay are separate fields, so the stored and computed man-day
        /// figures can both be shown side by side.
        /// </summary>
        public decimal? ComputedManDay { get; set; }
        public decimal? OT10 { get; set; }
        public decimal? OT15 { get; set; }
        public decimal? OT20 { get; set; }
        public decimal? TotalOTHr { get; set; }
        public decimal? TotalOTAmt { get; set; }
        public decimal? RD { get; set; }
        public decimal? PH { get; set; }
        public decimal? Tpt { get; set; }
        public decimal? Incentive { get; set; }
        public decimal? TotalOthers { get; set; }
        public decimal? M_All { get; set; }
        public decimal? GrossWage { get; set; }
    }
}
