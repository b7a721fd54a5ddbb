using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for OCCU_MAP, the code-to-code mappings by MAP_TYPE (e.g. ETT_OCU: employment
    /// type MAP_CODE1 to occupation MAP_CODE2 with job grade MAP_CODE3).
    /// </summary>
    public class OccuMappingDAL
    {
        public const string tablename = "OCCU_MAP";
        public OccuMappingDAL() { }

        public DataTable LoadByID(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM OCCU_MAP WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadMapByEmpType(string MapType, string Code, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM OCCU_MAP WHERE MAP_TYPE = @MAP_TYPE AND MAP_CODE1 = @MAP_CODE1 ORDER BY MAP_CODE2";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "MAP_TYPE", MapType}
                        ,{dbconn.ParamSyntax + "MAP_CODE1", Code}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The occupations mapped to the wage header's employment type, one row each with CODE and
        /// DESC.
        /// </summary>
        public DataTable LoadOccupation(WageHeader obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DISTINCT C.MAP_CODE2 CODE, (SELECT TOP 1 [DESC] FROM CODE WHERE CODE = C.MAP_CODE2 AND CATEGORY = 'OCU') [DESC] " +
                " FROM OCCU_MAP C WHERE C.MAP_TYPE = 'ETT_OCU' AND C.MAP_CODE1 = @MAP_CODE1 ORDER BY C.MAP_CODE2";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "MAP_CODE1", obj.EMPLOYMENT_TYPE}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Saves the job grade (MAP_CODE3) of an employment-type to occupation mapping.
        /// </summary>
        public void Update(OccuMap obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE OCCU_MAP SET MAP_CODE3 = @MAP_CODE3 WHERE MAP_TYPE = @MAP_TYPE AND MAP_CODE1 = @MAP_CODE1 AND MAP_CODE2 = @MAP_CODE2";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "MAP_CODE3", obj.Code3}
                        ,{dbconn.ParamSyntax + "MAP_TYPE", obj.mapType}
                        ,{dbconn.ParamSyntax + "MAP_CODE1", obj.Code}
                        ,{dbconn.ParamSyntax + "MAP_CODE2", obj.Code2}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Removes the mappings of the given type in which the code stands on either side.
        /// </summary>
        public void DeleteByCodeAndCategory(string Code, string Category, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM OCCU_MAP WHERE MAP_TYPE = @MAP_TYPE AND (MAP_CODE1 = @CODE OR MAP_CODE2 = @CODE)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "MAP_TYPE", Category}
                        ,{dbconn.ParamSyntax + "CODE", Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Removes every employment-type mapping of an occupation.
        /// </summary>
        public void DeleteMappingByOccupationCode(string Code, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_OCU' AND MAP_CODE2 = @MAP_CODE2";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "MAP_CODE2", Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
