/*
 * Maps a scheme assignment for a contract in EMPS.EMPS_SCHEME for Entity Framework Core. It is
 * linked through CONTRACT_ID to the contract's EMPS_SCHEMEs collection and dated by
 * EFFECTIVE_DATE.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

/// <summary>
/// Payroll Scheme
/// </summary>
[Table("EMPS_SCHEME", Schema = "EMPS")]
public class EMPS_SCHEME : BaseEntity
{
    public Int32 CONTRACT_ID { get; set; }

    /// <summary>
    /// PSU:1 , Payroll, ATT:2 , Attendance
    /// </summary>
    public byte MODULE { get; set; }

    /// <summary>
    /// CODE is required and SUBCODE optional, both capped at 15 characters.
    /// </summary>
    [Required]
    [StringLength(15)]
    public string CODE { get; set; }

    [StringLength(15)]
    public string SUBCODE { get; set; }

    public DateTimeOffset EFFECTIVE_DATE { get; set; }

    public Guid? APPROVAL { get; set; }

    [ForeignKey("CONTRACT_ID")]
    [InverseProperty("EMPS_SCHEMEs")]
    public virtual EMPS_CONTRACT CONTRACT { get; set; }
}
