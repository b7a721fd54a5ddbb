/*
 * One bank transaction row for an employee as MonthlyWagesRepo.GetBankTrxes reads it, with the
 * branch code taken from a lookup on the employee bank table.
 */
using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{
    public class BankTrx : BaseEntity
    {
        public string EMP_NO { get; set; }
        public decimal TRAN_AMT { get; set; }
        public string BANK_ID { get; set; }
        public string BANK_AC_NO { get; set; }
        public string BANK_BRANCH_CODE { get; set; }
        public string REMARKS { get; set; }
    }
}
