using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for SUNSET_TRANS, the sunset package transactions of a period: per employee the
    /// work hours, the status (F draft, P processed) and, once processed, the allowance code and
    /// amount of the package paid.
    /// </summary>
    public partial class SunsetPackageTransDAL
    {
        public const string tablename = "SUNSET_TRANS";
        public SunsetPackageTransDAL() { }

        /// <summary>
        /// The period's transactions with the employee name and the package of the employee's
        /// employment type, scheme and tier (AUTOID is the transaction ID).
        /// </summary>
        public DataTable GetSunsetPackageData(Sunset obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT T.ID AS AUTOID, T.EMP_NO, E.EMP_NAME, T.PERIOD, T.WORK_HOURS, T.STATUS, ISNULL(T.ALLOW_CODE, '') ALLOW_CODE, ISNULL(T.AMOUNT, 0) AMOUNT " +
                " FROM SUNSET_TRANS T INNER JOIN EMPLOYEE E ON E.EMP_NO = T.EMP_NO WHERE T.PERIOD = @PERIOD ORDER BY T.EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PERIOD", obj.Period.Value}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The employees that already have a transaction in the period.
        /// </summary>
        public DataTable GetByPeriod(Sunset obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT EMP_NO FROM SUNSET_TRANS WHERE PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PERIOD", obj.Period.Value}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadSunsetPacakgeByID(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM SUNSET_TRANS WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(Sunset obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO SUNSET_TRANS (EMP_NO, PERIOD, WORK_HOURS, STATUS) VALUES (@EMP_NO, @PERIOD, @WORK_HOURS, @STATUS)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.Period.Value}
                        ,{dbconn.ParamSyntax + "WORK_HOURS", obj.WORK_HOURS}
                        ,{dbconn.ParamSyntax + "STATUS", obj.IsCheck}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Marks the transaction obj.AUTOID with the status obj.IsCheck and the allowance paid.
        /// </summary>
        public void UpdateStatusByID(Sunset obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE SUNSET_TRANS SET STATUS = @STATUS, ALLOW_CODE = @ALLOW_CODE, AMOUNT = @AMOUNT WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "STATUS", obj.IsCheck}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE}
                        ,{dbconn.ParamSyntax + "AMOUNT", obj.AMOUNT}
                        ,{dbconn.ParamSyntax + "ID", obj.AUTOID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteByAutoID(int ID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM SUNSET_TRANS WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
