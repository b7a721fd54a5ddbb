/*
 * Keyless, read-only view of a company's code, name, registration, tenancy COM_ID, country and
 * logo, queried through EF Core without change tracking.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]
    public class VIEW_COMPANY
    {
        public int ID { get; set; }
        [Required]
        [StringLength(12)]
        public string CODE { get; set; }

        [Required]
        [StringLength(100)]
        public string NAME { get; set; }

        [StringLength(30)]
        public string REG_NO { get; set; }
        public int? REG_TYPE { get; set; }
        public Guid COM_ID { get; set; }
        public byte COUNTRY_ID { get; set; }

        [StringLength(56)]
        public string COUNTRY { get; set; }

        /// <summary>
        /// The image column type maps the logo to a raw byte array, and a company stored without
        /// one yields null.
        /// </summary>
        [Column(TypeName = "image")]
        public byte[] LOGO { get; set; }
    }
}
