using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for CFG_ROLE, the workflow roles given to an employee's user, and for the
    /// approval flows (CFG_APPROVAL) in which the employee approves.
    /// </summary>
    public class RoleDAL
    {
        public const string tablename = "CFG_ROLE";
        public RoleDAL() { }

        public DataTable LoadCfgRoleByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT EMP_NO, ROLE FROM CFG_ROLE WHERE EMP_NO = @EMP_NO ORDER BY ROLE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The modules and flows in which the employee is an approver, one row each.
        /// </summary>
        public DataTable LoadDistinctCfgRoleByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DISTINCT MODULE, FLOW FROM CFG_APPROVAL WHERE SUP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(Role obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO CFG_ROLE (EMP_NO, ROLE) VALUES (@EMP_NO, @ROLE)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
                        ,{dbconn.ParamSyntax + "ROLE", obj.ROLE}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(string EmpNo, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM CFG_ROLE WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Deletes the roles of the user's employee, or of the user ID itself when the user has no
        /// employee number.
        /// </summary>
        public void DeleteByQuery(string UserID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM CFG_ROLE WHERE EMP_NO IN (SELECT CASE WHEN ISNULL(EMP_NO, '') = '' THEN USERID ELSE EMP_NO END " +
                " FROM USER_PROFILE WHERE USERID = @USERID) OR EMP_NO = @USERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "USERID", UserID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
