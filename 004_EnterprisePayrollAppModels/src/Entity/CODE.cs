/*
 * Maps a row of the CODES table, in the default schema rather than PAY, holding an identifier,
 * name and type per COM_ID, plus an active flag and a remark.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("CODES")]
    public class CODE: BaseEntity
    {
        public Guid COM_ID { get; set; }
        [Required]
        [StringLength(31)]
        public string CODE_ID { get; set; }
        [StringLength(61)]
        public string NAME { get; set; }
        [Required]
        [StringLength(15)]
        public string TYPE { get; set; }
        [StringLength(100)]
        public string REMARK { get; set; }
        public bool IS_ACTIVE { get; set; }
    }
}
