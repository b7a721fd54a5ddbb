using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("EMPS_CBM_PAY_ITEM", Schema = "EMPS")]
    public class EMPS_CBM_PAY_ITEM : BaseEntity
    {
        public int PAY_ITEM { get; set; }

        [ForeignKey("PAY_ITEM")]
        [InverseProperty("EMPS_CBM_PAY_ITEMs")]
        public virtual PAY_ITEM PAY_ITEMNavigation { get; set; }
    }
}
