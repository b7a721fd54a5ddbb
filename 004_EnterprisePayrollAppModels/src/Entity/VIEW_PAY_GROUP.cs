using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    /// <summary>
    /// Keyless view of a pay group's period: the pay configuration profile, the period and its
    /// first and last day.
    /// </summary>
    [Keyless]
    public class VIEW_PAY_GROUP
    {
        public int PAY_CONFIG_ID { get; set; }
        public string PERIOD { get; set; }
        public string NAME { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime START_DATE { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime END_DATE { get; set; }
    }
}
