/*
 * Reads and writes rows of the table mapped from GLCstDepCatMapping by turning the business object
 * into parameterised SQL through CustomSqlBuilder and running it on a DbConnect the caller
 * supplies. Each method follows the same path: resolve the table name, collect columns from the
 * object, let the builder emit SQL, swap the builder's @ prefix for the connection's parameter
 * syntax, execute, then raise any text left in dbConn.ErrMsg as an exception. The write methods
 * pass dbConn.dbTrans, so they run inside whatever transaction the caller opened on that
 * connection.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLCstDepCatMappingDAL
    {
        #region Constructor
        public GLCstDepCatMappingDAL() { }

        #endregion


        #region Public Methods

        /// <summary>
        /// Builds the filter from the object itself through GetConditions and hands it to the
        /// overload below; a caller that wants a different filter calls that overload with its own
        /// list.
        /// </summary>
        public DataTable Load(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping glCstDepCatMapping, DbConnect dbConn)
        {
            return Load(glCstDepCatMapping, ObjectModelCollectionHelper.GetConditions<Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping>(glCstDepCatMapping), dbConn);
        }
        /// <summary>
        /// Returns the matching rows ordered by cost centre, department and category code. A null
        /// or empty condition list adds no WHERE clause, so every row is selected.
        /// </summary>
        public DataTable Load(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping glCstDepCatMapping, List<Lorrerex.eSolution.Class.QI> conditions, DbConnect dbConn)
        {
            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping));

            var selectColumns = ObjectModelCollectionHelper.GetColumns(glCstDepCatMapping, string.Empty, true, true);
            // When GetColumns yields nothing, no select list, filter or ordering is added, and the
            // SQL is whatever the builder produces without them.
            if (selectColumns != null && selectColumns.Count() > 0)
            {
                builder.Select(selectColumns.ToArray());
                if (conditions != null && conditions.Count > 0)
                    builder.Where(conditions.ToArray());
                builder.OrderBy("COSTCENTRE_CODE", "DEPARTMENT_CODE", "CATEGORY_CODE");
            }

            string sql = builder.Sql;
            // The builder names its parameters with @, and this replacement adapts them to the
            // connection; with a ParamSyntax of ':' the name @ID becomes :ID.
            sql = sql.Replace("@", dbConn.ParamSyntax);
            DataTable dataTable = new DataTable();
            try
            {
                dbConn.FillTable(sql, false, ref dataTable, builder.sqlParameters);
                // DbConnect reports failure through ErrMsg rather than by throwing, so a non-empty
                // message is raised here and the caller never receives the table.
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return dataTable;
        }
        /// <summary>
        /// Writes the object's column values to the row whose key column equals the object's ID and
        /// returns the flag from ExecuteNonQuery. It returns false without touching the database
        /// when GetColumns yields no columns.
        /// </summary>
        public bool Update(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping glCstDepCatMapping, DbConnect dbConn)
        {
            bool result = false;

            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping));
            // The key column is resolved from the ID property through an expression, so the filter
            // follows the object's property-to-column mapping instead of a fixed column name.
            var lambda = ObjectModelCollectionHelper.GetPropertyName<GLCstDepCatMapping, int>(glOutputMap => glOutputMap.ID);
            var updateColumns = ObjectModelCollectionHelper.GetColumns(glCstDepCatMapping, string.Empty, true, false);
            if (updateColumns != null && updateColumns.Count() > 0)
                builder.Update(updateColumns, glCstDepCatMapping).Where(new Lorrerex.eSolution.Class.QI(
                    ObjectModelCollectionHelper.GetColumn(typeof(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping), lambda), glCstDepCatMapping.ID));
            else
                return false;

            string sql = builder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);
            try
            {
                result = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, builder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return result;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Adds one row using the same column set that Update requests (flags true, false) and
        /// returns the flag from ExecuteNonQuery; it returns false without running a query when
        /// that set is empty.
        /// </summary>
        public bool Insert(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping glCstDepCatMapping, DbConnect dbConn)
        {
            bool result = false;


            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping));
            var insertColumns = ObjectModelCollectionHelper.GetColumns(glCstDepCatMapping, string.Empty, true, false);
            if (insertColumns != null && insertColumns.Count() > 0)
                builder.Insert(insertColumns, glCstDepCatMapping);
            else
                return false;

            string sql = builder.Sql;

            sql = sql.Replace("@", dbConn.ParamSyntax);
            try
            {
                result = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, builder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return result;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public bool Delete(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping glCstDepCatMapping, DbConnect dbConn)
        {
            bool result = false;
            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping));
            // These columns only decide whether the delete runs at all. The DELETE itself filters
            // on the key column matched to the object's ID, so other property values never narrow
            // it.
            var deleteColumns = ObjectModelCollectionHelper.GetColumns(glCstDepCatMapping, string.Empty, false, true);
            var lambda = ObjectModelCollectionHelper.GetPropertyName<GLCstDepCatMapping, int>(glOutputMap => glOutputMap.ID);
            if (deleteColumns != null && deleteColumns.Count() > 0)
                builder.Delete(new Lorrerex.eSolution.Class.QI(
                    ObjectModelCollectionHelper.GetColumn(typeof(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping), lambda), glCstDepCatMapping.ID));
            else
                return false;

            string sql = builder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);
            try
            {
                result = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, builder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return result;
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }
        #endregion

    }
}
