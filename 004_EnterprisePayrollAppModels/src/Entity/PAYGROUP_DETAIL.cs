/*
 * Maps each PAY.PAYGROUP_DETAIL row to one dated span of a pay profile, given by PERIOD, WEEK and
 * start, mid and end dates. It is indexed on PAY_PROFILE, so a profile's spans are fetched through
 * PAYGROUP_DETAILs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity {
    [Table("PAYGROUP_DETAIL", Schema = "PAY")]
    [Index("PAY_PROFILE", Name = "IX_PayGroupDetailPaygroupId")]
    public partial class PAYGROUP_DETAIL : BaseEntity
    {


        public int PAY_PROFILE { get; set; }

        [Required]
        [StringLength(6)]
        public string PERIOD { get; set; } = null!;

        public byte WEEK { get; set; }

        /// <summary>
        /// The date column type stores only the date part of each value.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime START_DATE { get; set; }

        [Column(TypeName = "date")]
        public DateTime MID_DATE { get; set; }

        [Column(TypeName = "date")]
        public DateTime END_DATE { get; set; }


        [ForeignKey("PAY_PROFILE")]
        [InverseProperty("PAYGROUP_DETAILs")]
        public virtual PAY_CONFIG_PROFILE PAY_PROFILENavigation { get; set; } = null!;

    }
}
