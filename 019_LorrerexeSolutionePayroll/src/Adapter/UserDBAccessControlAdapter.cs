/*
 * Builds and runs single-table SQL for UserDBAccessControl rows. Each method asks
 * ObjectModelCollectionHelper for the table name, the columns and/or the conditions drawn from the
 * passed object, and feeds them to a CustomSqlBuilder. It then replaces every "@" in the generated
 * text with the connection's ParamSyntax and runs it on the given DbConnect. Open returns a filled
 * DataTable. Insert, Update and Delete return the non-query result, but first turn any non-blank
 * dbConn.ErrMsg into an exception. Update and Delete pass dbConn.dbTrans, so they take part in
 * whatever transaction the caller holds on that connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class UserDBAccessControlAdapter
    {
        /// <summary>
        /// Open one row of UserDBAccessControl
        /// </summary>
        /// <param name="userDbAccessControl">UserDBAccessControl object</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>One row of UserDBAccessControl</returns>
        public static DataTable Open(UserDBAccessControl userDbAccessControl, DbConnect dbConn)
        {
            CustomSqlBuilder<UserDBAccessControl> sqlBuilder = new CustomSqlBuilder<UserDBAccessControl>();

            // The table name comes from the type, not from the instance, so it is the same for
            // every call.
            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(UserDBAccessControl));

            List<string> cols = ObjectModelCollectionHelper.GetColumns<UserDBAccessControl>(userDbAccessControl);

            // Select is only called when at least one column comes back; otherwise it is skipped.
            if (cols != null && cols.Count() > 0)
                sqlBuilder.Select(cols.ToArray());

            // Conditions are drawn from the same object passed in. When the list is empty, no
            // Where clause is added.
            List<QI> qiList = ObjectModelCollectionHelper.GetConditions<UserDBAccessControl>(userDbAccessControl);

            if (qiList.Count > 0)
                sqlBuilder.Where(qiList.ToArray());

            string sql = sqlBuilder.Sql;
            // String.Replace swaps every "@" in the SQL text, so the builder's parameter markers
            // match the provider's syntax. Any other "@" in the text is swapped as well.
            sql = sql.Replace("@", dbConn.ParamSyntax);

            DataTable dt = new DataTable();

            dbConn.FillTable(sql, false, ref dt, sqlBuilder.sqlParameters);

            return dt;
        }

        /// <summary>
        /// Insert one row of UserDBAccessControl
        /// </summary>
        /// <param name="userDbAccessControl">UserDBAccessControl object</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>TRUE if row inserted successfully, FALSE otherwise.</returns>
        public static bool Insert(UserDBAccessControl userDbAccessControl, DbConnect dbConn)
        {
            bool isInsert = false;

            CustomSqlBuilder<UserDBAccessControl> sqlBuilder = new CustomSqlBuilder<UserDBAccessControl>();

            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(UserDBAccessControl));

            // Uses a different GetColumns overload than Open. If it yields no columns, the method
            // returns false before any SQL is built or run.
            List<string> cols = ObjectModelCollectionHelper.GetColumns<UserDBAccessControl>(userDbAccessControl, string.Empty, true, false);

            if (cols != null && cols.Count() > 0)
                sqlBuilder.Insert(cols, userDbAccessControl);
            else
                return false;

            string sql = sqlBuilder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);


            try
            {
                object cnt = null;
                // The returned flag comes from this overload, which is called with true and an
                // out-style count. Update and Delete use a different overload that takes
                // dbConn.dbTrans instead.
                isInsert = dbConn.ExecuteNonQuery(sql, true, ref cnt, sqlBuilder.sqlParameters);

                // Even when a result came back, a non-blank error message on the connection wins:
                // it is raised as an Exception carrying the trimmed text.
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return isInsert;

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Update one row of UserDBAccessControl
        /// </summary>
        /// <param name="userDbAccessControl">UserDBAccessControl</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>TRUE if row updated successfully, FALSE otherwise.</returns>
        public static bool Update(UserDBAccessControl userDbAccessControl, DbConnect dbConn)
        {
            bool updated = false;

            CustomSqlBuilder<UserDBAccessControl> sqlBuilder = new CustomSqlBuilder<UserDBAccessControl>();

            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(UserDBAccessControl));
            // Columns are requested in "UPDATE" mode, and these become the values written by the
            // statement.
            List<string> cols = ObjectModelCollectionHelper.GetColumns<UserDBAccessControl>(userDbAccessControl, "UPDATE", false, false);

            if (cols != null && cols.Count() > 0)
            {
                // The conditions come from a fresh object holding only UserId, DBGroupId and
                // DBName, so the row is matched on those three keys alone. For example, an object
                // with UserId "u1", DBGroupId "g1" and DBName "d1" plus a changed lock field
                // updates the row keyed u1/g1/d1.
                List<QI> conditions = ObjectModelCollectionHelper.GetConditions<UserDBAccessControl>(new UserDBAccessControl(userDbAccessControl.UserId, userDbAccessControl.DBGroupId, userDbAccessControl.DBName));

                // The Update clause is only added when those key conditions exist.
                if (conditions != null && conditions.Count > 0)
                    sqlBuilder.Update(cols, userDbAccessControl).Where(conditions.ToArray());
            }
            else
            {
                // When there are no columns to set, the method returns false and runs no SQL.
                return false;
            }

            string sql = sqlBuilder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                updated = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, sqlBuilder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return updated;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete one row of UserDBAccessControl
        /// </summary>
        /// <param name="userDbAccessControl">UserDBAccessControl</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>TRUE if row deleted successfully, FALSE otherwise.</returns>
        public static bool Delete(UserDBAccessControl userDbAccessControl, DbConnect dbConn)
        {
            bool deleted = false;

            CustomSqlBuilder<UserDBAccessControl> sqlBuilder = new CustomSqlBuilder<UserDBAccessControl>();

            sqlBuilder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(UserDBAccessControl));

            // Unlike Update, Delete takes its conditions from the full passed object, so any extra
            // populated field narrows which rows match.
            List<QI> conditions = ObjectModelCollectionHelper.GetConditions<UserDBAccessControl>(userDbAccessControl);

            // Delete is only added to the builder when at least one condition exists.
            if (conditions != null && conditions.Count > 0)
                sqlBuilder.Delete(conditions.ToArray());

            string sql = sqlBuilder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                // Runs within dbConn.dbTrans, so a caller can roll the delete back together with
                // related changes made on the same connection.
                deleted = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, sqlBuilder.sqlParameters);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return deleted;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
