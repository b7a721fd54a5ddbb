/*
 * Maps each PAY.PAYGROUP row to a link from an owner COM_ID to a PAY_CONFIG_PROFILE. The Index
 * attribute adds IX_PayGroupMaster_Tenantid on COM_ID for lookups by owner.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity {
    [Table("PAYGROUP", Schema = "PAY")]
    [Index("COM_ID", Name = "IX_PayGroupMaster_Tenantid")]
    public partial class PAYGROUP : BaseEntity
    {

        public int PAY_CONFIG { get; set; }

        public Guid COM_ID { get; set; }

        [ForeignKey("PAY_CONFIG")]
        [InverseProperty("PAYGROUPs")]
        public virtual PAY_CONFIG_PROFILE PAY_CONFIGNavigation { get; set; } = null!;
    }
}
