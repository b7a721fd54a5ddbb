/*
 * Pay setup for one contract in a period: its pay config, day and NPD formula ids, mid-month
 * options, an APPROVAL Guid, and the period's start, mid and end dates.
 */
using System.ComponentModel.DataAnnotations;

namespace Enterprise.PayrollApp.Models.UDFResultModal
{
    public class fnGetPayInfoByPeriod_RESULT
    {
        public int PERSONAL_ID { get; set; }
        public int CONTRACT_ID { get; set; }
        public int PAY_CONFIG { get; set; }
        public int DAY_FORMULA { get; set; }
        public int NPD_FORMULA { get; set; }
        /// <summary>
        /// Unlike fnEMPS_RESULT, the mid-month fields here are non-nullable, so the source columns
        /// must not be null when they are mapped.
        /// </summary>
        public bool MID_MONTH { get; set; }
        public decimal MID_RATIO { get; set; }
        public decimal MID_AMT { get; set; }
        public Guid APPROVAL { get; set; }
        public DateTime START_DATE { get; set; }
        public DateTime MID_DATE { get; set; }
        public DateTime END_DATE { get; set; }

    }
}
