/*
 * Maps each PAY.PAY_CONFIG_PAY_ITEM row to a pay item of a PAY_CONFIG_PROFILE, joined by
 * CONFIG_PROFILE, with an optional FACTOR and an optional formula code through VAID. Each item can
 * have one PAY_CONFIG_OT_SGP, one PAY_CONFIG_RD_SGP and one PAY_CONFIG_SHIFT_SGP row, each keyed
 * by the item's own id. It also gathers the P_HTRX_OT, P_HTRX_RD and P_HTRX_SHIFT rows that point
 * to it through PAY_ITEMNavigation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {
    [Table("PAY_CONFIG_PAY_ITEM", Schema = "PAY")]
    public partial class PAY_CONFIG_PAY_ITEM : BaseEntity
    {

        [StringLength(25)]
        public string? CODE { get; set; }

        [StringLength(100)]
        public string? DESCRIPTION { get; set; }

        public int CONFIG_PROFILE { get; set; }

        /// <summary>
        /// decimal(8, 4) keeps four decimals with up to four whole digits, for example 1.5000, and
        /// at most 9999.9999.
        /// </summary>
        [Column(TypeName = "decimal(8, 4)")]
        public decimal? FACTOR { get; set; }

        [StringLength(1)]
        public string? STATUS { get; set; }

        [StringLength(1)]
        public string? UNIT { get; set; }

        /// <summary>
        /// Being nullable makes VA optional; when a value is set, it must match a FORMULA_CODE key.
        /// </summary>
        public int? VAID { get; set; }

        [InverseProperty("CONFIG_PAY_ITEMNavigation")]
        public virtual PAY_CONFIG_OT_SGP PAY_CONFIG_OT_SGP { get; set; }

        [InverseProperty("CONFIG_PAY_ITEMNavigation")]
        public virtual PAY_CONFIG_RD_SGP PAY_CONFIG_RD_SGP { get; set; }

        [InverseProperty("CONFIG_PAY_ITEMNavigation")]
        public virtual PAY_CONFIG_SHIFT_SGP PAY_CONFIG_SHIFT_SGP { get; set; }

        [InverseProperty("PAY_ITEMNavigation")]
        public virtual ICollection<P_HTRX_OT> P_HTRX_OTs { get; set; } = new HashSet<P_HTRX_OT>();

        [InverseProperty("PAY_ITEMNavigation")]
        public virtual ICollection<P_HTRX_RD> P_HTRX_RDs { get; set; } = new HashSet<P_HTRX_RD>();

        [InverseProperty("PAY_ITEMNavigation")]
        public virtual ICollection<P_HTRX_SHIFT> P_HTRX_SHIFTs { get; set; } = new HashSet<P_HTRX_SHIFT>();

        [ForeignKey("CONFIG_PROFILE")]
        [InverseProperty("PAY_CONFIG_PAY_ITEMs")]
        public virtual PAY_CONFIG_PROFILE CONFIG_PROFILENavigation { get; set; } = null!;

        [ForeignKey("VAID")]
        [InverseProperty("PAY_CONFIG_PAY_ITEMs")]
        public virtual FORMULA_CODE? VA { get; set; }
    }
}
