/*
 * Manages the GLErrorLog table of text messages: clearing it, adding a message unless identical
 * text already exists, and reading all messages back ordered by ID.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLErrorLogDAL
    {
        #region Declaration

        private Dictionary<string, object> param;
        public const string tablename = "GLErrorLog";

        #endregion

        #region GLErrorLog_Delete

        /// <summary>
        /// Deletes every row with no filter, so all earlier messages are removed, including those
        /// written by the cost centre checks.
        /// </summary>
        public void GLErrorLog_Delete(DbConnect dbconn)
        {
            string sql = "DELETE FROM GLErrorLog";


            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region GLErrorLog_Insert

        public void GLErrorLog_Insert(string Value, DbConnect dbconn)
        {
            // The IF NOT EXISTS guard makes the insert do nothing when the same text is already
            // logged; the INSERT supplies one value with no column list.
            string sql = "IF NOT EXISTS (SELECT ErrorDescription from GLErrorLog where ErrorDescription=@Value) " +
                         "INSERT INTO GLErrorLog VALUES (@Value)";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "Value", Value}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region GLErrorLogReport_GetAll

        public DataTable GLErrorLogReport_GetAll(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // DISTINCT compares whole rows, ID included.
            string sql = "SELECT distinct * FROM GLErrorLog ORDER BY ID";
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        #endregion
    }
}
