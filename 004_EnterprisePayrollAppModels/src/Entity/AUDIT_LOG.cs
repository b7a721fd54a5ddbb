/*
 * Maps one row of the AUDIT_LOG table, in the default schema, recording when an action happened,
 * who took it and free-text details of what it touched.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("AUDIT_LOG")]
    public class AUDIT_LOG: BaseEntity
    {
        public DateTimeOffset EVENT_TIME { get; set; }
        [Required]
        [StringLength(100)]
        public string USER { get; set; }      
        [Required]
        [StringLength(100)]
        public string ACTION { get; set; }
        /// <summary>
        /// Nullable, so an entry need not name a numeric object.
        /// </summary>
        public int? OBJECT_ID { get; set; }
        public string AGG_ROOT_ID { get; set; }
        public string CONFIGURATION { get; set; }
        public string CHANGES { get; set; }

    }
}
