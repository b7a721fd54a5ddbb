/*
 * Describes pay-item configuration rows as a keyless EF Core type that is queried, never saved. It
 * has no Table attribute, so the view or table it reads is named by EF Core convention or model
 * configuration. Its annotations set maximum lengths and required columns, which both EF Core and
 * DataAnnotations validation read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]
    public class VIEW_PAY_CONFIG_PAY_ITEM
    {
        public int ID { get; set; }
        public Guid COM_ID { get; set; }

        public int PROFILE_ID { get; set; }

        [Required]
        [StringLength(50)]
        public string? PROFILE_NAME { get; set; }

        [Required]
        [StringLength(5)]
        public string? CATEGORY { get; set; }

        [StringLength(25)]
        public string? CODE{ get ; set; }

        [StringLength(100)]
        public string? DESCRIPTION { get; set; }

        [Column(TypeName="decimal(8, 4)")]
        public decimal? FACTOR { get; set; }

        [StringLength(1)]
        public string? STATUS { get; set; }

        [StringLength(1)]
        public decimal RD_RATE { get; set; }

        /// <summary>
        /// Unlike the char CPF in the other views, CPF here is a one-character string, so code must
        /// compare it with strings, not char literals.
        /// </summary>
        [Required]
        [StringLength(1)]
        public string CPF { get; set; }

        public int TAX { get; set; }

        [StringLength(1)]
        public string? GRP { get; set; }

        [Required]
        [StringLength(1)]
        public string NPL { get; set; }

        [Required]
        [StringLength(1)]
        public string MSO { get; set; }

        [StringLength(1)]
        public string? OT { get; set; }

        public VIEW_PAY_CONFIG_PAY_ITEM() 
        {

        }
    }
}
