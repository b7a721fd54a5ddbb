/*
 * Maps each PAY.FORMULA_CODE row to a VAID code of at most five characters. PAY_CONFIG_PAY_ITEM
 * and PAY_ITEM rows reference it through their VA navigation, and the two collections here give
 * the reverse lists.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {

    [Table("FORMULA_CODE", Schema = "PAY")]
    public partial class FORMULA_CODE : BaseEntity
    {

        [Required]
        [StringLength(5)]
        public string VAID { get; set; } = null!;

        [InverseProperty("VA")]
        public virtual ICollection<PAY_CONFIG_PAY_ITEM> PAY_CONFIG_PAY_ITEMs { get; set; } = new HashSet<PAY_CONFIG_PAY_ITEM>();

        [InverseProperty("VA")]
        public virtual ICollection<PAY_ITEM> PAY_ITEMs { get; set; } = new HashSet<PAY_ITEM>();
    }
}
