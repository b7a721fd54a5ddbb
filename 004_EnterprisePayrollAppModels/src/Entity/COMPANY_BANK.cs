/*
 * Maps a PAY.COMPANY_BANK row: a COMPANY's account at a BANK_MASTER, joined through the COMPANY
 * and BANK int keys. It is also the parent of the BANKTRX rows that name it in their BANK_ER
 * column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMPANY_BANK", Schema = "PAY")]
    public class COMPANY_BANK: BaseEntity
    {
        public COMPANY_BANK()
        {
            // Starts empty so transactions can be attached before anything is loaded.
            BANKTRXes = new HashSet<BANKTRX>();
        }

        public int COMPANY { get; set; }
        public byte TYPE { get; set; }
        public byte CURRENCY { get; set; }
        public int BANK { get; set; }
        [Required]
        [StringLength(30)]
        public string ACCOUNT_NO { get; set; }       
        /// <summary>
        /// A required single-character flag, not a bool like the IS_ACTIVE columns elsewhere.
        /// </summary>
        [Required]
        [StringLength(1)]
        public string ACTIVE { get; set; }
        [StringLength(100)]
        public string REFERENCE { get; set; }
        [StringLength(100)]
        public string PARTICULAR { get; set; }
        public Guid? APPROVAL { get; set; }

        [ForeignKey("BANK")]
        [InverseProperty("COMPANY_BANKs")]
        public virtual BANK_MASTER BANKNavigation { get; set; }
        [ForeignKey("COMPANY")]
        [InverseProperty("COMPANY_BANKs")]
        public virtual COMPANY COMPANYNavigation { get; set; }
        [InverseProperty("BANK_ERNavigation")]
        public virtual ICollection<BANKTRX> BANKTRXes { get; set; }
    }
}
