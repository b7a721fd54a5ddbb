/*
 * Maps each PAY.PAY_EVENT row to a coded, described event with a numeric FREQ. Events attach to
 * cycles through the PAY_CYCLE_EVENT rows listed in PAY_CYCLE_EVENTs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{

    [Table("PAY_EVENT", Schema = "PAY")]
    public partial class PAY_EVENT : BaseEntity {
    [Required]
    [StringLength(12)]
    public string EVENT_CODE { get; set; } = null!;

    [Required]
    [StringLength(50)]
    public string DESCRIPTION { get; set; } = null!;

    public int FREQ { get; set; }

    [InverseProperty("EVENT")]
    public virtual ICollection<PAY_CYCLE_EVENT> PAY_CYCLE_EVENTs { get; set; } = new HashSet<PAY_CYCLE_EVENT>();
    }
}
