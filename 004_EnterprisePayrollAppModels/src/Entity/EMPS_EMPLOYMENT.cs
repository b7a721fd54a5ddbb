using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("EMPS_EMPLOYMENT", Schema = "EMPS")]
    public class EMPS_EMPLOYMENT : BaseEntity
    {
        public int? COST_CENTRE { get; set; }
        public int? WORK_GROUP { get; set; }

        [ForeignKey("COST_CENTRE")]
        [InverseProperty("EMPS_EMPLOYMENTs")]
        public virtual COST_CENTRE COST_CENTRENavigation { get; set; }
        [ForeignKey("WORK_GROUP")]
        [InverseProperty("EMPS_EMPLOYMENTs")]
        public virtual EMPS_WORK_GROUP WORK_GROUPNavigation { get; set; }
    }
}
