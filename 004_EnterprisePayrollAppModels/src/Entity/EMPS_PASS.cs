using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity;

/// <summary>
/// Type of Pass to Work: 
/// 1 = Work Permit, 2 = Dependent Pass, 3 = EP, 4 = EP for Spouse, 
/// 5 = Student Pass, 6 = Long Term Visit Pass (LTVP), 7 = Employment Pass for Entrepreneurs (EPE), 
/// 8 = PR, 9 = Form 11, 10 = Supplier, 11 = Employment Agent Pass (EAP), 12 = Personalised Employment Pass (PEP). 99= Others
/// </summary>
[Table("EMPS_PASS", Schema = "EMPS")]
public class EMPS_PASS : BaseEntity
{
    public Int32 PERSONAL_ID { get; set; }

    /// <summary>
    /// Holds one of the pass type codes in the class summary. A byte allows values 0 to 255, but
    /// only 1 to 12 and 99 are listed.
    /// </summary>
    public byte TYPE { get; set; }

    [Required]
    [StringLength(30)]
    public string PASS_NO { get; set; }

    [Column(TypeName = "date")]
    public DateTime? ISSUED_DATE { get; set; }

    /// <summary>
    /// This is the only date here kept with an offset and time. The others map to SQL date and drop
    /// the time.
    /// </summary>
    public DateTimeOffset EFFECTIVE_DATE { get; set; }

    [Column(TypeName = "date")]
    public DateTime? EXPIRE_DATE { get; set; }

    [Column(TypeName = "date")]
    public DateTime? CANCELLED_DATE { get; set; }

    public Guid? APPROVAL { get; set; }

    /// <summary>
    /// PERSONAL_ID is the foreign key, and the PERSONAL.EMPS_PASSes collection is its inverse.
    /// </summary>
    [ForeignKey("PERSONAL_ID")]
    [InverseProperty("EMPS_PASSes")]
    public virtual EMPS_PERSONAL PERSONAL { get; set; }
}
