/*
 * Maps PAY.SDF_SGP rows of a percentage, a salary ceiling and a minimum contribution, each dated
 * by EFFECTIVE_DATE and optionally tied to a TENANCY.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("SDF_SGP", Schema = "PAY")]
    public class SDF_SGP : BaseEntity
    {
        /// <summary>
        /// decimal(18, 4) keeps four digits after the point and at most fourteen before it.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal PERCENT { get; set; }
        [Column(TypeName = "decimal(18, 4)")]
        public decimal MAX_SALARY { get; set; }
        [Column(TypeName = "decimal(18, 4)")]
        public decimal MIN_CONTRIBUTION { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }
        public Guid? COM_ID { get; set; }
        [ForeignKey("COM_ID")]
        [InverseProperty("SDF_SGPs")]
        public virtual TENANCY? COM { get; set; }
    }
}
