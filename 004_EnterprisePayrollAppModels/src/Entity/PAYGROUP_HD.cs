/*
 * Maps each PAY.PAYGROUP_HD row to a yearly working-time setup of a pay profile, indexed on
 * PAY_PROFILE. The setup holds a YEAR, its start and end dates, and the days per year and hours
 * per week and day.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity {
    [Table("PAYGROUP_HD", Schema = "PAY")]
    [Index("PAY_PROFILE", Name = "IX_PayGroupHDPaygroupId")]
    public partial class PAYGROUP_HD : BaseEntity
    {


        public int PAY_PROFILE { get; set; }

        [Required]
        [StringLength(4)]
        public string YEAR { get; set; } = null!;

        [Column(TypeName = "date")]
        public DateTime START_DATE { get; set; }

        [Column(TypeName = "date")]
        public DateTime END_DATE { get; set; }

        /// <summary>
        /// The precisions differ: decimal(8, 4) allows up to 9999.9999 days, decimal(7, 4) up to
        /// 999.9999 hours a week, and decimal(6, 4) only up to 99.9999 hours a day.
        /// </summary>
        [Column(TypeName = "decimal(8, 4)")]
        public decimal DAYS_WORKED_PER_YEAR { get; set; }

        [Column(TypeName = "decimal(7, 4)")]
        public decimal HOURS_WORKED_PER_WEEK { get; set; }

        [Column(TypeName = "decimal(6, 4)")]
        public decimal HOURS_WORK_PER_DAY { get; set; }


        [ForeignKey("PAY_PROFILE")]
        [InverseProperty("PAYGROUP_HDs")]
        public virtual PAY_CONFIG_PROFILE PAY_PROFILENavigation { get; set; } = null!;
    }
}
