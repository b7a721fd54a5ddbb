/*
 * Maps each PAY.PAY_CONFIG_VALUE row to a text VALUE of up to 100 characters, stored under a
 * numeric CONFIG_KEY for one PAY_CONFIG_PROFILE. The profile lists these rows in
 * PAY_CONFIG_VALUEs.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("PAY_CONFIG_VALUE", Schema = "PAY")]
    public partial class PAY_CONFIG_VALUE {

        [Key]
        public int CONFIG_PROFILE { get; set; }

        [Key]
        public short CONFIG_KEY { get; set; }

        [Required]
        [StringLength(100)]
        public string VALUE { get; set; }

        [ForeignKey("CONFIG_PROFILE")]
        [InverseProperty("PAY_CONFIG_VALUEs")]
        public virtual PAY_CONFIG_PROFILE CONFIG_PROFILENavigation { get; set; }
    }
}
