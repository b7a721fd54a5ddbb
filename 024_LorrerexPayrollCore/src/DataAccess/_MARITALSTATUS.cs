using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	// --------------------------------------------------------------------------------
	/// <Header>
	///		<FileName>_MARITALSTATUS.cs</FileName>
	///		<DateCreated>01/01/2008</DateCreated>
	///		<Database>Payroll</Database>
	///		<Table>MARITALSTATUS</Table>
	///	</Header>
	// --------------------------------------------------------------------------------
	public abstract class _MARITALSTATUS : myDBConnect
	{
	}
}
