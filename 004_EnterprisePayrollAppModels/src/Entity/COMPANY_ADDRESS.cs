/*
 * Maps a PAY.COMPANY_ADDRESS row: one address of a COMPANY with a TYPE and a span from
 * EFFECTIVE_DATE to END_DATE. The address is stored both as separate parts and as three free-form
 * lines.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMPANY_ADDRESS", Schema = "PAY")]
    public class COMPANY_ADDRESS: BaseEntity
    {
        public int COMPANY { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }
        /// <summary>
        /// The date column keeps no time of day, and because END_DATE is not nullable, every row
        /// must carry an end date.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime END_DATE { get; set; }
        public int TYPE { get; set; }
        [StringLength(30)]
        public string BUILDING { get; set; }
        [StringLength(8)]
        public string BLOCK { get; set; }
        [StringLength(10)]
        public string FLOOR { get; set; }
        [StringLength(10)]
        public string UNIT { get; set; }
        [StringLength(30)]
        public string STREET { get; set; }
        [StringLength(8)]
        public string POSTAL { get; set; }
        [StringLength(30)]
        public string AREA { get; set; }
        [StringLength(30)]
        public string CITY { get; set; }
        [StringLength(30)]
        public string STATE { get; set; }
        /// <summary>
        /// COUNTRY is the only required field here, held as text rather than the byte code that
        /// COMPANY uses.
        /// </summary>
        [Required]
        [StringLength(30)]
        public string COUNTRY { get; set; }        
        [StringLength(30)]
        public string PHONE_NO { get; set; }
        [StringLength(30)]
        public string FAX_NO { get; set; }
        [StringLength(50)]
        public string LINE1 { get; set; }
        [StringLength(50)]
        public string LINE2 { get; set; }
        [StringLength(50)]
        public string LINE3 { get; set; }
        /// <summary>
        /// Not nullable here, unlike APPROVAL on the other company tables, so this column always
        /// holds a value.
        /// </summary>
        public Guid APPROVAL { get; set; }

        [ForeignKey("COMPANY")]
        [InverseProperty("COMPANY_ADDRESSes")]
        public virtual COMPANY COMPANYNavigation { get; set; }
    }
}
