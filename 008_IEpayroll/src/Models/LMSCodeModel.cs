/*
 * Holds one code row: its category, code, mapping, description and redundancy value, all as
 * strings.
 */
using IEpayroll.Common;

namespace IEpayroll.Models
{
    public class LMSCodeModel
    {
        public string CATEGORY { get; set; }

        public string CODE { get; set; }

        public string MAPPING { get; set; }

        public string DESC { get; set; }

        public string REDUNDANCY { get; set; }
    }
}
