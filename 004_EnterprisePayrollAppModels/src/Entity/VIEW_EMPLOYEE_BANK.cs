/*
 * Keyless, read-only counterpart of VIEW_COMPANY_BANK for employees, linked by PERSONAL_ID instead
 * of COMPANY.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]

    public class VIEW_EMPLOYEE_BANK
    {
        public int PERSONAL_ID { get; set; }
        /// <summary>
        /// TYPE is an int here but a byte in VIEW_COMPANY_BANK, and ACCOUNT_NO is optional here but
        /// required there, so the two shapes cannot share one mapping unchanged.
        /// </summary>
        public int TYPE { get; set; }
        public int BANK { get; set; }

        [StringLength(10)]
        public string CODE { get; set; }

        [StringLength(5)]
        public string BRANCH { get; set; }

        [StringLength(30)]
        public string ACCOUNT_NO { get; set; }
        public byte CURRENCY { get; set; }

        [Required]
        [StringLength(1)]
        public string ACTIVE { get; set; }

        [StringLength(100)]
        public string REFERENCE { get; set; }

        [StringLength(100)]
        public string PARTICULAR { get; set; }
    }
}
