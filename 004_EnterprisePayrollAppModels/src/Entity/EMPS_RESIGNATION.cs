/*
 * Maps a resignation record for a contract in EMPS.EMPS_RESIGNATION for Entity Framework Core,
 * paired through CONTRACT_ID with the contract's EMPS_RESIGNATIONs collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("EMPS_RESIGNATION", Schema = "EMPS")]
public class EMPS_RESIGNATION : BaseEntity
{
    public Int32 CONTRACT_ID { get; set; }

    /// <summary>
    /// HOLD and REEMPLOYED are required single-character strings.
    /// </summary>
    [Required]
    [StringLength(1)]
    public string HOLD { get; set; }

    [Required]
    [StringLength(30)]
    public string RESIGNATION_ID { get; set; }

    public DateTimeOffset EFFECTIVE_DATE { get; set; }

    /// <summary>
    /// Date-only columns that may be null, unlike EFFECTIVE_DATE, which keeps both time and offset.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime? LAST_PAYMENT_DATE { get; set; }

    [Required]
    [StringLength(1)]
    public string REEMPLOYED { get; set; }

    [Column(TypeName = "date")]
    public DateTime? REEMPLOYED_DATE { get; set; }

    [StringLength(200)]
    public string REMARKS { get; set; }

    public Guid? APPROVAL { get; set; }

    [ForeignKey("CONTRACT_ID")]
    [InverseProperty("EMPS_RESIGNATIONs")]
    public virtual EMPS_CONTRACT CONTRACT { get; set; }
}
