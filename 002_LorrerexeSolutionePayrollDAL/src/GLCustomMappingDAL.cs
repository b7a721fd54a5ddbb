/*
 * Maintains GL_CUSTOM_MAPPING rows, each mapping a code within a category to a mapping code, and
 * reads them with the description from the matching CODE row. The public GLID field decides
 * whether insert and update also write a second column, MAPCODE2, so it must be set before those
 * calls. The load methods left-join CODE on category and code, and LoadByAllWithCondition adds a
 * filter column and a sort column chosen by the caller. All methods share the param field, run on
 * the caller's DbConnect transaction and raise a non-empty ErrMsg as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil.Utility;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLCustomMappingDAL
    {
        /// <summary>
        /// Assigned afresh in each method and set to null in its finally block.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "GL_CUSTOM_MAPPING";

        /// <summary>
        /// Empty by default, which leaves MAPCODE2 out of insert and update; only the exact value
        /// "CALDAREN" adds it.
        /// </summary>
        public string GLID = "";

        public GLCustomMappingDAL() { }

        public void insert(GLCustomMapping glCustomMapping, DbConnect dbconn)
        {
            // The two conditional pieces put the column and its placeholder at matching positions,
            // so the column list and the value list stay the same length in both forms.
            string strSQL = @"INSERT INTO GL_CUSTOM_MAPPING
(
[CODE],
[CATEGORY],
[MAPCODE],"+(GLID == "CALDAREN" ? "\r\n [MAPCODE2]," : "")+@"
[CREATED_BY],
[CREATED_DATE]) 
Values(
@CODE,
@CATEGORY,
@MAPCODE,"+ (GLID == "CALDAREN" ? "\r\n @MAPCODE2," : "")+ @"
@CREATED_BY,
@CREATED_DATE
)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", glCustomMapping.Code}
                        ,{dbconn.ParamSyntax + "CATEGORY", glCustomMapping.Category }
                        ,{dbconn.ParamSyntax + "MAPCODE", glCustomMapping.Mapcode }
                        ,{dbconn.ParamSyntax + "CREATED_BY", glCustomMapping.CreatedBy }
                        ,{dbconn.ParamSyntax + "CREATED_DATE", glCustomMapping.CreatedDate }               
            };
            // The MAPCODE2 parameter is added under the same GLID test as the SQL text, so the
            // statement and its parameters always agree.
            if (GLID == "CALDAREN") param.Add(dbconn.ParamSyntax + "MAPCODE2", glCustomMapping.Mapcode2);
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Only the mapping codes and the change audit fields are written. CODE, CATEGORY and the
        /// created fields of the row with the given ID stay as stored.
        /// </summary>
        public void update(GLCustomMapping glCustomMapping, DbConnect dbconn)
        {
            string strSQL = @"Update GL_CUSTOM_MAPPING
 Set 
[MAPCODE]=@MAPCODE,"+(GLID == "CALDAREN" ? "\r\n [MAPCODE2]=@MAPCODE2," : "")+@"
[CHANGED_BY]=@CHANGED_BY,
[CHANGED_DATE]=@CHANGED_DATE
where
[ID]=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", glCustomMapping.ID}
                        ,{dbconn.ParamSyntax + "MAPCODE", glCustomMapping.Mapcode }
                        ,{dbconn.ParamSyntax + "CHANGED_BY", glCustomMapping.ChangedBy }
                        ,{dbconn.ParamSyntax + "CHANGED_DATE", glCustomMapping.ChangedDate }               
            };
            if (GLID == "CALDAREN") param.Add(dbconn.ParamSyntax + "MAPCODE2", glCustomMapping.Mapcode2);
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Removes the single row matching glCustomMapping.ID; no other field of the object is
        /// used.
        /// </summary>
        public void delete(GLCustomMapping glCustomMapping, DbConnect dbconn)
        {
            string strSQL = @"DELETE GL_CUSTOM_MAPPING
where
[ID]=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", glCustomMapping.ID}
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// The left join keeps mappings that have no CODE row, and DESCRIPTION is null for them.
        /// There are no placeholders, so the Replace call and the empty dictionary change nothing.
        /// </summary>
        public DataTable LoadByAll(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @"select 
GLCustomMapping.*, CODE.[DESC] as DESCRIPTION
 from GL_CUSTOM_MAPPING AS GLCustomMapping
Left JOIN CODE on CODE.CATEGORY = GLCustomMapping.CATEGORY AND CODE.[CODE] = GLCustomMapping.CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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

        public DataTable LoadByAllWithCondition(GLCustomMapping glCustomMapping,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            
            string strSQL = @"select 
GL_CUSTOM_MAPPING.*, CODE.[DESC] as DESCRIPTION
 from GL_CUSTOM_MAPPING AS GL_CUSTOM_MAPPING
Left JOIN CODE on CODE.CATEGORY = GL_CUSTOM_MAPPING.CATEGORY AND CODE.[CODE] = GL_CUSTOM_MAPPING.CODE";
            // getSearchBy supplies a column name placed directly into the SQL. The search value is
            // bound as a parameter wrapped in %, so a substring match applies: "AB" matches
            // "XABY".
            if (glCustomMapping.getSearchBy() != "")
            {
                strSQL = strSQL + " WHERE " + glCustomMapping.getSearchBy() + " LIKE @SearchBy";
                param.Add(dbconn.ParamSyntax + "SearchBy", "%" + glCustomMapping.SearchByValue + "%");
            }
            // The filter and the ordering are decided separately. An empty getSortBy skips only
            // the ORDER BY, and an empty getSearchBy skips only the WHERE.
            if (glCustomMapping.getSortBy() != "")
            {
                strSQL = strSQL + " Order By " + glCustomMapping.getSortBy() + " ASC";
            }

            // The prefix substitution runs after all text is appended, so the SearchBy placeholder
            // added above is rewritten as well.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Matches on both CODE and CATEGORY, the same pair used to join CODE for the description.
        /// </summary>
        public DataTable LoadByObject(GLCustomMapping glCustomMapping, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"select 
GLCustomMapping.*, CODE.[DESC] as DESCRIPTION
 from GL_CUSTOM_MAPPING AS GLCustomMapping
Left JOIN CODE on CODE.CATEGORY = GLCustomMapping.CATEGORY AND CODE.[CODE] = GLCustomMapping.CODE " +
 " WHERE GLCustomMapping.CODE=@CODE AND GLCustomMapping.CATEGORY =@CATEGORY";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "CODE", glCustomMapping.Code}
                ,{dbconn.ParamSyntax + "CATEGORY", glCustomMapping.Category }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Returns the mapping with the given ID plus its description, or an empty table when the
        /// ID is not found.
        /// </summary>
        public DataTable LoadByID(GLCustomMapping glCustomMapping, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"select 
GLCustomMapping.*, CODE.[DESC] as DESCRIPTION
 from GL_CUSTOM_MAPPING AS GLCustomMapping
Left JOIN CODE on CODE.CATEGORY = GLCustomMapping.CATEGORY AND CODE.[CODE] = GLCustomMapping.CODE " +
 " WHERE GLCustomMapping.ID=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", glCustomMapping.ID}
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
