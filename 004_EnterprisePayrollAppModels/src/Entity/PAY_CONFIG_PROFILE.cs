/*
 * Maps each PAY.PAY_CONFIG_PROFILE row to a coded, named pay setup of a TENANCY, linked by COM_ID,
 * and parents the pay group and configuration rows. Each collection is the inverse of a foreign
 * key declared on the child. EMPS_PAY and PAYGROUP use PAY_CONFIGNavigation, and PAYGROUP_DETAIL,
 * PAYGROUP_HD and PAYGROUP_OT use PAY_PROFILENavigation. Pay items and config values use
 * CONFIG_PROFILENavigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Enterprise.PayrollApp.Models.Entity {

    [Table("PAY_CONFIG_PROFILE", Schema = "PAY")]
    public partial class PAY_CONFIG_PROFILE :  BaseEntity
    {
       
        [Required]
        [StringLength(30)]
        public string CODE { get; set; } = null!;

        [Required]
        [StringLength(50)]
        public string NAME { get; set; } = null!;

        public Guid COM_ID { get; set; }

        /// <summary>
        /// Every collection starts as an empty HashSet, so children can be added to a new profile
        /// without a null check.
        /// </summary>
        [InverseProperty("PAY_CONFIGNavigation")]
        public virtual ICollection<EMPS_PAY> EMPS_PAYs { get; set; } = new HashSet<EMPS_PAY>();
                
        [InverseProperty("PAY_PROFILENavigation")]
        public virtual ICollection<PAYGROUP_DETAIL> PAYGROUP_DETAILs { get; set; } = new HashSet<PAYGROUP_DETAIL>();

        [InverseProperty("PAY_PROFILENavigation")]
        public virtual ICollection<PAYGROUP_HD> PAYGROUP_HDs { get; set; } = new HashSet<PAYGROUP_HD>();

        [InverseProperty("PAY_PROFILENavigation")]
        public virtual ICollection<PAYGROUP_OT> PAYGROUP_OTs { get; set; } = new HashSet<PAYGROUP_OT>();

        [InverseProperty("PAY_CONFIGNavigation")]
        public virtual ICollection<PAYGROUP> PAYGROUPs { get; set; } = new HashSet<PAYGROUP>();

        [InverseProperty("CONFIG_PROFILENavigation")]
        public virtual ICollection<PAY_CONFIG_PAY_ITEM> PAY_CONFIG_PAY_ITEMs { get; set; } = new HashSet<PAY_CONFIG_PAY_ITEM>();

        [InverseProperty("CONFIG_PROFILENavigation")]
        public virtual ICollection<PAY_CONFIG_VALUE> PAY_CONFIG_VALUEs { get; set; } = new HashSet<PAY_CONFIG_VALUE>();

        [ForeignKey("COM_ID")]
        [InverseProperty("PAY_CONFIG_PROFILEs")]
        public virtual TENANCY COM { get; set; } = null!;
    }
}
