/*
 * Maps a row of PAY.REPORT_TYPE and collects the REPORT rows that name it through TYPE.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("REPORT_TYPE", Schema = "PAY")]
    public class REPORT_TYPE : BaseEntity
    {
        [Required]
        [StringLength(10)]
        public string REPORT_NAME { get; set; }
        /// <summary>
        /// Both foreign keys are nullable, so a type may belong to no COMPANY and no TENANCY; the
        /// matching navigations are then null.
        /// </summary>
        public Guid? CUSTOMIZED { get; set; }
        public int? COMPANY { get; set; }
        [ForeignKey("COMPANY")]
        [InverseProperty("REPORT_TYPEs")]
        public virtual COMPANY? COMPANYNavigation { get; set; }
        [ForeignKey("CUSTOMIZED")]
        [InverseProperty("REPORT_TYPEs")]
        public virtual TENANCY? CUSTOMIZEDNavigation { get; set; }
        [InverseProperty("TYPENavigation")]
        public virtual ICollection<REPORT> REPORTs { get; set; }

        /// <summary>
        /// Starts REPORTs empty so new reports can be added before saving.
        /// </summary>
        public REPORT_TYPE()
        {
            REPORTs = new HashSet<REPORT>();
        }
    }
}
