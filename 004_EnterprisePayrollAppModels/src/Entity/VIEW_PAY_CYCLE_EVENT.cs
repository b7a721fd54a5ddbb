/*
 * Maps pay cycle events to a keyless EF Core type that pairs a cycle id and name with an event
 * code, a description and an integer FREQ; without a Table attribute, its source is named by
 * convention.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Keyless]
    public class VIEW_PAY_CYCLE_EVENT
    {
        public int CYCLE_ID { get; set; }

        [Required]
        [StringLength(50)]
        public string? CYCLE { get; set; }

        [Required]
        [StringLength(12)]
        public string EVENT_CODE { get; set; }

        [Required]
        [StringLength(50)]
        public string EVENT_DESCRIPTION { get; set; }

        public int FREQ { get; set; }
    }
}
