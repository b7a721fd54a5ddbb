/*
 * Row shape for CertifiedWorkerRepo, where each row pairs an employee with one training record, so
 * an employee with several matching courses gives several rows.
 */
using System;
using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{


    public class CertifiedWorker : BaseEntity
    {
        public string EMP_NO { get; set; }
        public string EMP_NAME { get; set; }
        public string EMP_PASS_AC_NO { get; set; }
        public string NEW_IC { get; set; }
        public DateTime? DOB { get; set; }
        /// <summary>
        /// Filled from the nationality code's description, not the code; stays null when the left
        /// join finds no nationality entry.
        /// </summary>
        public string NATIONALITY { get; set; }
        public DateTime? TERMINATION_DATE { get; set; }
        public string CERT_CODE { get; set; }
        public string CATEGORY { get; set; }
    }
}
