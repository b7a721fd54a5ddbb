using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// AllowanceDAL members the BAL (EmployeeBAL, AllowanceBAL) uses.
    /// </summary>
    public partial class AllowanceDAL
    {
        /// <summary>
        /// The latest period (yyyyMM) of the employee service records, or "" when there are none.
        /// </summary>
        public string GetPeriodByEmpNo(DbConnect dbconn)
        {
            object result = null;
            dbconn.ExecuteScalar("SELECT MAX(PERIOD) FROM EMPSERV", dbconn.dbTrans, ref result);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }
    }
}
