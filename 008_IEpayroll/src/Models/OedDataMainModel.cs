/*
 * Wraps a batch of OED employee records with sender details and the batch position, given as
 * currentBatch out of totalBatches.
 */
using System.Collections.Generic;

namespace IEpayroll.Models
{
    public class OedDataMainModel
    {
        public string dateSent { get; set; }

        public string uen { get; set; }

        public string requestorEmail { get; set; }

        public string requestorName { get; set; }

        public string emi { get; set; }

        public string batchID { get; set; }

        public int currentBatch { get; set; }

        public int totalBatches { get; set; }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<OedDataModel> oedData { get; set; }
    }
}
