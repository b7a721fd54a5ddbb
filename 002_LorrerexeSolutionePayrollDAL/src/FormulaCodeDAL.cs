using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for FORMULACODE, the pay codes that formulas refer to: each allowance code
    /// (CODE) with its description and its variable number (VAID).
    /// </summary>
    public class FormulaCodeDAL
    {
        public const string tablename = "FORMULACODE";
        public FormulaCodeDAL() { }

        public DataTable LoadFormulaCode(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT VAID, CODE, DESCRIPTION FROM FORMULACODE ORDER BY CODE";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public int CountByAllowanceCode(Allowance obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM FORMULACODE WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// One row with the highest VAID in use (none when the table is empty).
        /// </summary>
        public DataTable GetLatestVAIDFromForumlaCode(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT TOP 1 VAID FROM FORMULACODE ORDER BY CAST(VAID AS INT) DESC";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(FormulaCode obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO FORMULACODE (VAID, CODE, DESCRIPTION) VALUES (@VAID, @CODE, @DESCRIPTION)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "VAID", obj.VAID}
                        ,{dbconn.ParamSyntax + "CODE", obj.Allowance.Code}
                        ,{dbconn.ParamSyntax + "DESCRIPTION", obj.Allowance.Desc}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM FORMULACODE WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
