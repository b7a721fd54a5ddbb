using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for SETUP, the employee self-service logins: one row per employee with the name,
    /// the e-mail address and the company database (LOGIN_DB) the login belongs to.
    /// </summary>
    public class SetupDAL
    {
        public const string tablename = "SETUP";
        public SetupDAL() { }

        public int IsEmployeeInSetup(Employee employee, DbConnect dbconn)
        {
            return IsEMSInSetupDB(employee.No, dbconn);
        }

        public int IsEMSInSetupDB(string EmpNo, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM SETUP WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// Adds the employee's login in the current company database.
        /// </summary>
        public void InsertSetupFromEMS(Employee employee, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO SETUP (EMP_NO, EMP_NAME, LOGIN_DB, EMAIL) VALUES (@EMP_NO, @EMP_NAME, DB_NAME(), @EMAIL)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", employee.No}
                        ,{dbconn.ParamSyntax + "EMP_NAME", employee.EmpName}
                        ,{dbconn.ParamSyntax + "EMAIL", employee.Address.Email}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void InsertSetupFromEMSDB(string EmpNo, string EmpName, string LoginDB, string Email, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO SETUP (EMP_NO, EMP_NAME, LOGIN_DB, EMAIL) VALUES (@EMP_NO, @EMP_NAME, @LOGIN_DB, @EMAIL)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                        ,{dbconn.ParamSyntax + "EMP_NAME", EmpName}
                        ,{dbconn.ParamSyntax + "LOGIN_DB", LoginDB}
                        ,{dbconn.ParamSyntax + "EMAIL", Email}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Saves the employee's e-mail address on the login.
        /// </summary>
        public void UpdateSetupFromEMS(Employee employee, DbConnect dbconn)
        {
            UpdateSetupFromEMSDB(employee.No, employee.Address.Email, dbconn);
        }

        public void UpdateSetupFromEMSDB(string EmpNo, string Email, DbConnect dbconn)
        {
            string strSQL = "UPDATE SETUP SET EMAIL = @EMAIL WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMAIL", Email}
                        ,{dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Refreshes the name on the login and points it at the current company database.
        /// </summary>
        public void UpdateSetupFromDetail(Employee employee, DbConnect dbconn)
        {
            string strSQL = "UPDATE SETUP SET EMP_NAME = @EMP_NAME, LOGIN_DB = DB_NAME() WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NAME", employee.EmpName}
                        ,{dbconn.ParamSyntax + "EMP_NO", employee.No}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateSetupFromDetailDB(string LoginDB, string EmpName, string EmpNo, DbConnect dbconn)
        {
            string strSQL = "UPDATE SETUP SET EMP_NAME = @EMP_NAME, LOGIN_DB = @LOGIN_DB WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NAME", EmpName}
                        ,{dbconn.ParamSyntax + "LOGIN_DB", LoginDB}
                        ,{dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteSetupFromDetailDB(string EmpNo, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM SETUP WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
