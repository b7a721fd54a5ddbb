/*
 * Maps each PAY.PAY_CONFIG_OT_SGP row to one-character flags and a TAX number for a single
 * PAY_CONFIG_PAY_ITEM. CONFIG_PAY_ITEM is both key and foreign key, so an item has at most one
 * such row, reached through its PAY_CONFIG_OT_SGP property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("PAY_CONFIG_OT_SGP", Schema = "PAY")]
    public partial class PAY_CONFIG_OT_SGP {
        [Key]
        public int CONFIG_PAY_ITEM { get; set; }

        [Required]
        [StringLength(1)]
        public string CPF { get; set; }

        public int TAX { get; set; }

        [Required]
        [StringLength(1)]
        public string GRP { get; set; }

        [Required]
        [StringLength(1)]
        public string NPL { get; set; }

        [Required]
        [StringLength(1)]
        public string MSO { get; set; }

        [Required]
        [StringLength(1)]
        public string NSP { get; set; }

        [ForeignKey("CONFIG_PAY_ITEM")]
        [InverseProperty("PAY_CONFIG_OT_SGP")]
        public virtual PAY_CONFIG_PAY_ITEM CONFIG_PAY_ITEMNavigation { get; set; }
    }
}
