/*
 * Maps dbo.VIEW_PAY_CONFIG_SHIFT to a keyless EF Core type; each read-only row holds a profile, a
 * code, an optional factor and a set of flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("VIEW_PAY_CONFIG_SHIFT", Schema="dbo")]
    [Keyless]
    public class VIEW_PAY_CONFIG_SHIFT
    {
        public int ID { get; set; }
        public Guid COM_ID { get; set; }

        public int PROFILE_ID { get; set; }
        public string? PROFILE_NAME { get; set; }

        public string? CODE{ get ; set; }

        public string? DESCRIPTION { get; set; }

        [Column(TypeName="decimal(8, 4)")]
        public decimal? FACTOR { get; set; }

        public string? STATUS { get; set; }

        public char CPF { get; set; }

        public int TAX { get; set; }

        public string? GRP { get; set; }

        public bool NPL { get; set; }

        /// <summary>
        /// MSO and OT are bool here, while the RD view reads them as strings, so this view must
        /// return bit-compatible values for these columns.
        /// </summary>
        public bool MSO { get; set; }

        public bool OT { get; set; }

        public bool NSP { get; set; }

        public bool SDL { get; set; }

        public bool COMMFUND { get; set; }

        public VIEW_PAY_CONFIG_SHIFT() 
        {

        }
    }
}
