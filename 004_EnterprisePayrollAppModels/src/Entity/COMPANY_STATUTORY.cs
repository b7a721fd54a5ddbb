/*
 * Maps a PAY.COMPANY_STATUTORY row: one required text VALUE of an int TYPE for a COMPANY, taking
 * effect at EFFECTIVE_DATE, with an optional APPROVAL.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMPANY_STATUTORY", Schema = "PAY")]
    public class COMPANY_STATUTORY: BaseEntity
    {
        public int COMPANY { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }
        public int TYPE { get; set; }    
        [Required]
        [StringLength(100)]
        public string VALUE { get; set; }
        public Guid? APPROVAL { get; set; }

        [ForeignKey("COMPANY")]
        [InverseProperty("COMPANY_STATUTORies")]
        public virtual COMPANY COMPANYNavigation { get; set; }
    }
}
