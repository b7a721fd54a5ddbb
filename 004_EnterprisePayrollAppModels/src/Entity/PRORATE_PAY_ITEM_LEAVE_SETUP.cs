/*
 * Join row in PAY.PRORATE_PAY_ITEM_LEAVE_SETUP linking a pay item to a leave entry, giving a
 * many-to-many between PAY_ITEM and PRORATE_PAY_ITEM_LEAVE.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("PRORATE_PAY_ITEM_LEAVE_SETUP", Schema = "PAY")]
public class PRORATE_PAY_ITEM_LEAVE_SETUP
{
    [Key]
    public int PRORATE_PAY_ITEM { get; set; }

    /// <summary>
    /// An int foreign key read through LEAVE_CODENavigation, so it cannot hold the string
    /// LEAVE_CODE value of the leave entity.
    /// </summary>
    [Key]
    public int LEAVE_CODE { get; set; }

    [ForeignKey("LEAVE_CODE")]
    [InverseProperty("PRORATE_PAY_ITEM_LEAVE_SETUPs")]
    public virtual PRORATE_PAY_ITEM_LEAVE LEAVE_CODENavigation { get; set; }

    [ForeignKey("PRORATE_PAY_ITEM")]
    [InverseProperty("PRORATE_PAY_ITEM_LEAVE_SETUPs")]
    public virtual PAY_ITEM PRORATE_PAY_ITEMNavigation { get; set; }
}
