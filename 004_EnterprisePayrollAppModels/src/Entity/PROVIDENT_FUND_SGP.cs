using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("PROVIDENT_FUND_SGP", Schema = "PAY")]
    public class PROVIDENT_FUND_SGP : BaseEntity
    {
        public int PROVIDENT_FUND { get; set; }

        [ForeignKey("PROVIDENT_FUND")]
        [InverseProperty("PROVIDENT_FUND_SGPs")]
        public virtual PROVIDENT_FUND PROVIDENT_FUNDNavigation { get; set; }
    }
}
