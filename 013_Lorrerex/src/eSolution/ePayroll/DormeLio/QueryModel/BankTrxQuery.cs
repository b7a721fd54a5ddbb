/*
 * Employee number and period that MonthlyWagesRepo.GetBankTrxes binds as @EMPNO and @Period.
 */
namespace Lorrerex.eSolution.ePayroll.DormeLio.QueryModel
{
    public class BankTrxQuery
    {
        public string EmployeeNo {get; set;}
        public string Period {get; set;}

        public BankTrxQuery()
        {
            
        }
    }

}
