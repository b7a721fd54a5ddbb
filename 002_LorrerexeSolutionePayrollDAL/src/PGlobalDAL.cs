using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for PGLOBAL: the global name/value pairs that the import templates refer to.
    /// </summary>
    public class PGlobalDAL
    {
        public const string tablename = "PGLOBAL";
        public PGlobalDAL() { }

        public DataTable Load(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT PGID, PGNAME, PGVALUE FROM PGLOBAL ORDER BY PGNAME";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable Load(PGlobal obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT PGID, PGNAME, PGVALUE FROM PGLOBAL WHERE PGID = @PGID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PGID", obj.PGID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(PGlobal obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO PGLOBAL (PGNAME, PGVALUE) VALUES (@PGNAME, @PGVALUE)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PGNAME", obj.PGName}
                        ,{dbconn.ParamSyntax + "PGVALUE", obj.PGValue}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Update(PGlobal obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE PGLOBAL SET PGNAME = @PGNAME, PGVALUE = @PGVALUE WHERE PGID = @PGID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PGNAME", obj.PGName}
                        ,{dbconn.ParamSyntax + "PGVALUE", obj.PGValue}
                        ,{dbconn.ParamSyntax + "PGID", obj.PGID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(PGlobal obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM PGLOBAL WHERE PGID = @PGID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PGID", obj.PGID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
