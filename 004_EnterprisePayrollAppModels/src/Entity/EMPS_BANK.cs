using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("EMPS_BANK", Schema = "EMPS")]
    public class EMPS_BANK : BaseEntity
    {
        public int PERSONAL_ID { get; set; }
        public int BANK { get; set; }

        [ForeignKey("PERSONAL_ID")]
        [InverseProperty("EMPS_BANKs")]
        public virtual EMPS_PERSONAL PERSONAL { get; set; }
        [ForeignKey("BANK")]
        [InverseProperty("EMPS_BANKs")]
        public virtual BANK_MASTER BANKNavigation { get; set; }
        [InverseProperty("BANK_EENavigation")]
        public virtual ICollection<BANKTRX> BANKTRXes { get; set; } = new HashSet<BANKTRX>();
    }
}
