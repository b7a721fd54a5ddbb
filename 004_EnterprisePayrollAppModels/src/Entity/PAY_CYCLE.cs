/*
 * Maps each PAY.PAY_CYCLE row to a described cycle owned by a TENANCY through COM_ID, with an
 * optional USER_GROUP. Its events come through the PAY_CYCLE_EVENT join rows, and P_HTRX_PROCESS
 * rows point to it through CYCLENavigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {

    [Table("PAY_CYCLE", Schema = "PAY")]
    public partial class PAY_CYCLE : BaseEntity
    {

        [Required]
        [StringLength(50)]
        public string DESCRIPTION { get; set; } = null!;

        public Guid COM_ID { get; set; }

        public int? USER_GROUP { get; set; }

        [ForeignKey("COM_ID")]
        [InverseProperty("PAY_CYCLEs")]
        public virtual TENANCY COM { get; set; } = null!;

        /// <summary>
        /// The join rows name this cycle as their PAY_RUN.
        /// </summary>
        [InverseProperty("PAY_RUN")]
        public virtual ICollection<PAY_CYCLE_EVENT> PAY_CYCLE_EVENTs { get; set; } = new HashSet<PAY_CYCLE_EVENT>();

        [InverseProperty("CYCLENavigation")]
        public virtual ICollection<P_HTRX_PROCESS> P_HTRX_PROCESSes { get; set; } = new HashSet<P_HTRX_PROCESS>();
    }
}
