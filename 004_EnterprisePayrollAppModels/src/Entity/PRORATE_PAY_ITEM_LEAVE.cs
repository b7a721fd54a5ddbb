/*
 * Maps a leave entry of PAY.PRORATE_PAY_ITEM_LEAVE, which pay items are linked to through
 * PRORATE_PAY_ITEM_LEAVE_SETUP rows.
 */
#nullable disable
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("PRORATE_PAY_ITEM_LEAVE", Schema = "PAY")]
public class PRORATE_PAY_ITEM_LEAVE : BaseEntity
{
    /// <summary>
    /// Starts the setup collection empty so links can be added before saving.
    /// </summary>
    public PRORATE_PAY_ITEM_LEAVE()
    {
        PRORATE_PAY_ITEM_LEAVE_SETUPs = new HashSet<PRORATE_PAY_ITEM_LEAVE_SETUP>();
    }

    [Required]
    [StringLength(20)]
    public string LEAVE_CODE { get; set; }


    [InverseProperty("LEAVE_CODENavigation")]
    public virtual ICollection<PRORATE_PAY_ITEM_LEAVE_SETUP> PRORATE_PAY_ITEM_LEAVE_SETUPs { get; set; } 
}
