/*
 * Maps each PAY.EXRATE row to an exchange rate for one CURR code in a PERIOD. The rate is owned by
 * a TENANCY through COM_ID and is listed in that tenancy's EXRATEs collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {

    [Table("EXRATE", Schema = "PAY")]
    public partial class EXRATE : BaseEntity
    {

        [Required]
        [StringLength(6)]
        public string PERIOD { get; set; } = null!;

        /// <summary>
        /// Kept to four decimal places in the database.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal EX_RATE { get; set; }

        public byte CURR { get; set; }

        public Guid COM_ID { get; set; }

        [ForeignKey("COM_ID")]
        [InverseProperty("EXRATEs")]
        public virtual TENANCY COM { get; set; } = null!;
    }
}
