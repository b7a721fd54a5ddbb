/*
 * Reads rows of the MANDATORY_FIELD table, either for one table name or for all tables. The
 * filtered Load first checks INFORMATION_SCHEMA, so a database without that table yields an empty
 * DataTable instead of an error.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class MandatoryFieldDAL
    {
        private Dictionary<string, object> param = null;
        public const string tablename = "MANDATORY_FIELD";
        public MandatoryFieldDAL()
        {
        }
        public DataTable Load(string TableName, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // If MANDATORY_FIELD does not exist, the batch returns no result set and dt comes back
            // with no rows or columns.
            string sql = "IF (EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'MANDATORY_FIELD')) \r\n BEGIN \r\n SELECT * FROM MANDATORY_FIELD WHERE TABLE_NAME=@TABLE_NAME\r\n END";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"TABLE_NAME", TableName}};

            try
            {
                dbconn.FillTable(sql,  dbconn.dbTrans, ref dt, param);
              
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dt;
        }
        /// <summary>
        /// Returns every row. Unlike the overload above it has no existence check, so a missing
        /// table makes the query fail.
        /// </summary>
        public DataTable Load( DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM MANDATORY_FIELD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
           
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dt;
        }

    }
}
