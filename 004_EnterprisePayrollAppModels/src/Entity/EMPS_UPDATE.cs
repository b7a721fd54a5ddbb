/*
 * Maps each EMPS.EMPS_UPDATE row to one changed field of an employee. TABLE and FIELD name where
 * the change applies, OLD_VALUE and NEW_VALUE hold it as text, and STATUS with STAGE carry its
 * progress. Rows link to EMPS_PERSONAL by PERSONAL_ID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {
    [Table("EMPS_UPDATE", Schema = "EMPS")]
    public partial class EMPS_UPDATE :  BaseEntity
    {

        public int PERSONAL_ID { get; set; }

        [Required]
        [StringLength(15)]
        public string STATUS { get; set; } = null!;

        public int STAGE { get; set; }

        [Required]
        [StringLength(30)]
        public string FIELD { get; set; } = null!;

        [StringLength(50)]
        public string? FIELD_DESC { get; set; }

        /// <summary>
        /// Values of any type are kept here as text capped at 100 characters.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string OLD_VALUE { get; set; } = null!;

        [Required]
        [StringLength(100)]
        public string NEW_VALUE { get; set; } = null!;

        [Required]
        [StringLength(30)]
        public string TABLE { get; set; } = null!;

        [StringLength(100)]
        public string? REMARKS { get; set; }

        [ForeignKey("PERSONAL_ID")]
        [InverseProperty("EMPS_UPDATEs")]
        public virtual EMPS_PERSONAL PERSONAL { get; set; } = null!;
    }
}
