/*
 * Maps a dated photo of a person in EMPS.EMPS_PHOTO for Entity Framework Core, linked through
 * PERSONAL_ID to the EMPS_PHOTOs collection on EMPS_PERSONAL.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

[Table("EMPS_PHOTO", Schema = "EMPS")]
public class EMPS_PHOTO : BaseEntity
{
    public Int32 PERSONAL_ID { get; set; }

    [Column(TypeName = "date")]
    public DateTime EFFECTIVE_DATE { get; set; }

    /// <summary>
    /// The bytes go to a SQL Server image column, and neither this nor the file path is required.
    /// </summary>
    [Column(TypeName = "image")]
    public byte[] PHOTO { get; set; }

    [StringLength(256)]
    public string PHOTO_FILE_PATH { get; set; }

    public Guid? APPROVAL { get; set; }

    [ForeignKey("PERSONAL_ID")]
    [InverseProperty("EMPS_PHOTOs")]
    public virtual EMPS_PERSONAL PERSONAL { get; set; }
}
