/*
 * Groups LMS report sections into lists by part, plus Annex A sections and an error message.
 */
using System.Collections.Generic;

namespace IEpayroll.Models
{
    public class LMSReportOutputModel
    {
        /// <summary>
        /// These are public fields, not properties, and each list is null until assigned.
        /// </summary>
        public List<LMSSectionModel> part1A;
        public List<LMSSectionModel> part1B;
        public List<LMSSectionModel> part2;
        public List<LMSSectionModel> part4A;
        public List<LMSSectionModel> part4B;
        public List<LMSSectionModel> part4C;
        public List<LMSSectionModel> part4D;
        public List<LMSAnnexASectionModel> annexA;
        public string ErrorMsg{ get; set; }
    }
}
