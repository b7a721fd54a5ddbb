/*
 * Reads OUTGL_D rows for one GL code, keeping only rows whose FIELDTYPE contains H, and returns
 * FIELDTYPE, FORMULA_CODE, VALUE, DESC and CELL in a DataTable. The shared param field holds the
 * code parameter only for the call and is cleared in finally, and DbConnect errors reported
 * through ErrMsg are rethrown as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class OutgldDAL
    {
        #region "init var"
        Dictionary<string, object> param;
        public const string tablename = "OUTGL_D";
        #endregion

        #region "sql return tobo"

        #endregion

        #region "DbOper"
        public DataTable GetGLHeader(GL glObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // LIKE '%H%' matches H anywhere in FIELDTYPE, so values such as 'HD' or 'XH' pass as
            // well as 'H'. The '@' swap below gives the CODE placeholder the same prefix used for
            // the dictionary key.
            string sql = "SELECT FIELDTYPE,FORMULA_CODE,VALUE,[DESC],CELL from OUTGL_D WHERE CODE=@CODE and FIELDTYPE like '%H%' ";
            sql = sql.Replace("@", (dbconn.ParamSyntax));       //for Oracle Database
            param = new Dictionary<string, object>{
                                                           { dbconn.ParamSyntax + "CODE", glObj.CODE }
                                                            
                                                        };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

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
        #endregion
    }
}
