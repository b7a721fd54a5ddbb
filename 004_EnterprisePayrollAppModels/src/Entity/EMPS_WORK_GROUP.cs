/*
 * Maps each EMPS.EMPS_WORK_GROUP row to a coded work group under COM_ID, with an effective date
 * and a day count. EMPS_EMPLOYMENT rows point at it through their WORK_GROUPNavigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {

    [Table("EMPS_WORK_GROUP", Schema = "EMPS")]
    public partial class EMPS_WORK_GROUP :  BaseEntity
    {

        [Required]
        [StringLength(20)]
        public string CODE { get; set; } = null!;

        [StringLength(50)]
        public string? DESCRIPTION { get; set; }

        public DateTimeOffset EFFECTIVE_DATE { get; set; }

        /// <summary>
        /// decimal(7, 4) allows three whole digits and four decimals, so 260.0000 fits but 1000
        /// does not.
        /// </summary>
        [Column(TypeName = "decimal(7, 4)")]
        public decimal DAYS { get; set; }

        public Guid COM_ID { get; set; }

        public int? APPROVAL { get; set; }

        [InverseProperty("WORK_GROUPNavigation")]
        public virtual ICollection<EMPS_EMPLOYMENT> EMPS_EMPLOYMENTs { get; set; } = new HashSet<EMPS_EMPLOYMENT>();
    }
}
