using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// The EPF contribution rows the bank's EPF submission file (BBCD) is written from: the same
    /// employees, wages and contributions as the EPF return (EPFReturnDAL.GetReport).
    /// </summary>
    public class BbcdDAL : EPFReturnDAL
    {
        public DataTable Get(DbConnect dbconn, Dictionary<string, object> param, string tableName)
        {
            if (!param.ContainsKey("SortBy")) param["SortBy"] = "dbo.EMPLOYEE.EMP_NO"; // the BBCD page sends no sort
            return GetReport(dbconn, param, tableName);
        }
    }
}
