/*
 * Maps one row of the PAY.P_HTRX_PROCESS table through EF Core data annotations and ties it to a
 * TENANCY by COM_ID, to a PAY_CYCLE by CYCLE, and to ten child collections. Each child type points
 * back through its own RECORDNavigation property. The InverseProperty attributes name that
 * property, so EF Core pairs each collection with that one reference instead of inferring the
 * link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("P_HTRX_PROCESS", Schema = "PAY")]
    public class P_HTRX_PROCESS : BaseEntity
    {
        [Required]
        [StringLength(20)]
        public string PAYROLL_RECORD { get; set; }

        [Required]
        [StringLength(6)]
        public string PERIOD { get; set; }

        /// <summary>
        /// CYCLE is the foreign key behind CYCLENavigation; because it is a non-nullable int, every
        /// record must link to a PAY_CYCLE.
        /// </summary>
        public int CYCLE { get; set; }

        [Required]
        [StringLength(1)]
        public string STATUS { get; set; }
        public DateTimeOffset PROCESSED_DATE { get; set; }
        public int? APPROVAL { get; set; }
        public Guid COM_ID { get; set; }
        /// <summary>
        /// Every collection starts as an empty HashSet, so a freshly built record can take child
        /// rows through Add before it is saved, and it never holds a null collection.
        /// </summary>
        public P_HTRX_PROCESS()
        {
            BANKTRXes = new HashSet<BANKTRX>();
            P_HTRX_ALLOWs = new HashSet<P_HTRX_ALLOW>();
            P_HTRX_CPFs = new HashSet<P_HTRX_CPF>();
            P_HTRX_LEAVEs = new HashSet<P_HTRX_LEAVE>();
            P_HTRX_NPL_DAYs = new HashSet<P_HTRX_NPL_DAY>();
            P_HTRX_NPL_HOURs = new HashSet<P_HTRX_NPL_HOUR>();
            P_HTRX_OTs = new HashSet<P_HTRX_OT>();
            P_HTRX_RDs = new HashSet<P_HTRX_RD>();
            P_HTRX_SHIFTs = new HashSet<P_HTRX_SHIFT>();
            P_HTRX_WAGEs = new HashSet<P_HTRX_WAGE>();
        }

        [ForeignKey("COM_ID")]
        [InverseProperty("P_HTRX_PROCESSes")]
        public virtual TENANCY? COM { get; set; }
        [ForeignKey("CYCLE")]
        [InverseProperty("P_HTRX_PROCESSes")]
        public virtual PAY_CYCLE CYCLENavigation { get; set; } = null!;
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<BANKTRX> BANKTRXes { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_ALLOW> P_HTRX_ALLOWs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_CPF> P_HTRX_CPFs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_LEAVE> P_HTRX_LEAVEs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_NPL_DAY> P_HTRX_NPL_DAYs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_NPL_HOUR> P_HTRX_NPL_HOURs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_OT> P_HTRX_OTs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_RD> P_HTRX_RDs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_SHIFT> P_HTRX_SHIFTs { get; set; }
        [InverseProperty("RECORDNavigation")]
        public virtual ICollection<P_HTRX_WAGE> P_HTRX_WAGEs { get; set; }

    }
}
