using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// A repository interface to fetch employee data from the server database.
    /// </summary>
    public interface IEmployeeRepo
    {
        IEnumerable<Employee> GetEmps(EmployeeQuery query);

        IEnumerable<EmpMisc> GetEmpMiscs(EmployeeQuery query);
    }
}
