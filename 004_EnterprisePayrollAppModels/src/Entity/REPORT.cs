/*
 * Maps a row of PAY.REPORT, holding a file's name, content type and optional FILE_GUID. TYPE links
 * it to one REPORT_TYPE, whose REPORTs collection lists it back.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("REPORT", Schema = "PAY")]
    public class REPORT : BaseEntity
    {
        [Required]
        [StringLength(10)]
        public string FILE_NAME { get; set; }

        public int TYPE { get; set; }
        public Guid? FILE_GUID { get; set; }

        [Required]
        [StringLength(30)]
        public string CONTENT_TYPE { get; set; }
        public Guid COM_ID { get; set; }

        [ForeignKey("TYPE")]
        [InverseProperty("REPORTs")]
        public virtual REPORT_TYPE TYPENavigation { get; set; } = null!;
    }
}
