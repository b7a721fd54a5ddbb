using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for ALLOWMAPPING, the allowance matrix: per year, employment type and pay type,
    /// the allowances (code, type, amount, date range) that new and changed employees receive.
    /// </summary>
    public class AllowMappingDAL
    {
        public const string tablename = "ALLOWMAPPING";
        public AllowMappingDAL() { }

        public DataTable LoadAll(string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM ALLOWMAPPING WHERE YEAR = @YEAR ORDER BY EMPTYPE, PAYTYPE, ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadByEmpTypeAndPayType(string EmpType, string PayType, string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM ALLOWMAPPING WHERE EMPTYPE = @EMPTYPE AND PAYTYPE = @PAYTYPE AND YEAR = @YEAR ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMPTYPE", EmpType}
                        ,{dbconn.ParamSyntax + "PAYTYPE", PayType}
                        ,{dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadByID(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM ALLOWMAPPING WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(AllowMapping obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO ALLOWMAPPING (YEAR, EMPTYPE, PAYTYPE, ALLOW_CODE, EFFDATE, ENDDATE, ALLOWTYPE, AMOUNT) " +
                " VALUES (@YEAR, @EMPTYPE, @PAYTYPE, @ALLOW_CODE, @EFFDATE, @ENDDATE, @ALLOWTYPE, @AMOUNT)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Update(AllowMapping obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWMAPPING SET YEAR = @YEAR, EMPTYPE = @EMPTYPE, PAYTYPE = @PAYTYPE, ALLOW_CODE = @ALLOW_CODE, " +
                " EFFDATE = @EFFDATE, ENDDATE = @ENDDATE, ALLOWTYPE = @ALLOWTYPE, AMOUNT = @AMOUNT WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = GetParam(obj, dbconn);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(int ID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM ALLOWMAPPING WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// DateTime.MinValue stands for "no date" and is stored as NULL.
        /// </summary>
        private Dictionary<string, object> GetParam(AllowMapping obj, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", obj.Period.Year}
                        ,{dbconn.ParamSyntax + "EMPTYPE", obj.EMPTYPE}
                        ,{dbconn.ParamSyntax + "PAYTYPE", obj.PAYTYPE}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE}
                        ,{dbconn.ParamSyntax + "EFFDATE", obj.EFFDATE == DateTime.MinValue ? (object)DBNull.Value : obj.EFFDATE}
                        ,{dbconn.ParamSyntax + "ENDDATE", obj.ENDDATE == DateTime.MinValue ? (object)DBNull.Value : obj.ENDDATE}
                        ,{dbconn.ParamSyntax + "ALLOWTYPE", obj.ALLOWTYPE}
                        ,{dbconn.ParamSyntax + "AMOUNT", obj.AMOUNT}
            };
        }
    }
}
