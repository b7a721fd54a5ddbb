/*
 * Loads, updates, inserts and deletes rows of the table mapped from GLDepActCodeMapping, turning
 * the business object into SQL with CustomSqlBuilder and running it on the DbConnect the caller
 * passes in. Every method resolves the table name, gathers columns from the object, reads the
 * builder's SQL, replaces the @ prefix with the connection's ParamSyntax, executes it, and raises
 * a non-empty dbConn.ErrMsg as an exception. Update, Insert and Delete pass dbConn.dbTrans, so
 * they join any transaction already open on the connection.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLDepActCodeMappingDAL
    {
        #region Constructor
        public GLDepActCodeMappingDAL() { }

        #endregion


        #region Public Methods

        /// <summary>
        /// Uses conditions taken from the object's own values via GetConditions, then defers to the
        /// overload that accepts an explicit condition list.
        /// </summary>
        public DataTable Load(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping glDepActCodeMapping, DbConnect dbConn)
        {
            return Load(glDepActCodeMapping, ObjectModelCollectionHelper.GetConditions<Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping>(glDepActCodeMapping), dbConn);
        }
        /// <summary>
        /// Returns rows ordered by department code, then activity code. With a null or empty
        /// condition list no WHERE clause is added and all rows come back.
        /// </summary>
        public DataTable Load(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping glDepActCodeMapping, List<Lorrerex.eSolution.Class.QI> conditions, DbConnect dbConn)
        {
            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping));

            var selectColumns = ObjectModelCollectionHelper.GetColumns(glDepActCodeMapping, string.Empty, true, true);
            // An empty or null column set skips Select, Where and OrderBy altogether, leaving the
            // builder to produce its SQL without them.
            if (selectColumns != null && selectColumns.Count() > 0)
            {
                builder.Select(selectColumns.ToArray());
                if (conditions != null && conditions.Count > 0)
                    builder.Where(conditions.ToArray());
                builder.OrderBy("DEPARTMENT_CODE", "ACTIVITY_CODE");
            }

            string sql = builder.Sql;
            // Parameter names come from the builder with an @ prefix; replacing it matches the
            // connection's parameter syntax, so @ID becomes :ID when ParamSyntax is ':'.
            sql = sql.Replace("@", dbConn.ParamSyntax);
            DataTable dataTable = new DataTable();
            try
            {
                dbConn.FillTable(sql, false, ref dataTable, builder.sqlParameters);
                // Errors from FillTable surface in ErrMsg, so the message is raised here and the
                // caller does not receive the DataTable.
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
        /// Writes the object's columns to the row whose key column holds the object's ID and
        /// returns ExecuteNonQuery's flag, or returns false at once when there are no columns to
        /// write.
        /// </summary>
        public bool Update(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping glDepActCodeMapping, DbConnect dbConn)
        {
            bool result = false;

            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping));
            // The key column is looked up from the ID property by expression, so the WHERE clause
            // uses whatever column ID is mapped to.
            var lambda = ObjectModelCollectionHelper.GetPropertyName<GLDepActCodeMapping, int>(glOutputMap => glOutputMap.ID);
            var updateColumns = ObjectModelCollectionHelper.GetColumns(glDepActCodeMapping, string.Empty, true, false);
            if (updateColumns != null && updateColumns.Count() > 0)
                builder.Update(updateColumns, glDepActCodeMapping).Where(new Lorrerex.eSolution.Class.QI(
                    ObjectModelCollectionHelper.GetColumn(typeof(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping), lambda), glDepActCodeMapping.ID));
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
        /// Inserts one row from the column set requested with flags true and false, the same set
        /// Update uses, and returns false without any query when that set is empty.
        /// </summary>
        public bool Insert(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping glDepActCodeMapping, DbConnect dbConn)
        {
            bool result = false;


            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping));
            var insertColumns = ObjectModelCollectionHelper.GetColumns(glDepActCodeMapping, string.Empty, true, false);
            if (insertColumns != null && insertColumns.Count() > 0)
                builder.Insert(insertColumns, glDepActCodeMapping);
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

        public bool Delete(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping glDepActCodeMapping, DbConnect dbConn)
        {
            bool result = false;
            var builder = new CustomSqlBuilder<Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping));
            // The column set here only controls whether a DELETE is built; the statement removes
            // the row whose key column equals the object's ID, regardless of other property
            // values.
            var deleteColumns = ObjectModelCollectionHelper.GetColumns(glDepActCodeMapping, string.Empty, false, true);
            var lambda = ObjectModelCollectionHelper.GetPropertyName<GLDepActCodeMapping, int>(glOutputMap => glOutputMap.ID);
            if (deleteColumns != null && deleteColumns.Count() > 0)
                builder.Delete(new Lorrerex.eSolution.Class.QI(
                    ObjectModelCollectionHelper.GetColumn(typeof(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping), lambda), glDepActCodeMapping.ID));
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
