/*
 * Maps a provident fund row of PAY.PROVIDENT_FUND, tied to a TENANCY through the required COM_ID
 * and owning a collection of PROVIDENT_FUND_SGP rows.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("PROVIDENT_FUND", Schema = "PAY")]
public class PROVIDENT_FUND : BaseEntity
{
    /// <summary>
    /// Starts the collection empty so linked rows can be added before saving.
    /// </summary>
    public PROVIDENT_FUND()
    {
        PROVIDENT_FUND_SGPs = new HashSet<PROVIDENT_FUND_SGP>();
    }
    [Required]
    [StringLength(10)]
    public string CODE { get; set; }

    [StringLength(50)]
    public string DESCRIPTION { get; set; }

    /// <summary>
    /// FROM_AGE and TO_AGE are plain ints with no annotations, so zero is stored when they are left
    /// unset.
    /// </summary>
    public int FROM_AGE { get; set; }

    public int TO_AGE { get; set; }

    [Required]
    [StringLength(8)]
    public string TYPE { get; set; }

    public Guid COM_ID { get; set; }


    [ForeignKey("COM_ID")]
    [InverseProperty("PROVIDENT_FUNDs")]
    public virtual TENANCY COM { get; set; }

    [InverseProperty("PROVIDENT_FUNDNavigation")]
    public virtual ICollection<PROVIDENT_FUND_SGP> PROVIDENT_FUND_SGPs { get; set; } 
}
