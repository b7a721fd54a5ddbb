/*
 * Certified worker report shape, grouped by category code. It holds the certificate codes seen for
 * that category and one detail row per worker.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class CertifiedWorkerVM
    {
        public string CategoryCode { get; set; }
        public List<string> CertCodeList { get; set; }
        public List<CertifiedWorkerDetail> CertifiedWorkers { get; set; }
    }

    public class CertifiedWorkerDetail
    {
        public string EmpName { get; set; }
        public string WorkPermit { get; set; }
        public string FinNo { get; set; }
        public string DOB { get; set; }
        public string Nationality { get; set; }
        public string ResignDate { get; set; }
        /// <summary>
        /// Maps each certificate code to whether the worker holds it. The dates above are plain
        /// strings, so any formatting happens before they are stored.
        /// </summary>
        public Dictionary<string, bool> CertCodes { get; set; }
    }
}
