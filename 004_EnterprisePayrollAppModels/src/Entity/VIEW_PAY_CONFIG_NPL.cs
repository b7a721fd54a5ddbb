/*
 * Reads dbo.VIEW_PAY_CONFIG_NPL rows as keyless EF Core objects that can be queried but never
 * tracked, inserted or updated through the context; each row ties a profile and code to a factor,
 * a pay item id and flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("VIEW_PAY_CONFIG_NPL", Schema="dbo")]
    [Keyless]
    public class VIEW_PAY_CONFIG_NPL
    {
        public int ID { get; set; }
        public Guid COM_ID { get; set; }

        public int PROFILE_ID { get; set; }
        public string? PROFILE_NAME { get; set; }

        public string? CODE { get; set; }

        public string? DESCRIPTION { get; set; }

        /// <summary>
        /// decimal(8, 4) keeps four decimal places and four integer digits, so 1.5 reads back as
        /// 1.5000 and the largest value is 9999.9999.
        /// </summary>
        [Column(TypeName="decimal(8, 4)")]
        public decimal? FACTOR { get; set; }

        public string? STATUS { get; set; }

        public int PAYITEM_ID { get; set; }

        public char CPF { get; set; }

        public int TAX { get; set; }

        public string? GRP { get; set; }

        public string? MSO { get; set; }

        public bool SDL { get; set; }

        public bool COMMFUND { get; set; }

        public VIEW_PAY_CONFIG_NPL() 
        {

        }
    }
}
