/*
 * Holds one general-ledger posting line in one of two shapes, chosen by constructor: a payout line
 * with pay item code, category and amount, or a job line with job number, task, pay category and
 * amount. Both store the posting date as text and record batch number, line number and batch
 * total.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [Serializable]
    public class GLCOSCO
    {
        public int EntryNo { get; set; }
        public string PostingDate { set; get; }
        public string EntryType { set; get; }
        public string JobNo { set; get; }
        public string JobTaskNo { set; get; }
        public string JobPayCategory { set; get; }
        public decimal JobAmount { set; get; }
        public string PayItemCode { get; set; }
        public string Category { get; set; }
        public decimal PayItemAmount { set; get; }
        public int BatchNo { get; set; }
        public int BatchLineNo { get; set; }
        public int BatchTotalNos { get; set; }
        /// <summary>
        /// Leaves every string null and every number zero, including EntryType and PostingDate.
        /// </summary>
        public GLCOSCO()
        {
        }
        /// <summary>
        /// For deduction and payout using paySetupItems
        /// </summary>
        /// <param name="postingDate"></param>
        /// <param name="payItemCode"></param>
        /// <param name="category"></param>
        /// <param name="payItemAmount"></param>
        /// <param name="batchNo"></param>
        /// <param name="batchLineNo"></param>
        /// <param name="batchTotalNos"></param>
        public GLCOSCO(DateTime postingDate, string payItemCode, string category, decimal payItemAmount,
            int batchNo, int batchLineNo, int batchTotalNos)
        {
            PostingDate = postingDate.ToString("yyyy-MM-dd");
            EntryType = ApiEntryType.Payout.ToString();
            PayItemCode = payItemCode;
            Category = category;
            PayItemAmount = payItemAmount;
            BatchNo = batchNo;
            BatchLineNo = batchLineNo;
            BatchTotalNos = batchTotalNos;
        }
        /// <summary>
        /// For gross using JobList
        /// </summary>
        /// <param name="postingDate"></param>
        /// <param name="jobNo"></param>
        /// <param name="jobTaskNo"></param>
        /// <param name="jobPayCategory"></param>
        /// <param name="jobAmount"></param>
        /// <param name="batchNo"></param>
        /// <param name="batchLineNo"></param>
        /// <param name="batchTotalNos"></param>
        public GLCOSCO(DateTime postingDate, string jobNo, string jobTaskNo, string jobPayCategory, decimal jobAmount,
            int batchNo, int batchLineNo, int batchTotalNos)
        {
            PostingDate = postingDate.ToString("yyyy-MM-dd");
            EntryType = ApiEntryType.Job.ToString();
            JobNo = jobNo;
            JobTaskNo = jobTaskNo;
            JobPayCategory = jobPayCategory;
            JobAmount = jobAmount;
            BatchNo = batchNo;
            BatchLineNo = batchLineNo;
            BatchTotalNos = batchTotalNos;
        }
    }
}
