/*
 * Maps one address row to the EMPS.EMPS_ADDRESS table and links it to its EMPS_PERSONAL owner
 * through PERSONAL_ID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("EMPS_ADDRESS", Schema = "EMPS")]
    public class EMPS_ADDRESS : BaseEntity
    {
        public int PERSONAL_ID { get; set; }

        /// <summary>
        /// Stores the time and UTC offset, while END_DATE keeps only a calendar date.
        /// </summary>
        public DateTimeOffset EFFECTIVE_DATE { get; set; }

        /// <summary>
        /// The date column type drops any time part, and the property is nullable so a row can have
        /// no end date.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? END_DATE { get; set; }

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
        /// COUNTRY is the only required string, and each StringLength caps validation and sets the
        /// column width.
        /// </summary>
        [Required]
        [StringLength(30)]
        public string COUNTRY { get; set; }

        [StringLength(100)]
        public string CONTACT_NAME { get; set; }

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

        public Guid? APPROVAL { get; set; }

        /// <summary>
        /// ForeignKey ties this navigation to PERSONAL_ID, and InverseProperty pairs it with
        /// EMPS_PERSONAL's EMPS_ADDRESSes collection, so one person can hold many addresses.
        /// </summary>
        [ForeignKey("PERSONAL_ID")]
        [InverseProperty("EMPS_ADDRESSes")]
        public virtual EMPS_PERSONAL PERSONAL { get; set; }
    }
}
