using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
	public partial class EmployeeDAL
	{

	}
}
