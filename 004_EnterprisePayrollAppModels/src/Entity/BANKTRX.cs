/*
 * Maps a PAY.BANKTRX row that links a P_HTRX_PROCESS record to one EMPS_BANK and one COMPANY_BANK
 * account. It holds a transaction amount alongside its local and consolidated figures. The RECORD,
 * BANK_EE and BANK_ER int columns hold the keys, and the virtual properties below navigate to
 * those rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("BANKTRX", Schema = "PAY")]
    public class BANKTRX: BaseEntity
    {
        public int RECORD { get; set; }
        public int BANK_EE { get; set; }
        public int BANK_ER { get; set; }
        public int TRANSACT_CURRENCY { get; set; }
        [Required]
        [StringLength(10)]
        public string TRANSACT_EX_RATE { get; set; }
        /// <summary>
        /// decimal(18, 6) keeps six places after the point and twelve before it, for example
        /// 123456789012.123456.
        /// </summary>
        [Column(TypeName = "decimal(18, 6)")]
        public decimal TRANSACT_AMT { get; set; }
        [Column(TypeName = "decimal(18, 6)")]
        public decimal LOCAL_AMT { get; set; }
        [Column(TypeName = "decimal(18, 6)")]
        public decimal CONSOLIDATE_AMT { get; set; }

        [ForeignKey("BANK_EE")]
        [InverseProperty("BANKTRXes")]
        public virtual EMPS_BANK BANK_EENavigation { get; set; }
        [ForeignKey("BANK_ER")]
        [InverseProperty("BANKTRXes")]
        public virtual COMPANY_BANK BANK_ERNavigation { get; set; }
        [ForeignKey("RECORD")]
        [InverseProperty("BANKTRXes")]
        public virtual P_HTRX_PROCESS RECORDNavigation { get; set; }
    }
}
