/*
 * Worker movement report shape per accommodation address code. Check-ins and check-outs are held
 * in separate lists of worker details.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class WorkerMovementVM
    {
        public string AccomAddrCode { get; set; }
        public List<WorkerMovementDetail> CheckIns { get; set; }
        public List<WorkerMovementDetail> CheckOuts { get; set; }
    }

    /// <summary>
    /// Every field is a string, including the work permit dates and check-in and check-out values.
    /// TransferTo records where the worker moved to.
    /// </summary>
    public class WorkerMovementDetail
    {
        public string EmpName { get; set; }
        public string Nationality { get; set; }
        public string WorkPermit { get; set; }
        public string WorkPermitExpiry { get; set; }
        public string WorkPermitIssueDate { get; set; }
        public string AccomAddr { get; set; }
        public string CheckIn { get; set; }
        public string CheckOut { get; set; }
        public string TransferTo { get; set; }
    }
}
