/*
 * Maps dbo.VIEW_PAY_CONFIG_RD to a keyless EF Core type, one read-only row per profile and code,
 * with a factor, a linked pay item id and flag columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("VIEW_PAY_CONFIG_RD", Schema="dbo")]
    [Keyless]
    public class VIEW_PAY_CONFIG_RD
    {
        public int ID { get; set; }
        public Guid COM_ID { get; set; }

        public int PROFILE_ID { get; set; }
        public string? PROFILE_NAME { get; set; }

        public string? CODE{ get ; set; }

        public string? DESCRIPTION { get; set; }

        /// <summary>
        /// FACTOR is nullable, so a NULL column arrives as null rather than 0, and arithmetic on it
        /// yields null unless a default is applied first.
        /// </summary>
        [Column(TypeName="decimal(8, 4)")]
        public decimal? FACTOR { get; set; }

        public string? STATUS { get; set; }

        public int RD_PAYITEM_ID { get; set; }

        public char CPF { get; set; }

        public bool SDL { get; set; }

        public bool COMMFUND { get; set; }

        public int TAX { get; set; }

        public bool NPL { get; set; }

        public string? MSO { get; set; }

        public string? OT { get; set; }

        public bool NSP { get; set; }

        public VIEW_PAY_CONFIG_RD() 
        {

        }
    }
}
