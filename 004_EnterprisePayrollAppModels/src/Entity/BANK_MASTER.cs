/*
 * Maps a PAY.BANK_MASTER row, a bank code and branch owned by one TENANCY through COM_ID. It
 * exposes the detail rows, company accounts and EMPS_BANK rows that point back to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("BANK_MASTER", Schema ="PAY")]
    public class BANK_MASTER : BaseEntity
    {
        public BANK_MASTER()
        {
            // Filling the collections here lets a new instance take children before any load,
            // without null checks.
            BANK_MASTER_DETAILs = new HashSet<BANK_MASTER_DETAIL>();
            COMPANY_BANKs = new HashSet<COMPANY_BANK>();
            EMPS_BANKs = new HashSet<EMPS_BANK>();
        }

        /// <summary>
        /// Neither CODE nor BRANCH carries [Required], so either may be null.
        /// </summary>
        [StringLength(10)]
        public string CODE { get; set; }        
        [StringLength(5)]
        public string BRANCH { get; set; }
        public Guid COM_ID { get; set; }

        [ForeignKey("COM_ID")]
        [InverseProperty("BANK_MASTERs")]
        public virtual TENANCY COM { get; set; }
        [InverseProperty("BANK_MASTERNavigation")]
        public virtual ICollection<BANK_MASTER_DETAIL> BANK_MASTER_DETAILs { get; set; }
        [InverseProperty("BANKNavigation")]
        public virtual ICollection<COMPANY_BANK> COMPANY_BANKs { get; set; }
        [InverseProperty("BANKNavigation")]
        public virtual ICollection<EMPS_BANK> EMPS_BANKs { get; set; }
    }
}
