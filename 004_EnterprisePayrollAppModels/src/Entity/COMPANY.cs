/*
 * Maps a PAY.COMPANY row owned by a TENANCY through COM_ID. It is the parent of the company's
 * addresses, bank accounts, contact people, statutory values, EMPS_CONTRACT rows, pay items and
 * report types. Each of those child types carries a COMPANYNavigation property, which the
 * InverseProperty attributes here pair with the matching collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("COMPANY", Schema = "PAY")]
    public class COMPANY: BaseEntity
    {
        public COMPANY()
        {
            // All seven collections start empty, so children can be added to a new company without
            // null checks.
            COMPANY_ADDRESSes = new HashSet<COMPANY_ADDRESS>();
            COMPANY_BANKs = new HashSet<COMPANY_BANK>();
            COMPANY_CONTACT_People = new HashSet<COMPANY_CONTACT_PERSON>();
            COMPANY_STATUTORies = new HashSet<COMPANY_STATUTORY>();
            EMPS_CONTRACTs = new HashSet<EMPS_CONTRACT>();
            PAY_ITEMs = new HashSet<PAY_ITEM>();
            REPORT_TYPEs = new HashSet<REPORT_TYPE>();
        }

        [Required]
        [StringLength(12)]
        public string CODE { get; set; }       
        [Required]
        [StringLength(100)]
        public string NAME { get; set; }
        [StringLength(30)]
        public string REG_NO { get; set; }
        /// <summary>
        /// REG_TYPE is nullable and may be left unset, as may APPROVAL below, while COUNTRY must
        /// hold a value.
        /// </summary>
        public int? REG_TYPE { get; set; }
        public Guid COM_ID { get; set; }
        public byte COUNTRY { get; set; }
        /// <summary>
        /// Mapped to the SQL Server image type, so the logo is kept as raw bytes.
        /// </summary>
        [Column(TypeName = "image")]
        public byte[] LOGO { get; set; }
        public Guid? APPROVAL { get; set; }

        [ForeignKey("COM_ID")]
        [InverseProperty("COMPANies")]
        public virtual TENANCY COM { get; set; }
        [InverseProperty("COMPANYNavigation")]
        public virtual ICollection<COMPANY_ADDRESS> COMPANY_ADDRESSes { get; set; }
        [InverseProperty("COMPANYNavigation")]
        public virtual ICollection<COMPANY_BANK> COMPANY_BANKs { get; set; }
        [InverseProperty("COMPANYNavigation")]
        public virtual ICollection<COMPANY_CONTACT_PERSON> COMPANY_CONTACT_People { get; set; }
        [InverseProperty("COMPANYNavigation")]
        public virtual ICollection<COMPANY_STATUTORY> COMPANY_STATUTORies { get; set; }
        [InverseProperty("COMPANYNavigation")]
        public virtual ICollection<EMPS_CONTRACT> EMPS_CONTRACTs { get; set; }
        [InverseProperty("COMPANYNavigation")]
        public virtual ICollection<PAY_ITEM> PAY_ITEMs { get; set; }
        [InverseProperty("COMPANYNavigation")]
        public virtual ICollection<REPORT_TYPE> REPORT_TYPEs { get; set; }
    }
}
