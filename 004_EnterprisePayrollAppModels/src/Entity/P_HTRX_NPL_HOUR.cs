using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("P_HTRX_NPL_HOUR", Schema = "PAY")]
    public class P_HTRX_NPL_HOUR : BaseEntity
    {
        public int RECORD { get; set; }
        public int PAY_ITEM { get; set; }

        [ForeignKey("RECORD")]
        [InverseProperty("P_HTRX_NPL_HOURs")]
        public virtual P_HTRX_PROCESS RECORDNavigation { get; set; }
        [ForeignKey("PAY_ITEM")]
        [InverseProperty("P_HTRX_NPL_HOURs")]
        public virtual PAY_ITEM PAY_ITEMNavigation { get; set; }
    }
}
