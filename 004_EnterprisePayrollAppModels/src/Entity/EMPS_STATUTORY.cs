/*
 * Maps each EMPS.EMPS_STATUTORY row to one employee's statutory numbers with an effective date.
 * PERSONAL_ID is the foreign key back to EMPS_PERSONAL, which lists these rows in its
 * EMPS_STATUTORies collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {

    [Table("EMPS_STATUTORY", Schema = "EMPS")]
    public partial class EMPS_STATUTORY :  BaseEntity
    {

        public int PERSONAL_ID { get; set; }

        [StringLength(50)]
        public string? IC_NO { get; set; }

        /// <summary>
        /// Required, unlike IC_NO and PROVIDENT_FUND, so Entity Framework maps it to a non-nullable
        /// column.
        /// </summary>
        [Required]
        [StringLength(50)]
        public string INCOME_TAX { get; set; } = null!;

        [StringLength(50)]
        public string? PROVIDENT_FUND { get; set; }

        public DateTimeOffset EFFECTIVE_DATE { get; set; }

        public byte COUNTRY { get; set; }

        public Guid? APPROVAL { get; set; }

        [ForeignKey("PERSONAL_ID")]
        [InverseProperty("EMPS_STATUTORies")]
        public virtual EMPS_PERSONAL PERSONAL { get; set; } = null!;
    }
}
