/*
 * Maps a PAY.COMPANY_CONTACT_PERSON row: a named contact of one COMPANY, with position, email and
 * phone details, valid from EFFECTIVE_DATE.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMPANY_CONTACT_PERSON", Schema = "PAY")]
    public class COMPANY_CONTACT_PERSON: BaseEntity
    {
        public int COMPANY { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }
        /// <summary>
        /// Nullable here, unlike in COMPANY_ADDRESS, so a contact can stay open-ended; the date
        /// column keeps no time of day.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? END_DATE { get; set; }
        /// <summary>
        /// NAME is the only required field.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string NAME { get; set; }        
        [StringLength(50)]
        public string POSITION { get; set; }
        [StringLength(50)]
        public string EMAIL { get; set; }
        [StringLength(20)]
        public string PHONE_NO { get; set; }
        [StringLength(20)]
        public string FAX_NO { get; set; }
        public Guid? APPROVAL { get; set; }

        [ForeignKey("COMPANY")]
        [InverseProperty("COMPANY_CONTACT_People")]
        public virtual COMPANY COMPANYNavigation { get; set; }
    }
}
