using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for IBG_ROUTE_CODE: for each paying bank group (BANK_CODE) and employee bank
    /// (IBG_CODE, IBG_DESC), the route code written into IBG files.
    /// </summary>
    public class IbgRouteCodeDAL
    {
        public const string tablename = "IBG_ROUTE_CODE";
        public IbgRouteCodeDAL() { }

        /// <summary>
        /// The banks of the route table, one row per IBG_CODE.
        /// </summary>
        public DataTable LoadBankDDL(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT IBG_CODE, MAX(IBG_DESC) AS IBG_DESC FROM IBG_ROUTE_CODE GROUP BY IBG_CODE ORDER BY IBG_CODE";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadGridView(DbConnect dbconn, String bankname)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, IBG_CODE, IBG_DESC, IBG_ROUTE_CODE FROM IBG_ROUTE_CODE WHERE IBG_CODE = @IBG_CODE ORDER BY BANK_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "IBG_CODE", bankname}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void UpdateRouteCodeTable(BankIBGRout obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE IBG_ROUTE_CODE SET IBG_ROUTE_CODE = @IBG_ROUTE_CODE WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "IBG_ROUTE_CODE", obj.IBG_ROUTE_CODE}
                        ,{dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
