using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for MIDMONTH_PAYROLL, the mid-month payment rules: per department and benefit
    /// scheme, a basic salary range (BS_MIN to BS_MAX) and the mid-month amount; CHECKED marks the
    /// rules in use.
    /// </summary>
    public class MidMonthPayrollDAL
    {
        public const string tablename = "MIDMONTH_PAYROLL";
        public MidMonthPayrollDAL() { }

        /// <summary>
        /// The rules of the department (every department when DEPARTMENT_CODE is empty).
        /// </summary>
        public DataTable GetAll(MidMonthPayroll obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, DEPARTMENT_CODE, BENEFIT, BS_MIN, BS_MAX, MID_MONTH_AMT, CHECKED, PERIOD, CYCLE, USERID FROM MIDMONTH_PAYROLL " +
                " WHERE (@DEPARTMENT_CODE = '' OR DEPARTMENT_CODE = @DEPARTMENT_CODE) ORDER BY DEPARTMENT_CODE, BENEFIT, BS_MIN";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DEPARTMENT_CODE", obj.DEPARTMENT_CODE ?? string.Empty}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The rules in use.
        /// </summary>
        public DataTable GetAllByChecked(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, DEPARTMENT_CODE, BENEFIT, BS_MIN, BS_MAX, MID_MONTH_AMT, CHECKED, PERIOD, CYCLE, USERID FROM MIDMONTH_PAYROLL " +
                " WHERE CHECKED = '1' ORDER BY DEPARTMENT_CODE, BENEFIT, BS_MIN";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable GetByID(MidMonthPayroll obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, DEPARTMENT_CODE, BENEFIT, BS_MIN, BS_MAX, MID_MONTH_AMT, CHECKED, PERIOD, CYCLE, USERID FROM MIDMONTH_PAYROLL WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// How many rules the department and benefit already have for the same salary range.
        /// </summary>
        public int CheckData(MidMonthPayroll obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM MIDMONTH_PAYROLL WHERE DEPARTMENT_CODE = @DEPARTMENT_CODE AND BENEFIT = @BENEFIT " +
                " AND BS_MIN = @BS_MIN AND BS_MAX = @BS_MAX";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DEPARTMENT_CODE", obj.DEPARTMENT_CODE}
                        ,{dbconn.ParamSyntax + "BENEFIT", obj.BENEFIT}
                        ,{dbconn.ParamSyntax + "BS_MIN", obj.BS_MIN}
                        ,{dbconn.ParamSyntax + "BS_MAX", obj.BS_MAX}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        public void Insert(MidMonthPayroll obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO MIDMONTH_PAYROLL (DEPARTMENT_CODE, BENEFIT, BS_MIN, BS_MAX, MID_MONTH_AMT, CHECKED, PERIOD, CYCLE, USERID) " +
                " VALUES (@DEPARTMENT_CODE, @BENEFIT, @BS_MIN, @BS_MAX, @MID_MONTH_AMT, @CHECKED, @PERIOD, @CYCLE, @USERID)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateByID(MidMonthPayroll obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE MIDMONTH_PAYROLL SET DEPARTMENT_CODE = @DEPARTMENT_CODE, BENEFIT = @BENEFIT, BS_MIN = @BS_MIN, BS_MAX = @BS_MAX, " +
                " MID_MONTH_AMT = @MID_MONTH_AMT, CHECKED = @CHECKED, PERIOD = @PERIOD, CYCLE = @CYCLE, USERID = @USERID WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = GetParam(obj, dbconn);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteByID(MidMonthPayroll obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM MIDMONTH_PAYROLL WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> GetParam(MidMonthPayroll obj, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DEPARTMENT_CODE", obj.DEPARTMENT_CODE}
                        ,{dbconn.ParamSyntax + "BENEFIT", obj.BENEFIT}
                        ,{dbconn.ParamSyntax + "BS_MIN", obj.BS_MIN}
                        ,{dbconn.ParamSyntax + "BS_MAX", obj.BS_MAX}
                        ,{dbconn.ParamSyntax + "MID_MONTH_AMT", obj.MID_MONTH_AMT}
                        ,{dbconn.ParamSyntax + "CHECKED", obj.CHECKED}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.PERIOD}
                        ,{dbconn.ParamSyntax + "CYCLE", obj.CYCLE}
                        ,{dbconn.ParamSyntax + "USERID", obj.USERID}
            };
        }
    }
}
