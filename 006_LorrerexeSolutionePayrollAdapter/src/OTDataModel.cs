/*
 * Describes a stored row with one nullable DATE, twelve OT decimal columns, ten indexed FIX
 * code/rate/frequency triples, audit fields and several summary strings. Unlike OTDATA, every
 * FIXn_FREQ here is a non-nullable decimal, so copying a null OTDATA value into it needs a
 * fallback such as ?? 0. The section column here is named SECT, not SECTION.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class OTDataModel
    {
        public int ID { get; set; }
        public string EMP_NO { get; set; }
        public string EMP_NAME { get; set; }
        public string PERIOD { get; set; }
        public string CYCLE { get; set; }
        public Nullable<System.DateTime> DATE { get; set; }
        public string DEPT { get; set; }
        public string SECT { get; set; }
        /// <summary>
        /// The twelve OT columns cover each combination of OT10/OT15/OT20, O/A and C/L as the names
        /// stand, 3 × 2 × 2 = 12. All of them are non-nullable and start at 0.
        /// </summary>
        public decimal OT10_O_C { get; set; }
        public decimal OT10_O_L { get; set; }
        public decimal OT15_O_C { get; set; }
        public decimal OT15_O_L { get; set; }
        public decimal OT20_O_C { get; set; }
        public decimal OT20_O_L { get; set; }
        public decimal OT10_A_C { get; set; }
        public decimal OT10_A_L { get; set; }
        public decimal OT15_A_C { get; set; }
        public decimal OT15_A_L { get; set; }
        public decimal OT20_A_C { get; set; }
        public decimal OT20_A_L { get; set; }
        /// <summary>
        /// FIXn_CODE, FIXn_RATE and FIXn_FREQ share the index n from 1 to 10, so the three lists
        /// stay aligned only if a change to one slot is made at the same index in all three.
        /// </summary>
        public string FIX1_CODE { get; set; }
        public string FIX2_CODE { get; set; }
        public string FIX3_CODE { get; set; }
        public string FIX4_CODE { get; set; }
        public string FIX5_CODE { get; set; }
        public string FIX6_CODE { get; set; }
        public string FIX7_CODE { get; set; }
        public string FIX8_CODE { get; set; }
        public string FIX9_CODE { get; set; }
        public string FIX10_CODE { get; set; }
        public decimal FIX1_RATE { get; set; }
        public decimal FIX2_RATE { get; set; }
        public decimal FIX3_RATE { get; set; }
        public decimal FIX4_RATE { get; set; }
        public decimal FIX5_RATE { get; set; }
        public decimal FIX6_RATE { get; set; }
        public decimal FIX7_RATE { get; set; }
        public decimal FIX8_RATE { get; set; }
        public decimal FIX9_RATE { get; set; }
        public decimal FIX10_RATE { get; set; }
        public decimal FIX1_FREQ { get; set; }
        public decimal FIX2_FREQ { get; set; }
        public decimal FIX3_FREQ { get; set; }
        public decimal FIX4_FREQ { get; set; }
        public decimal FIX5_FREQ { get; set; }
        public decimal FIX6_FREQ { get; set; }
        public decimal FIX7_FREQ { get; set; }
        public decimal FIX8_FREQ { get; set; }
        public decimal FIX9_FREQ { get; set; }
        public decimal FIX10_FREQ { get; set; }
        public decimal NORAMT { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedDate and ModifiedDate are non-nullable, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public System.DateTime ModifiedDate { get; set; }
        public string REMARK { get; set; }
        /// <summary>
        /// TOTAL_FREQ and TOTAL_RATE stay nullable even though the per-slot columns are not, so
        /// code reading them has to handle null.
        /// </summary>
        public Nullable<decimal> TOTAL_FREQ { get; set; }
        public Nullable<decimal> TOTAL_RATE { get; set; }
        public string OT_RATE_ALL { get; set; }
        public string OT_FREQ_ALL { get; set; }
        public string OT_FIX_FREQ_ALL { get; set; }
        public string OT_FIX_RATE_ALL { get; set; }
    }
}
