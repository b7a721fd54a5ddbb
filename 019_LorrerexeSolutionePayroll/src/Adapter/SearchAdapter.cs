/*
 * Empty adapter class whose only member is a parameterless constructor.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter {
	public class SearchAdapter {
		public SearchAdapter() { }
	}
}
