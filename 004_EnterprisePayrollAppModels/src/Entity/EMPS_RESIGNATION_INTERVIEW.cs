/*
 * Maps an answer VALUE to a resignation interview template question in
 * EMPS.EMPS_RESIGNATION_INTERVIEW, and unlike the other entities it does not derive from
 * BaseEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("EMPS_RESIGNATION_INTERVIEW", Schema = "EMPS")]
public class EMPS_RESIGNATION_INTERVIEW
{
    /// <summary>
    /// QUESTION is both the primary key and the foreign key, so the table holds at most one row per
    /// template question.
    /// </summary>
    [Key]
    public Int32 QUESTION { get; set; }

    [StringLength(200)]
    public string VALUE { get; set; }

    [ForeignKey("QUESTION")]
    [InverseProperty("EMPS_RESIGNATION_INTERVIEWs")]
    public virtual EMPS_RESIGNATION_INTERVIEW_TEMPLATE QUESTIONNavigation { get; set; }
}
