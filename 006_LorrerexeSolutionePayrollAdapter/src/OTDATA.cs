/*
 * Carries one OTDATA row per employee, period and cycle: a START_DATE/END_DATE range, optional
 * TIMEIN/TIMEOUT times, ten FIXn_FREQ columns and summary totals. Most of these are nullable, so a
 * row can leave values unset.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class OTDATA
    {
        public int ID { get; set; }
        public string EMP_NO { get; set; }
        public string EMP_NAME { get; set; }
        public string PERIOD { get; set; }
        public string CYCLE { get; set; }
        public Nullable<DateTime> START_DATE { get; set; }
        public Nullable<DateTime> END_DATE { get; set; }
        public Nullable<TimeSpan> TIMEIN { get; set; }
        public Nullable<TimeSpan> TIMEOUT { get; set; }
        public string DEPT { get; set; }
        public string SECTION { get; set; }
        public decimal FIX1_FREQ { get; set; }
        /// <summary>
        /// Only FIX1_FREQ is a plain decimal, defaulting to 0; FIX2_FREQ to FIX10_FREQ are
        /// nullable. C# lifted addition yields null if any operand is null, so 2 + null gives null
        /// unless each term is coalesced, for example with ?? 0.
        /// </summary>
        public Nullable<decimal> FIX2_FREQ { get; set; }
        public Nullable<decimal> FIX3_FREQ { get; set; }
        public Nullable<decimal> FIX4_FREQ { get; set; }
        public Nullable<decimal> FIX5_FREQ { get; set; }
        public Nullable<decimal> FIX6_FREQ { get; set; }
        public Nullable<decimal> FIX7_FREQ { get; set; }
        public Nullable<decimal> FIX8_FREQ { get; set; }
        public Nullable<decimal> FIX9_FREQ { get; set; }
        public Nullable<decimal> FIX10_FREQ { get; set; }
        public string REMARK { get; set; }
        public string BATCHNO { get; set; }
        public Nullable<decimal> TOTAL_FREQ { get; set; }
        public Nullable<decimal> TOTAL_RATE { get; set; }
        public string OT_RATE_ALL { get; set; }
        public string OT_FREQ_ALL { get; set; }
    }
}
