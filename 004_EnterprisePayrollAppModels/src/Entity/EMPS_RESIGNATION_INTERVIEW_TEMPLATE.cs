/*
 * Maps a resignation interview question definition in EMPS.EMPS_RESIGNATION_INTERVIEW_TEMPLATE.
 * Answers are reached through EMPS_RESIGNATION_INTERVIEWs, which pairs with QUESTIONNavigation on
 * the answer entity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("EMPS_RESIGNATION_INTERVIEW_TEMPLATE", Schema = "EMPS")]
public class EMPS_RESIGNATION_INTERVIEW_TEMPLATE : BaseEntity
{
    [Required]
    [StringLength(100)]
    public string QUESTION_NAME { get; set; }

    [Required]
    [StringLength(1)]
    public string QUESTION_TYPE { get; set; }

    /// <summary>
    /// A byte, so sequence values range from 0 to 255.
    /// </summary>
    public byte SEQ { get; set; }

    public DateTimeOffset EFFECTIVE_DATE { get; set; }

    public DateTimeOffset? END_DATE { get; set; }

    /// <summary>
    /// A plain Guid, with no navigation property declared here.
    /// </summary>
    public Guid COM_ID { get; set; }

    public Guid? APPROVAL { get; set; }

    [InverseProperty("QUESTIONNavigation")]
    public virtual ICollection<EMPS_RESIGNATION_INTERVIEW> EMPS_RESIGNATION_INTERVIEWs { get; set; } = new HashSet<EMPS_RESIGNATION_INTERVIEW>();
}
