/*
 * Reads all columns of the TORMENEX_MVC rows for one profile code through the caller's DbConnect
 * and its transaction. Any error text that DbConnect leaves in ErrMsg is raised as an exception.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TormenexMvcDAL
    {
        Dictionary<String, Object> param;

        public const string tablename = "TORMENEX_MVC";
        public TormenexMvcDAL() { }


        /// <summary>
        /// The profile code comes from profileobj.Code, and an unknown code yields an empty table.
        /// param is cleared in finally whether or not the fill succeeds.
        /// </summary>
        public DataTable PayparTORMENEXByProfileCode(Profile profileobj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String cQuery = "SELECT * FROM TORMENEX_MVC WHERE PROFILECODE=@PROFILECODE";
            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "PROFILECODE", profileobj.Code } };
            try
            {
                dbconn.FillTable(cQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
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

            return dt;
        }
    }
}
