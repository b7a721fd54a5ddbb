using System;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{
    /// <summary>
    /// Job sheet transaction model which will use in Payroll, Wages, Jobsheet form 
    /// </summary>
    public class JobsheetTran : BaseEntity
    {
        /// <summary>
        /// Employee No
        /// </summary>
        public string EMP_NO { get; set; }

        /// <summary>
        /// Transaction Date
        /// </summary>
        public DateTime? DATE { get; set; }

        /// <summary>
        /// Day Code
        /// </summary>
        public string WDAY { get; set; }

        /// <summary>
        /// Project Number
        /// </summary>
        public string PROJECT_NO { get; set; }

        /// <summary>
        ///  Job Grade Code 
        /// </summary>
        public string JOB_GRADE_CODE { get; set; } //Matched at Column "JOB_GRADE" from Employee Table

        /// <summary>
        /// Normal Hours
        /// </summary>
        public decimal? _DAY { get; set; }

        /// <summary>
        /// Without Overtime Hours
        /// </summary>
        public decimal? NM_HRS { get; set; }

        /// <summary>
        /// Overtime 1
        /// </summary>
        public decimal? _OT1 { get; set; }

        /// <summary>
        /// Overtime 2
        /// </summary>
        public decimal? _OT2 { get; set; }

        /// <summary>
        /// Overtime 3
        /// </summary>
        public decimal? _OT3 { get; set; }

        /// <summary>
        /// Work On Rest Day
        /// </summary>
        public decimal? _DR1 { get; set; }

        /// <summary>
        /// Original Work On Rest Day
        /// </summary>
        public decimal? _DR1_ORI { get; set; }

        /// <summary>
        /// Work In Public Off Day
        /// </summary>
        public decimal? _PH1 { get; set; }

        /// <summary>
        /// Allowance 2
        /// </summary>
        public decimal? _ALW2 { get; set; }

        /// <summary>
        /// Allowance 1 - Normalday rate for Cuti (Malaysia)
        /// </summary>
        public decimal? _ALW1 { get; set; }

        /// <summary>
        /// Material BF qty for Cuti (Malaysia)
        /// </summary>
        public string _TXT1 { get; set; }

        /// <summary>
        /// Material BF qty with click
        /// </summary>
        public string _TXT2 { get; set; }

        /// <summary>
        /// Allowance 1
        /// </summary>
        public decimal? _AMT1 { get; set; }

        /// <summary>
        /// Allowance 2 amount. Nullable like the other amounts, so a missing value stays null
        /// rather than reading as zero; callers must treat null explicitly when summing.
        /// </summary>
        public decimal? _AMT2 { get; set; }

        /// <summary>
        /// Remark
        /// </summary>
        public string REMARK { get; set; }


    }
}
