/*
 * Read-only shape for bank transaction rows that pairs the EE and ER bank code, branch, account
 * and currency with the amounts. Keyless means EF Core can query it but never tracks or saves its
 * instances.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]
    public  class VIEW_BANKTRX
    {
        public int ID { get; set; }
        public int RECORD { get; set; }

        [StringLength(10)]
        public string BANK_CODE_EE { get; set; }

        [StringLength(5)]
        public string BRANCH_EE { get; set; }

        [StringLength(30)]
        public string AC_NO_EE { get; set; }
        public byte CURRENCY_EE { get; set; }

        [StringLength(10)]
        public string BANK_CODE_ER { get; set; }

        [StringLength(5)]
        public string BRANCH_ER { get; set; }

        [Required]
        [StringLength(30)]
        public string AC_NO_ER { get; set; }
        public byte CURRENCY_ER { get; set; }
        public int TRANSACT_CURRENCY { get; set; }

        /// <summary>
        /// The exchange rate comes back as text of up to ten characters, so it must be parsed
        /// before any arithmetic.
        /// </summary>
        [Required]
        [StringLength(10)]
        public string TRANSACT_EX_RATE { get; set; }
        /// <summary>
        /// decimal(18, 6) keeps six digits after the point for each amount.
        /// </summary>
        [Column(TypeName = "decimal(18, 6)")]
        public decimal TRANSACT_AMT { get; set; }
        [Column(TypeName = "decimal(18, 6)")]
        public decimal LOCAL_AMT { get; set; }
        [Column(TypeName = "decimal(18, 6)")]
        public decimal CONSOLIDATE_AMT { get; set; }
    }
}
