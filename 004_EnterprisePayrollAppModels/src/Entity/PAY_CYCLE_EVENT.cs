/*
 * Maps each PAY.PAY_CYCLE_EVENT row to a link between one PAY_CYCLE, held in PAY_RUN_ID, and one
 * PAY_EVENT, held in EVENT_ID. Together these rows form a many-to-many relation between cycles and
 * events.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Enterprise.PayrollApp.Models.Entity {

    [Table("PAY_CYCLE_EVENT", Schema = "PAY")]
    public partial class PAY_CYCLE_EVENT {
        [Key]
        public int PAY_RUN_ID { get; set; }

        [Key]
        public int EVENT_ID { get; set; }

        [ForeignKey("EVENT_ID")]
        [InverseProperty("PAY_CYCLE_EVENTs")]
        public virtual PAY_EVENT EVENT { get; set; } = null!;

        [ForeignKey("PAY_RUN_ID")]
        [InverseProperty("PAY_CYCLE_EVENTs")]
        public virtual PAY_CYCLE PAY_RUN { get; set; } = null!;
    }
}
