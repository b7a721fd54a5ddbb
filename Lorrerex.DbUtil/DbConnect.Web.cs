using System.Data;

namespace Lorrerex.DbUtil
{
    public partial class DbConnect
    {
        /// <summary>
        /// Runs a stored procedure that takes no parameters and returns no rows (the payslip's
        /// work-table truncation).
        /// </summary>
        public bool ExecuteStoredProcedure(string procedure)
        {
            return Execute(procedure, null, null, CommandType.StoredProcedure);
        }
    }
}
