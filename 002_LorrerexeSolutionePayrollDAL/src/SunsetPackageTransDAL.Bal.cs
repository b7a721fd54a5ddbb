using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class SunsetPackageTransDAL
    {
        /// <summary>
        /// The employees in service in the period (hired by its end, not terminated before its
        /// start) with their yearly working hours (WKS), for EmployeeBAL.GenerateSunsetTransaction.
        /// </summary>
        public DataTable GenerateSunsetPackageData(Sunset obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT EMP_NO, ISNULL(HRS_WORK_PERYEAR, 0) WKS FROM EMPLOYEE WHERE CONVERT(VARCHAR(6), HIRED_DATE, 112) <= @PERIOD " +
                " AND (TERMINATION_DATE IS NULL OR CONVERT(VARCHAR(6), TERMINATION_DATE, 112) >= @PERIOD) ORDER BY EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PERIOD", obj.Period.Value}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
