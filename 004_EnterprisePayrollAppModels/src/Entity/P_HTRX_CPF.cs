using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("P_HTRX_CPF", Schema = "PAY")]
    public class P_HTRX_CPF : BaseEntity
    {
        public int RECORD { get; set; }

        [ForeignKey("RECORD")]
        [InverseProperty("P_HTRX_CPFs")]
        public virtual P_HTRX_PROCESS RECORDNavigation { get; set; }
    }
}
