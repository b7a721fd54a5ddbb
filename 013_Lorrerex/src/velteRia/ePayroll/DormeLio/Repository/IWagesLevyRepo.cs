using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// A repository interface to fetch data from the server database.  
    /// </summary>
    public interface IWagesLevyRepo
    {
        /// <summary>
        /// This method is used to fetch Employee model classes from the server database according to the request query model class.
        /// </summary>
        IEnumerable<Employee> GetEmps(WagesLevyQuery query);

        /// <summary>
        /// This method is used to fetch JobsheetTran model classes from the server database according to the request query model class.
        /// </summary>
        IEnumerable<JobsheetTran> GetJobsheetTrans(WagesLevyQuery query);

        /// <summary>
        /// This method is used to fetch Phtrx model classes from the server database according to the request query model class.
        /// </summary>
        IEnumerable<Phtrx> GetPhtrxs(WagesLevyQuery query);
    }
}
