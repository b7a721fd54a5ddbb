/*
 * Maps a row of EMPS.EMPS_PAY_ITEM for Entity Framework Core: a pay item for a contract and cycle,
 * dated by EFFECTIVE_DATE and PAYMENT_DATE, with an optional END_DATE.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("EMPS_PAY_ITEM", Schema = "EMPS")]
public class EMPS_PAY_ITEM : BaseEntity
{
    public Int32 CONTRACT_ID { get; set; }

    public Int32 CYCLE { get; set; }

    public Int32 PAY_ITEM { get; set; }

    public Int32 METHOD { get; set; }

    public DateTimeOffset EFFECTIVE_DATE { get; set; }

    public DateTimeOffset PAYMENT_DATE { get; set; }

    public DateTimeOffset? END_DATE { get; set; }

    /// <summary>
    /// Both amounts keep four decimal places.
    /// </summary>
    [Column(TypeName = "decimal(18, 4)")]
    public decimal AMT_EE { get; set; }

    [Column(TypeName = "decimal(18, 4)")]
    public decimal AMT_ER { get; set; }

    public Guid? APPROVAL { get; set; }
}
