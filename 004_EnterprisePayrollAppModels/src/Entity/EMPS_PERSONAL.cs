/*
 * Maps an employee's personal record in EMPS.EMPS_PERSONAL for Entity Framework Core and acts as
 * the parent of the per-person tables. Each collection pairs through InverseProperty with a
 * PERSONAL navigation on the child entity. COM_ID ties the person to a TENANCY row and is indexed
 * for lookups by that key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity;

/// <summary>
/// Employee Personal Details
/// </summary>
[Table("EMPS_PERSONAL", Schema = "EMPS")]
[Index(nameof(COM_ID), Name = "NonClusteredIndex-20210113-091201")]
public class EMPS_PERSONAL : BaseEntity
{
    /// <summary>
    /// NAME is required and limited to 150 characters, while the split name parts are optional and
    /// capped at 50 each.
    /// </summary>
    [Required]
    [StringLength(150)]
    public string NAME { get; set; }

    [StringLength(50)]
    public string FIRST_NAME { get; set; }

    [StringLength(50)]
    public string MIDDLE_NAME { get; set; }

    [StringLength(50)]
    public string LAST_NAME { get; set; }

    [StringLength(50)]
    public string ALIAS { get; set; }

    /// <summary>
    /// Non-nullable and stored in a date column, so a value must always be supplied and any time
    /// part is not kept.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime DOB { get; set; }

    /// <summary>
    /// GENDER and RESIDENT are required but carry no StringLength, so the model puts no limit on
    /// their length.
    /// </summary>
    [Required]
    public string GENDER { get; set; }

    public Int32? SALUTATION { get; set; }

    public Int32? RACE { get; set; }

    public Int32? RELIGION { get; set; }

    [StringLength(1)]
    public string MARITAL { get; set; }

    public Int32? EDUCATION { get; set; }

    public byte? BLOOD_TYPE { get; set; }

    [StringLength(100)]
    public string PERSONAL_EMAIL { get; set; }

    [StringLength(100)]
    public string COMPANY_EMAIL { get; set; }

    [StringLength(30)]
    public string OFFICE_NO { get; set; }

    [StringLength(8)]
    public string OFFICE_NO_EXT { get; set; }

    [StringLength(30)]
    public string MOBILE_NO { get; set; }

    [Required]
    public string RESIDENT { get; set; }

    public String CITIZENSHIP { get; set; }

    /// <summary>
    /// Not nullable, so every person belongs to exactly one tenancy row, reached through the COM
    /// navigation below.
    /// </summary>
    public Guid COM_ID { get; set; }

    [ForeignKey("COM_ID")]
    [InverseProperty("EMPS_PERSONALs")]
    public virtual TENANCY COM { get; set; }

    /// <summary>
    /// Each collection starts as an empty HashSet, so children can be added to a new instance
    /// without null checks before EF Core fills it.
    /// </summary>
    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_ADDRESS> EMPS_ADDRESSes { get; set; } = new HashSet<EMPS_ADDRESS>();

    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_BANK> EMPS_BANKs { get; set; } = new HashSet<EMPS_BANK>();

    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_CONTRACT> EMPS_CONTRACTs { get; set; } = new HashSet<EMPS_CONTRACT>();

    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_PASS> EMPS_PASSes { get; set; } = new HashSet<EMPS_PASS>();

    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_STATUTORY_SCHEME_SGP> EMPS_STATUTORY_SCHEME_SGPs { get; set; } = new HashSet<EMPS_STATUTORY_SCHEME_SGP>();

    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_STATUTORY> EMPS_STATUTORies { get; set; } = new HashSet<EMPS_STATUTORY>();

    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_UPDATE> EMPS_UPDATEs { get; set; } = new HashSet<EMPS_UPDATE>();
    [InverseProperty("PERSONAL")]
    public virtual ICollection<EMPS_PHOTO> EMPS_PHOTOs { get; set; } = new HashSet<EMPS_PHOTO>();
}
