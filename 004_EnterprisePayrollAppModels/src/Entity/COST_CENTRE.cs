/*
 * Maps a cost centre row in the EMPS schema rather than PAY. It holds a required code, an optional
 * percentage, cap and criteria, and the EMPS_EMPLOYMENT rows that point to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COST_CENTRE", Schema = "EMPS")]
    public class COST_CENTRE: BaseEntity
    {
        public COST_CENTRE()
        {
            EMPS_EMPLOYMENTs = new HashSet<EMPS_EMPLOYMENT>();
        }

        [Required]
        [StringLength(20)]
        public string CODE { get; set; }        
        [StringLength(50)]
        public string DESCRIPTION { get; set; }
        /// <summary>
        /// Four decimal places, so a PERCENT of 12.5 is stored as 12.5000.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? PERCENT { get; set; }
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? CAP { get; set; }
        public int? CRITERIA { get; set; }
        public Guid COM_ID { get; set; }

        [InverseProperty("COST_CENTRENavigation")]
        public virtual ICollection<EMPS_EMPLOYMENT> EMPS_EMPLOYMENTs { get; set; }
    }
}
