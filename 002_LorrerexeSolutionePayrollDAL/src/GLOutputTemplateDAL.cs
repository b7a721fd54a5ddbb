/*
 * Reads GLOutputTemplate records. The helper lists the template's columns, the builder turns them
 * and the caller's conditions into a query with parameters, and DbConnect fills a DataTable. The
 * template object decides which columns are read, and the conditions, passed separately, decide
 * which rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLOutputTemplateDAL
    {
        public GLOutputTemplateDAL() 
        {}      

        public DataTable Open(GLOutputTemplate glOutputTemplate, List<QI> conditions, DbConnect dbConn)
        {
            CustomSqlBuilder<GLOutputTemplate> sqlBuilder = new CustomSqlBuilder<GLOutputTemplate>();
            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GLOutputTemplate));

            List<string> columns = ObjectModelCollectionHelper.GetColumns(glOutputTemplate);

            // The DELIMITER column is selected only for the WELREVIK and YORK template codes.
            if (glOutputTemplate.Code != "WELREVIK" && glOutputTemplate.Code != "YORK")
                columns.Remove("DELIMITER");

            if (columns != null && columns.Count() > 0)
            {
                sqlBuilder.Select(columns.ToArray());

                // Conditions are applied only when at least one column is selected.
                if (conditions != null && conditions.Count > 0)
                {
                    sqlBuilder.Where(conditions.ToArray());
                }
            }

            string sql = sqlBuilder.Sql;
            // Rewrites the builder's @ placeholders into the connection's ParamSyntax.
            sql = sql.Replace("@", dbConn.ParamSyntax);
            DataTable dt = new DataTable();

            try
            {
                dbConn.FillTable(sql, false, ref dt, sqlBuilder.sqlParameters);
                // A message left in ErrMsg is raised as an exception instead of returning the
                // table.
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }        
    }
}
