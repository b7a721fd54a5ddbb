/*
 * One job-transaction record for an employee on a section, category, project and job grade. It
 * holds new and old basic and daily rates, C and L overtime amounts with their 1.5 rate, hours and
 * 2.0 amounts, RdAmt, PhAmt, allowances, Gross, deductions and Tpt. Every amount is a nullable
 * decimal, so a missing figure stays null instead of becoming zero.
 */
namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class JobTranVM
    {
        public string EmpNo { get; set; }
        public string Section { get; set; }
        public string Category { get; set; }
        public string ProjectNo { get; set; } 
        public string JobGradeCode { get; set; }
        public decimal? New_Basic { get; set; }
        public decimal? New_DailyRate { get; set; }
        public decimal? Old_Basic { get; set; }
        public decimal? Old_DailyRate { get; set; }
        public decimal? Otc_Amt { get; set; }
        public decimal? Otc15_Amt { get; set; }
        public decimal? Otc15_Rate { get; set; }
        public decimal? Otc15_Hr { get; set; }
        public decimal? Otc20_Amt { get; set; }
        public decimal? Otl_Amt { get; set; }
        public decimal? Otl15_Amt { get; set; }
        public decimal? Otl15_Rate { get; set; }
        public decimal? Otl15_Hr { get; set; }
        public decimal? Otl20_Amt { get; set; }
        public decimal? RdAmt { get; set; }
        public decimal? PhAmt { get; set; }
        public decimal? Group_All { get; set; }
        public decimal? Incentive { get; set; }
        public decimal? Oth1 { get; set; }
        public decimal? Oth2 { get; set; }
        public decimal? M_All { get; set; }
        public decimal? Gross { get; set; }
        public decimal? DDT_OTH { get; set; }
        public decimal? DDT_ADV { get; set; }
        public decimal? Tpt { get; set; }

        /// <summary>
        /// IsGeneralWorker is a non-nullable bool and defaults to false. Note that mandays is the
        /// only property in camel case, which matters when matching by name.
        /// </summary>
        public bool IsGeneralWorker { get; set; }
        public decimal? mandays { get; set; }
    }
}
