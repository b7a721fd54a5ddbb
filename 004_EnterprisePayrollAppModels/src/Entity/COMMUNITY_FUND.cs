/*
 * Maps a PAY.COMMUNITY_FUND header row, a required code and description owned by a TENANCY through
 * COM_ID. Its detail rows refer back to it through their FUND key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMMUNITY_FUND", Schema = "PAY")]
    public class COMMUNITY_FUND : BaseEntity
    {
        public COMMUNITY_FUND()
        {
            // Created empty so detail rows can be added to a new fund before it is saved.
            COMMUNITY_FUND_DETAILs = new HashSet<COMMUNITY_FUND_DETAIL>();
        }

        [Required]
        [StringLength(12)]
        public string CODE { get; set; }        
        [Required]
        [StringLength(50)]
        public string DESCRIPTION { get; set; }
        public Guid COM_ID { get; set; }

        [ForeignKey("COM_ID")]
        [InverseProperty("COMMUNITY_FUNDs")]
        public virtual TENANCY COM { get; set; }
        [InverseProperty("FUNDNavigation")]
        public virtual ICollection<COMMUNITY_FUND_DETAIL> COMMUNITY_FUND_DETAILs { get; set; }
    }
}
