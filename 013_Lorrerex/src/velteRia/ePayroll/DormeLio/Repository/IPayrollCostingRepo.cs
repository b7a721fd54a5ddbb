using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// A repository interface to fetch data from the server database.  
    /// </summary>
    public interface IPayrollCostingRepo
    {
        /// <summary>
        /// This method is used to fetch JobsheetTrans model classes from the server database according to the request query model class.
        /// </summary>        
        IEnumerable<JobsheetTran> GetJobsheetTrans(PayrollCostingQuery query);

        /// <summary>
        /// This method is used to fetch PayheadTrans model classes from the server database according to the request query model class.
        /// </summary>        
        IEnumerable<Phtrx> GetPhtrxs(PayrollCostingQuery query);

        /// <summary>
        /// This method is used to fetch AllowCode values from the server database according to the requested group code.
        /// </summary>        
        IEnumerable<string> GetAllowCodeByGroupCode(string gorupCode);

        /// <summary>
        /// This method is used to fetch Employee model classes from the server database according to the request query model class.
        /// </summary>     
        IEnumerable<Employee> GetEmps(PayrollCostingQuery query);
    }
}
