/*
 * Maps a pay item row of PAY.PAY_ITEM for Entity Framework Core, with annotations marking required
 * columns and maximum string lengths. Key columns pair with navigations: COM_ID to a TENANCY,
 * COMPANY to a COMPANY row and VAID to a FORMULA_CODE row. Dependent rows point back through
 * InverseProperty: one optional PAY_ITEM_SG and several collections.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("PAY_ITEM", Schema = "PAY")]
public class PAY_ITEM : BaseEntity
{
    /// <summary>
    /// Starts each collection as an empty HashSet so dependents can be added to a new pay item
    /// without null checks; the single PAY_ITEM_SG reference is left null.
    /// </summary>
    public PAY_ITEM()
    {
        EMPS_CBM_PAY_ITEMs = new HashSet<EMPS_CBM_PAY_ITEM>();
        PRORATE_PAY_ITEM_LEAVE_SETUPs = new HashSet<PRORATE_PAY_ITEM_LEAVE_SETUP>();
        P_HTRX_ALLOWs = new HashSet<P_HTRX_ALLOW>();
        P_HTRX_LEAVEs = new HashSet<P_HTRX_LEAVE>();
        P_HTRX_NPL_DAYs = new HashSet<P_HTRX_NPL_DAY>();
        P_HTRX_NPL_HOURs = new HashSet<P_HTRX_NPL_HOUR>();
        P_HTRX_WAGEs = new HashSet<P_HTRX_WAGE>();
    }


    /// <summary>
    /// Nullable foreign key read through COMPANYNavigation; null leaves the pay item with no
    /// company.
    /// </summary>
    public int? COMPANY { get; set; }

    [Required]
    [StringLength(25)]
    public string CODE { get; set; }

    [StringLength(50)]
    public string DESCRIPTION { get; set; }

    /// <summary>
    /// Required one-character code; StringLength(1) caps it at a single character, as for UNIT,
    /// GRP, AFFECT_GROSS, NPL and OT below.
    /// </summary>
    [Required]
    [StringLength(1)]
    public string TYPE { get; set; }

    [StringLength(12)]
    public string GROUP_CODE { get; set; }

    [Required]
    [StringLength(1)]
    public string UNIT { get; set; }

    [Required]
    [StringLength(1)]
    public string GRP { get; set; }

    public int? GRP_FORMULA { get; set; }

    [Required]
    [StringLength(1)]
    public string AFFECT_GROSS { get; set; }

    public int BACK_PAY { get; set; }

    [Required]
    [StringLength(1)]
    public string NPL { get; set; }

    [Required]
    [StringLength(1)]
    public string OT { get; set; }

    public int CURRENCY { get; set; }

    [StringLength(10)]
    public string GL { get; set; }

    public int? VAID { get; set; }

    [StringLength(50)]
    public string FORMULA_CODE { get; set; }

    public bool ACTIVE { get; set; }

    public DateTimeOffset EFFECTIVE_DATE { get; set; }

    public int? APPROVAL { get; set; }

    /// <summary>
    /// Non-nullable, so every pay item must be tied to a TENANCY through COM.
    /// </summary>
    public Guid COM_ID { get; set; }

    [ForeignKey("COM_ID")]
    [InverseProperty("PAY_ITEMs")]
    public virtual TENANCY COM { get; set; }

    [ForeignKey("COMPANY")]
    [InverseProperty("PAY_ITEMs")]
    public virtual COMPANY COMPANYNavigation { get; set; }

    /// <summary>
    /// VAID links to a FORMULA_CODE entity through VA; the string FORMULA_CODE property above is a
    /// separate column with no foreign key.
    /// </summary>
    [ForeignKey("VAID")]
    [InverseProperty("PAY_ITEMs")]
    public virtual FORMULA_CODE VA { get; set; }

    [InverseProperty("PAY_ITEM")]
    public virtual PAY_ITEM_SG PAY_ITEM_SG { get; set; }

    /// <summary>
    /// Each InverseProperty names the dependent type's navigation back to this pay item, so EF Core
    /// pairs both ends of one relationship.
    /// </summary>
    [InverseProperty("PAY_ITEMNavigation")]
    public virtual ICollection<EMPS_CBM_PAY_ITEM> EMPS_CBM_PAY_ITEMs { get; set; } 

    [InverseProperty("PRORATE_PAY_ITEMNavigation")]
    public virtual ICollection<PRORATE_PAY_ITEM_LEAVE_SETUP> PRORATE_PAY_ITEM_LEAVE_SETUPs { get; set; } 

    [InverseProperty("PAY_ITEMNavigation")]
    public virtual ICollection<P_HTRX_ALLOW> P_HTRX_ALLOWs { get; set; } 

    [InverseProperty("PAY_ITEMNavigation")]
    public virtual ICollection<P_HTRX_LEAVE> P_HTRX_LEAVEs { get; set; } 

    [InverseProperty("PAY_ITEMNavigation")]
    public virtual ICollection<P_HTRX_NPL_DAY> P_HTRX_NPL_DAYs { get; set; } 

    [InverseProperty("PAY_ITEMNavigation")]
    public virtual ICollection<P_HTRX_NPL_HOUR> P_HTRX_NPL_HOURs { get; set; } 

    [InverseProperty("PAY_ITEMNavigation")]
    public virtual ICollection<P_HTRX_WAGE> P_HTRX_WAGEs { get; set; }
}
