/*
 * Keyless, read-only view of a company's bank accounts: bank code, branch, account number,
 * currency, reference and particulars, linked to the company by the COMPANY integer.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]
    public class VIEW_COMPANY_BANK
    {
        public int COMPANY { get; set; }
        public byte TYPE { get; set; }
        public int BANK { get; set; }
        [StringLength(10)]
        public string CODE { get; set; }

        [StringLength(5)]
        public string BRANCH { get; set; }

        [Required]
        [StringLength(30)]
        public string ACCOUNT_NO { get; set; }

        public byte CURRENCY { get; set; }

        /// <summary>
        /// ACTIVE is a single-character flag, so filtering on it compares strings rather than
        /// booleans.
        /// </summary>
        [Required]
        [StringLength(1)]
        public string ACTIVE { get; set; }

        [StringLength(100)]
        public string REFERENCE { get; set; }

        [StringLength(100)]
        public string PARTICULAR { get; set; }
    }
}
