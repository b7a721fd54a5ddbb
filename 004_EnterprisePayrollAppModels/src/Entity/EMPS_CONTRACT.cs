using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("EMPS_CONTRACT", Schema = "EMPS")]
    public class EMPS_CONTRACT : BaseEntity
    {
        public int PERSONAL_ID { get; set; }
        public int COMPANY { get; set; }

        [ForeignKey("PERSONAL_ID")]
        [InverseProperty("EMPS_CONTRACTs")]
        public virtual EMPS_PERSONAL PERSONAL { get; set; }
        [ForeignKey("COMPANY")]
        [InverseProperty("EMPS_CONTRACTs")]
        public virtual COMPANY COMPANYNavigation { get; set; }
        [InverseProperty("CONTRACT")]
        public virtual ICollection<EMPS_PAY> EMPS_PAYs { get; set; } = new HashSet<EMPS_PAY>();
        [InverseProperty("CONTRACT")]
        public virtual ICollection<EMPS_RESIGNATION> EMPS_RESIGNATIONs { get; set; } = new HashSet<EMPS_RESIGNATION>();
        [InverseProperty("CONTRACT")]
        public virtual ICollection<EMPS_SCHEME> EMPS_SCHEMEs { get; set; } = new HashSet<EMPS_SCHEME>();
    }
}
