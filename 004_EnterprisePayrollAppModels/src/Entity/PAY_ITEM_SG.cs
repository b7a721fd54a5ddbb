/*
 * Holds extra settings for one pay item in PAY.PAY_ITEM_SG; its key PAY_ITEM_ID is also the
 * foreign key to PAY_ITEM, so each pay item has at most one such row.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("PAY_ITEM_SG", Schema = "PAY")]
public class PAY_ITEM_SG
{
    [Key]
    public int PAY_ITEM_ID { get; set; }

    public int CPF { get; set; }

    public int TAX { get; set; }

    public int? BENEFIT_IN_KIND { get; set; }

    public bool SDF { get; set; }

    public bool NSP { get; set; }

    public bool NSP_ALLOW { get; set; }

    public bool MSO { get; set; }

    public bool UNION { get; set; }

    [ForeignKey("PAY_ITEM_ID")]
    [InverseProperty("PAY_ITEM_SG")]
    public virtual PAY_ITEM PAY_ITEM { get; set; }
}
