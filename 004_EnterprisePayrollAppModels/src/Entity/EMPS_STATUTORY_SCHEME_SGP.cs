/*
 * Maps each EMPS.EMPS_STATUTORY_SCHEME_SGP row to the scheme numbers in force for one employee
 * from EFFECTIVE_DATE. It links to EMPS_PERSONAL through PERSONAL_ID and that entity's
 * EMPS_STATUTORY_SCHEME_SGPs collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity {

    [Table("EMPS_STATUTORY_SCHEME_SGP", Schema = "EMPS")]
    public partial class EMPS_STATUTORY_SCHEME_SGP :  BaseEntity
    {

        public int PERSONAL_ID { get; set; }

        public int CPF_SCHEME { get; set; }

        public int LEVY_SCHEME { get; set; }

        /// <summary>
        /// Both COMM_SCHEME values are nullable, while CPF_SCHEME and LEVY_SCHEME always hold a
        /// number.
        /// </summary>
        public int? COMM_SCHEME1 { get; set; }

        public int? COMM_SCHEME2 { get; set; }

        public DateTime EFFECTIVE_DATE { get; set; }

        public Guid? APPROVAL { get; set; }

        [ForeignKey("PERSONAL_ID")]
        [InverseProperty("EMPS_STATUTORY_SCHEME_SGPs")]
        public virtual EMPS_PERSONAL PERSONAL { get; set; } = null!;
    }
}
