/*
 * Maps a CLIENT_CONFIGURATION row: a code and value parameter pair, both required and at most 50
 * characters, flagged active or not and tied to a COM_ID key with no navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("CLIENT_CONFIGURATION")]
    public class CLIENT_CONFIGURATION : BaseEntity
    {
        [Required]
        [StringLength(50)]
        public string PARAM_CODE { get; set; }
        [Required]
        [StringLength(50)]
        public string PARAM_VALUE { get; set; }
        public bool IS_ACTIVE { get; set; }
        public Guid COM_ID { get; set; }
        [StringLength(100)]
        public string REMARK { get; set; }
    }
}
