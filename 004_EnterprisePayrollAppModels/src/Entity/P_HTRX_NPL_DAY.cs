using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("P_HTRX_NPL_DAY", Schema = "PAY")]
    public class P_HTRX_NPL_DAY : BaseEntity
    {
        public int RECORD { get; set; }
        public int PAY_ITEM { get; set; }

        [ForeignKey("RECORD")]
        [InverseProperty("P_HTRX_NPL_DAYs")]
        public virtual P_HTRX_PROCESS RECORDNavigation { get; set; }
        [ForeignKey("PAY_ITEM")]
        [InverseProperty("P_HTRX_NPL_DAYs")]
        public virtual PAY_ITEM PAY_ITEMNavigation { get; set; }
    }
}
