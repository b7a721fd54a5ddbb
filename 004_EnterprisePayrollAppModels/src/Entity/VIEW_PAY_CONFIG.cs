/*
 * Maps rows of the dbo.VIEW_PAY_CONFIG view into a read-only EF Core query type, one object per
 * configuration value, with its profile, category and data type each given as both an id and a
 * name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("VIEW_PAY_CONFIG", Schema="dbo")]
    [Keyless]
    public class VIEW_PAY_CONFIG
    {
        public int TestOnlyKey { get; set; }

        public int PROFILE_ID { get; set; }

        public string PROFILE { get; set; }

        /// <summary>
        /// byte maps to a SQL tinyint, so category ids range from 0 to 255.
        /// </summary>
        public byte CATEGORY_ID { get; set; }

        public string CATEGORY { get; set; }

        public byte DATA_TYPE_ID { get; set;  }

        public string DATA_TYPE { get; set; }

        public string CODE{ get ; set; }

        public string NAME { get; set; }

        public string DESCRIPTION { get; set; }

        public string VALUE { get; set; }

        public string REMARKS { get; set; }

        public Guid COM_ID { get; set; }

        public VIEW_PAY_CONFIG()
        {

        }
    }
}
