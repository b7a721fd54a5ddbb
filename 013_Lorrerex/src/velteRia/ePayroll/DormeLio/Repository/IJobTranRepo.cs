using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// A repository interface to fetch data from the server database.  
    /// </summary>
    public interface IJobTranRepo
    {
        /// <summary>
        /// This method is used to fetch Employee model classes from the server database according to the request query model class.
        /// </summary>        
        IEnumerable<Employee> GetEmps(JobTranQuery query);

        /// <summary>
        /// This method is used to fetch PayheadTrans model classes from the server database according to the request query model class.
        /// </summary>        
        IEnumerable<Phtrx> GetPhtrxs(JobTranQuery query);

        /// <summary>
        /// This method is used to fetch JobsheetTrans model classes from the server database according to the request query model class.
        /// </summary>        
        IEnumerable<JobsheetTran> GetJobsheetTrans(JobTranQuery query);

        /// <summary>
        /// This method is used to fetch AllowCode values from the server database according to the requested group code.
        /// </summary>        
        IEnumerable<string> GetAllowCodeByGroupCode(string gorupCode);

        /// <summary>
        /// This method is used to fetch EmpMiscs model classes from the server database according to the request query model class.
        /// </summary>        
        IEnumerable<EmpMisc> GetEmpMiscs(JobTranQuery query);

        /// <summary>
        /// This method is used to fetch JobGrade model classes from the server database.
        /// </summary>    
        IEnumerable<string> GetGeneralWorkerGrades();
    }
}
