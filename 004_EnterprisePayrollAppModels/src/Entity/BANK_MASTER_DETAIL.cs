/*
 * Maps a PAY.BANK_MASTER_DETAIL row holding a bank's name, codes, address and contact fields as of
 * EFFECTIVE_DATE. Several such rows can share one BANK_MASTER key, reached through
 * BANK_MASTERNavigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("BANK_MASTER_DETAIL", Schema = "PAY")]
    public class BANK_MASTER_DETAIL : BaseEntity
    {
        public int BANK_MASTER { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }
        [StringLength(20)]
        public string BIC { get; set; }
        [StringLength(20)]
        public string IBG_BANK_CODE { get; set; }       
        /// <summary>
        /// NAME is the only required text field; every other string may be null, capped at the
        /// length shown.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string NAME { get; set; }
        [StringLength(50)]
        public string ADDRESS1 { get; set; }
        [StringLength(50)]
        public string ADDRESS2 { get; set; }
        [StringLength(50)]
        public string ADDRESS3 { get; set; }
        [StringLength(10)]
        public string POSTAL { get; set; }
        /// <summary>
        /// A nullable byte code, unlike the text COUNTRY of COMPANY_ADDRESS.
        /// </summary>
        public byte? COUNTRY { get; set; }
        [StringLength(100)]
        public string OFFICER { get; set; }
        [StringLength(50)]
        public string EMAIL { get; set; }
        [StringLength(20)]
        public string TEL { get; set; }
        [StringLength(20)]
        public string FAX { get; set; }

        [ForeignKey("BANK_MASTER")]
        [InverseProperty("BANK_MASTER_DETAILs")]
        public virtual BANK_MASTER BANK_MASTERNavigation { get; set; }
    }
}
