/*
 * Keyless read of dbo.VIEW_LEAVE_TRX: leave per contract, date and code, in days and hours.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]
    [Table("VIEW_LEAVE_TRX", Schema = "dbo")]
    public class VIEW_LEAVE_TRX
    {
        public int ID { get; set; }

        public int CONTRACT_ID { get; set; }

        public int LEAVE_CODE { get; set; }

        public DateTime DATE { get; set; }

        /// <summary>
        /// PERIOD is an int here but a six-character string in P_HTRX_PROCESS, so joining the two
        /// needs a conversion.
        /// </summary>
        public int PERIOD { get; set; }

        public decimal DAYS { get; set; }

        public decimal HOURS { get; set; }

        public int CYCLE { get; set; }

        public int APPROVAL { get; set; }
    }
}
