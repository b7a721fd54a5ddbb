/*
 * Maps each PAY.PAYGROUP_OT row to a dated span of a pay profile, reached from PAY_CONFIG_PROFILE
 * through PAYGROUP_OTs. It has the same PERIOD, WEEK and start, mid and end date columns as
 * PAYGROUP_DETAIL, but declares no index on PAY_PROFILE.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity {
    [Table("PAYGROUP_OT", Schema = "PAY")]
    public partial class PAYGROUP_OT : BaseEntity
    {


        public int PAY_PROFILE { get; set; }

        [Required]
        [StringLength(6)]
        public string PERIOD { get; set; } = null!;

        public byte WEEK { get; set; }

        [Column(TypeName = "date")]
        public DateTime START_DATE { get; set; }

        [Column(TypeName = "date")]
        public DateTime MID_DATE { get; set; }

        [Column(TypeName = "date")]
        public DateTime END_DATE { get; set; }

        [ForeignKey("PAY_PROFILE")]
        [InverseProperty("PAYGROUP_OTs")]
        public virtual PAY_CONFIG_PROFILE PAY_PROFILENavigation { get; set; } = null!;
    }
}
