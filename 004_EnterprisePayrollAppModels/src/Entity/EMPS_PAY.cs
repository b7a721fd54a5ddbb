/*
 * Maps one row of the EMPS.EMPS_PAY table for Entity Framework Core, holding pay settings for a
 * contract from EFFECTIVE_DATE onward. CONTRACT_ID and PAY_CONFIG are foreign keys. Their
 * navigations pair with the EMPS_PAYs collections on the contract and on the pay configuration
 * profile.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("EMPS_PAY", Schema = "EMPS")]
public class EMPS_PAY : BaseEntity
{
    public Int32 CONTRACT_ID { get; set; }

    public DateTimeOffset EFFECTIVE_DATE { get; set; }

    public Int32 PAY_CONFIG { get; set; }

    [StringLength(1)]
    public string RATED { get; set; }

    public Int32? DAY_FORMULA { get; set; }

    public Int32? NPD_FORMULA { get; set; }

    public bool MID_MONTH { get; set; }

    [Column(TypeName = "decimal(6, 2)")]
    public decimal? MID_RATIO { get; set; }

    [Column(TypeName = "decimal(14, 2)")]
    public decimal? MID_AMT { get; set; }

    /// <summary>
    /// No column type is given, so the provider's default decimal mapping applies.
    /// </summary>
    public decimal DAYS_WORKED_PER_WEEK { get; set; }

    [Column(TypeName = "decimal(6, 4)")]
    public decimal HOURS_WORKED_PER_YEAR { get; set; }

    public Guid? APPROVAL { get; set; }

    [ForeignKey("CONTRACT_ID")]
    [InverseProperty("EMPS_PAYs")]
    public virtual EMPS_CONTRACT CONTRACT { get; set; }

    [ForeignKey("PAY_CONFIG")]
    [InverseProperty("EMPS_PAYs")]
    public virtual PAY_CONFIG_PROFILE PAY_CONFIGNavigation { get; set; }
}
