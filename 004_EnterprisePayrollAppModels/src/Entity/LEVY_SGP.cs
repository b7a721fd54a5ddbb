/*
 * Maps each PAY.LEVY_SGP row to a coded levy rate with an effective date, owned by a TENANCY
 * through COM_ID. The two rate setters check DAILY_RATE against MAX_PER_MONTH.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {
    [Table("LEVY_SGP", Schema = "PAY")]
    public partial class LEVY_SGP : BaseEntity
    {
        decimal? _daily_Rate;
        decimal? _max_Per_Month;
        [Required]
        [StringLength(12)]
        public string CODE { get; set; } = null!;

        [Required]
        [StringLength(50)]
        public string DESCRIPTION { get; set; } = null!;

        public DateTimeOffset EFFECTIVE_DATE { get; set; }

        /// <summary>
        /// Throws when a positive MAX_PER_MONTH is already stored and the new rate reaches it. With
        /// a max of 100, a rate of 100 throws and 99.5 passes, and a null rate is always accepted.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? DAILY_RATE {
            get {
                return _daily_Rate;
            }
            set {
                if (_max_Per_Month > 0 && (_max_Per_Month <= value)) { throw (new Exception("Max Per Month must be higher than Daily Rate.")); }
                _daily_Rate = value;
            }
        }


        /// <summary>
        /// Applies the same rule from the other side: with a stored rate of 5, setting 5 throws and
        /// 150 passes. Whichever of the two values is set second is the one checked.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? MAX_PER_MONTH {
            get {
                return _max_Per_Month;
            }
            set {
                if (_daily_Rate > 0 && (_daily_Rate >= value )) { throw (new Exception("Max Per Month must be higher than Daily Rate.")); }
                _max_Per_Month = value;

            }
        }

        public Guid? COM_ID { get; set; }

        [ForeignKey("COM_ID")]
        [InverseProperty("LEVY_SGPs")]
        public virtual TENANCY COM { get; set; } = null!;
    }
}
