/*
 * Reads dbo.VIEW_PAY_CONFIG_OT as keyless, read-only EF Core rows, each holding a profile and code
 * with a factor, tax and group values and boolean flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("VIEW_PAY_CONFIG_OT", Schema="dbo")]
    [Keyless]
    public class VIEW_PAY_CONFIG_OT
    {
        public int ID { get; set; }

        public Guid COM_ID { get; set; }

        public int PROFILE_ID { get; set; }

        public string? PROFILE_NAME { get; set; }

        public string? CODE{ get ; set; }

        public string? DESCRIPTION { get; set; }

        /// <summary>
        /// FACTOR is non-nullable here, unlike the NPL, RD and SHIFT views, so every row must
        /// supply a value; a NULL in this column makes materialization fail.
        /// </summary>
        [Column(TypeName="decimal(8, 4)")]
        public decimal FACTOR { get; set; }

        public string? STATUS { get; set; }

        public char CPF { get; set; }

        public int TAX { get; set; }

        public string? GRP { get; set; }

        public bool NPL { get; set; }

        public string? MSO { get; set; }

        public bool NSP { get; set; }

        public bool SDL { get; set; }

        public bool COMMFUND { get; set; }
        public VIEW_PAY_CONFIG_OT() 
        {

        }
    }
}
