/*
 * Loads, inserts, updates and deletes GLOutputMapping records without hand-written SQL.
 * ObjectModelCollectionHelper supplies the table name, columns and conditions from the object,
 * CustomSqlBuilder turns them into SQL plus a parameter list, and DbConnect runs it. Every method
 * follows the same path: build, swap @ for dbConn.ParamSyntax, execute, then raise any text left
 * in dbConn.ErrMsg as an exception. Update and Delete target the row whose ID column matches the
 * object's ID. Insert, Update and Delete return false without calling the database when the helper
 * yields no columns.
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
    public class GLOutputMappingDAL
    {
        public GLOutputMappingDAL() 
        {}

        /// <summary>
        /// Load record(s) from the database.
        /// </summary>
        /// <param name="dbConn">The database connection</param>
        /// <returns>A DataTable object.</returns>
        public DataTable Load(GLOutputMapping glOutputMapping, DbConnect dbConn)
        {
            // Derives the filter from the object through GetConditions and hands it to the
            // overload below, so one object supplies both the columns and the WHERE values.
            return Load(glOutputMapping, ObjectModelCollectionHelper.GetConditions(glOutputMapping), dbConn);
        }

        /// <summary>
        /// Load record(s) from the database.
        /// </summary>
        /// <param name="conditions">The filter conditions.</param>
        /// <param name="dbConn">The database connection</param>
        /// <returns>A DataTable object.</returns>
        public DataTable Load(GLOutputMapping glOutputMapping, List<QI> conditions, DbConnect dbConn)
        {
            CustomSqlBuilder<GLOutputMapping> sqlBuilder = new CustomSqlBuilder<GLOutputMapping>();
            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GLOutputMapping));

            List<string> columns = ObjectModelCollectionHelper.GetColumns(glOutputMapping, string.Empty, true, true);

            // Conditions are added only after a non-empty column list has been selected; with no
            // columns, neither Select nor Where is called on the builder.
            if (columns != null && columns.Count() > 0)
            {
                sqlBuilder.Select(columns.ToArray());

                if (conditions != null && conditions.Count > 0)
                {
                    sqlBuilder.Where(conditions.ToArray());
                }
            }

            string sql = sqlBuilder.Sql;
            // The builder writes @-prefixed placeholders, and this rewrites them into the
            // connection's ParamSyntax before the statement runs.
            sql = sql.Replace("@", dbConn.ParamSyntax);
            DataTable dt = new DataTable();

            try
            {
                dbConn.FillTable(sql, false, ref dt, sqlBuilder.sqlParameters);
                // A message left in ErrMsg after the fill is raised as an exception, so a failed
                // read is not returned as an empty table.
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

        /// <summary>
        /// Update a GL output mapping record in the database.
        /// </summary>
        /// <param name="dbConn">The database connection</param>
        /// <returns>True if successfully or False on failed.</returns>
        public bool Update(GLOutputMapping glOutputMapping, DbConnect dbConn)
        {
            bool blnRecordsAffected = false;

            CustomSqlBuilder<GLOutputMapping> sqlBuilder = new CustomSqlBuilder<GLOutputMapping>();
            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GLOutputMapping));

            // The ID property's name comes from the lambda and is mapped to its column by
            // GetColumn, so the WHERE key follows the property mapping instead of a literal column
            // name.
            string propertyName = ObjectModelCollectionHelper.GetPropertyName<GLOutputMapping, int>(glOutputMap => glOutputMap.ID);

            List<string> columns = ObjectModelCollectionHelper.GetColumns(glOutputMapping, string.Empty, true, false);
            // An empty column list leaves nothing to set, so the method returns false before any
            // SQL is built or run. Otherwise the listed columns take their values from
            // glOutputMapping and the update is limited to the row with its ID.
            if (columns != null && columns.Count() > 0)
                sqlBuilder.Update(columns, glOutputMapping).Where(
                    new QI(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputMapping), propertyName), glOutputMapping.ID));
            else
                return false;

            string sql = sqlBuilder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                // Runs under dbConn.dbTrans with the builder's parameters. The returned flag comes
                // straight from ExecuteNonQuery.
                blnRecordsAffected = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, sqlBuilder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return blnRecordsAffected;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Insert a GL output mapping record into the database.
        /// </summary>
        /// <param name="dbConn">The database connection</param>
        /// <returns>True if successfully or False on failed.</returns>
        public bool Insert(GLOutputMapping glOutputMapping, DbConnect dbConn)
        {
            bool blnRecordsAffected = false;

            CustomSqlBuilder<GLOutputMapping> sqlBuilder = new CustomSqlBuilder<GLOutputMapping>();
            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GLOutputMapping));

            List<string> columns = ObjectModelCollectionHelper.GetColumns(glOutputMapping, string.Empty, true, false);
            // Uses the same empty-column guard as Update. Otherwise the builder's Insert takes
            // these columns and their values from glOutputMapping.
            if (columns != null && columns.Count() > 0)
                sqlBuilder.Insert(columns, glOutputMapping);
            else
                return false;

            string sql = sqlBuilder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                blnRecordsAffected = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, sqlBuilder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return blnRecordsAffected;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete record(s) from the database.
        /// </summary>
        /// <param name="dbConn">The database connection</param>
        /// <returns>True if successfully or False on failed.</returns>
        public bool Delete(GLOutputMapping glOutputMapping, DbConnect dbConn)
        {
            bool blnRecordsAffected = false;

            CustomSqlBuilder<GLOutputMapping> sqlBuilder = new CustomSqlBuilder<GLOutputMapping>();
            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GLOutputMapping));

            // The column list serves only as a guard. The delete is keyed solely on the ID column,
            // so other property values on the object do not narrow it.
            List<string> columns = ObjectModelCollectionHelper.GetColumns(glOutputMapping, string.Empty, false, true);
            string propertyName = ObjectModelCollectionHelper.GetPropertyName<GLOutputMapping, int>(glOutputMap => glOutputMap.ID);

            if (columns != null && columns.Count() > 0)
                sqlBuilder.Delete(
                    new QI(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputMapping), propertyName), glOutputMapping.ID));
            else
                return false;

            string sql = sqlBuilder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                blnRecordsAffected = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, sqlBuilder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return blnRecordsAffected;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
