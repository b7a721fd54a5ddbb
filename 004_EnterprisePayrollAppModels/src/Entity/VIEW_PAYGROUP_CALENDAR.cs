/*
 * Keyless, read-only calendar for a pay profile, giving its code, name, year, date range and
 * working-time figures for each tenancy.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]
    public  class VIEW_PAYGROUP_CALENDAR
    {
        public int PAY_PROFILE { get; set; }

        [Required]
        [StringLength(30)]
        public string CODE { get; set; }

        [Required]
        [StringLength(50)]
        public string NAME { get; set; }

        [Required]
        [StringLength(4)]
        public string YEAR { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime START_DATE { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime END_DATE { get; set; }

        /// <summary>
        /// The precisions bound each figure: decimal(8, 4) allows up to 9999.9999 days a year,
        /// decimal(7, 4) up to 999.9999 hours a week, and decimal(6, 4) up to 99.9999 hours a day,
        /// so values such as 260, 40 and 8 all fit.
        /// </summary>
        [Column(TypeName = "decimal(8, 4)")]
        public decimal DAYS_WORKED_PER_YEAR { get; set; }

        [Column(TypeName = "decimal(7, 4)")]
        public decimal HOURS_WORKED_PER_WEEK { get; set; }

        [Column(TypeName = "decimal(6, 4)")]
        public decimal HOURS_WORK_PER_DAY { get; set; }
        public Guid COM_ID { get; set; }

    }
}
