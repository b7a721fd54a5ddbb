/*
 * Reads and updates rows of the GLPARA parameter table, where each row pairs a CODE and a [KEY]
 * with a PARAMETER value. Each method writes its SQL with '@' placeholders and swaps them for the
 * connection's ParamSyntax. It then binds values through a dictionary whose keys use the same
 * prefix and runs the statement through the supplied DbConnect. Whatever the connection leaves in
 * ErrMsg is raised as an exception, so callers see a failure as a throw rather than as an empty
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Data.Sql;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GlparaDAL
    {
        public const string tablename = "GLPARA";
        /// <summary>
        /// Parameter set of the call in progress; each method that binds values replaces it, and
        /// every method sets it back to null in its finally block.
        /// </summary>
        Dictionary<string, object> param;

        public GlparaDAL()
        { }

        /// <summary>
        /// Returns the rows matching both the CODE and the KEY of the given object, with
        /// dbconn.dbTrans passed to FillTable.
        /// </summary>
        public DataTable GLPara_GetByID(GL GLObj,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql;

            strSql = "SELECT * FROM GLPARA WHERE CODE =@CODE AND [KEY]=@KEY ORDER BY CODE";
            // Every '@' in the text becomes the provider's prefix, so the dictionary keys must be
            // built with the same ParamSyntax for the names to match; with ':' as the prefix, for
            // example, the text holds :CODE and the key is ":CODE".
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                    {
                        { dbconn.ParamSyntax + "CODE", GLObj.CODE },
                        { dbconn.ParamSyntax + "KEY", GLObj.KEY }
                    };

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                // A non-blank ErrMsg after the fill is treated as failure and raised; an empty or
                // whitespace-only message counts as success.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        /// <summary>
        /// Returns KEY, DESC and PARAMETER for the object's CODE where KEY is the fixed value
        /// 'HEADER3', in ID order; the object's own KEY is not used.
        /// </summary>
        public DataTable GetGLHeader(GL glObj,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql;

            strSql = "SELECT [KEY],[DESC],[PARAMETER] from GLPARA WHERE CODE=@CODE and [KEY]='HEADER3' ORDER BY ID  ";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "CODE", glObj.CODE }
            };

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        /// <summary>
        /// Merges two sources into one code list: the PARAMETER of each GLPARA row keyed 'CST_BS',
        /// and the codes of category CST in the Code table. Both columns are right-trimmed, so
        /// UNION, which drops duplicate rows, treats 'A1 ' and 'A1' with the same description as
        /// one entry. No parameters are bound.
        /// </summary>
        public DataTable GLPara_GetBy_CST_BS(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql;
            strSql = "SELECT RTRIM(PARAMETER) CODE,RTRIM([DESC]) [DESC] from GLPARA WHERE [KEY]='CST_BS' \r\n" +
                "UNION SELECT RTRIM(CODE)CODE,RTRIM([DESC]) [DESC] FROM Code WHERE CATEGORY='CST'";
            
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        /// <summary>
        /// Returns only the PARAMETER column of the rows keyed Server, UserID, Password and Source;
        /// the result has no KEY column and the query sets no row order.
        /// </summary>
        public DataTable GLPara_GetConnection(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable("SELECT PARAMETER FROM GLPARA WHERE [KEY] IN ('Server','UserID','Password','Source')", dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        /// <summary>
        /// Sets PARAMETER to the object's SEQ on every row whose KEY matches, across all CODE
        /// values, since CODE is not part of the filter.
        /// </summary>
        public void GLPARA_UpdateByKey(GL glObj, DbConnect dbconn)
        {
            string strSql;

            strSql = "Update GLPARA SET PARAMETER=@SEQ Where [KEY]=@KEY";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "SEQ", glObj.SEQ },
                { dbconn.ParamSyntax + "KEY", glObj.KEY }
            };

            try
            {
                bool IsSuccess = dbconn.ExecuteNonQuery(strSql, false, param);
                // Failure is decided by this call's boolean result; ErrMsg only supplies the
                // message text.
                if (!IsSuccess)
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns every column of every row for the object's CODE, with no KEY filter and no
        /// ordering.
        /// </summary>
        public DataTable GetGLPara(GL GLObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql;

            strSql = "SELECT * FROM GLPARA WHERE CODE=@CODE";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "CODE", GLObj.CODE }
            };

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
