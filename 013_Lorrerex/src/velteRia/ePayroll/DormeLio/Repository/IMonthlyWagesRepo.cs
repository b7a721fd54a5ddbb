using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// A repository interface to fetch data from the server database.  
    /// </summary>
    public interface IMonthlyWagesRepo
    {
        /// <summary>
        /// This method is used to fetch Employee model classes from the server database according to the request query model class.
        /// </summary>
        IEnumerable<Employee> GetEmps(MonthlyWagesQuery query);

        /// <summary>
        /// This method is used to fetch EmpMisc model classes from the server database according to the request query model class.
        /// </summary>
        IEnumerable<EmpMisc> GetEmpMiscs(MonthlyWagesQuery query);

        /// <summary>
        /// This method is used to fetch BankTrx model classes from the server database according to the request query model class.
        /// </summary>
        IEnumerable<BankTrx> GetBankTrxes(BankTrxQuery query);
    }
}
