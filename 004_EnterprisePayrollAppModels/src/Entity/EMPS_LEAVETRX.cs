using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

/// <summary>
/// Leave Transaction History (Use for record and tracking)
/// </summary>
[Table("EMPS_LEAVETRX", Schema = "EMPS")]
public class EMPS_LEAVETRX : BaseEntity
{
    /// <summary>
    /// No navigation or foreign key attribute is declared here, so EF Core relates this row to a
    /// contract only by value. Joins must be written by hand.
    /// </summary>
    public Int32 CONTRACT_ID { get; set; }

    public Int32 LEAVE_CODE { get; set; }

    /// <summary>
    /// Trx. Date
    /// </summary>
    public DateTime DATE { get; set; }

    /// <summary>
    /// Financial year
    /// </summary>
    public Int32 FIN_YEAR { get; set; }

    /// <summary>
    /// Financial month
    /// </summary>
    public Int32 FIN_MONTH { get; set; }

    /// <summary>
    /// Number of day(s)
    /// </summary>
    [Column(TypeName = "decimal(18, 6)")]
    public decimal DAYS { get; set; }

    /// <summary>
    /// Same precision as DAYS: six decimal places, so fractional hours such as 0.125 are stored
    /// exactly.
    /// </summary>
    [Column(TypeName = "decimal(18, 6)")]
    public decimal HOURS { get; set; }

    /// <summary>
    /// Period
    /// </summary>
    public Int32 PERIOD { get; set; }

    /// <summary>
    /// Pay Period
    /// </summary>
    public Int32 PAYPERIOD { get; set; }

    /// <summary>
    /// Cycle
    /// </summary>
    public Int32 CYCLE { get; set; }

    /// <summary>
    /// Unlike the other tables here, approval is a plain non-nullable integer, so it defaults to 0
    /// rather than null.
    /// </summary>
    public Int32 APPROVAL { get; set; }
}
