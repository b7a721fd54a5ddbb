/*
 * Loads one GLSUBCODE row by its ID into a DataTable and turns a non-empty connection ErrMsg into
 * an Exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLSubCodeDAL
    {
        private Dictionary<string, object> param;
        public const string tablename = "GLMINI";

        public GLSubCodeDAL()
        {

        }

        public DataTable Open_ByID(ref DbConnect dbConn, int id)
        {
            DataTable ret_dt = new DataTable();

            string sql = "SELECT * FROM GLSUBCODE WHERE [ID] = @ID";

            try
            {
                // The param field is set here and cleared in the finally block, so no parameters
                // stay on the instance after the call, whether it succeeds or fails.
                param = new Dictionary<string, object>() { { dbConn.ParamSyntax + "ID", id } };
                dbConn.FillTable(sql, dbConn.dbTrans, ret_dt, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return ret_dt;
        }


    }
}
